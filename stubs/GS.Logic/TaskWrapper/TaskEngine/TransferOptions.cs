// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper.TaskEngine): not the real one.
// A transfer takes one image (TransferType.Memory) or the pages of a file list
// (TransferType.Document) from a source, filters it and hands it to a target.
using System.Text.Json;
using System.Text.Json.Serialization;
using GS.Logic.TaskWrapper.Filter;
using GS.Logic.TaskWrapper.ImageTransfer;
using GS.Logic.TaskWrapper.Memory;

namespace GS.Logic.TaskWrapper.TaskEngine
{
  public enum TransferType
  {
    Memory,
    Document
  }

  public enum TransferSourceType
  {
    Scanner,
    File,
    Memory
  }

  public enum TransferTargetType
  {
    Memory,
    File,
    Printer
  }

  public struct TransferOptions
  {
    private const int PaletteEntries = 256;

    public TransferType transferType;
    public TaskEngine.SourceOptions sourceOptions;
    public FilterCollectionOptions filterOptions;
    public TaskEngine.TargetOptions targetOptions;
    public MemoryWriterOptions memoryWriterOptions;
    public MemoryWriterOptions scaledMemoryWriterOptions;

    /// <summary>
    /// Options that change nothing: neutral LUT, scale 1, full colour, room for a 256-colour palette.
    /// </summary>
    public static TransferOptions Default
    {
      get
      {
        TransferOptions options = new TransferOptions();
        options.sourceOptions.scannerOptions.colorDepth = ColorDepthType.Bgr32;
        options.sourceOptions.scannerOptions.Dpi = 300;
        options.sourceOptions.scannerOptions.speed = 100;
        options.filterOptions.lutOptions.whitePoint = 255;
        options.filterOptions.lutOptions.gamma = 1;
        options.filterOptions.lutOptions.red = 1;
        options.filterOptions.lutOptions.green = 1;
        options.filterOptions.lutOptions.blue = 1;
        options.filterOptions.colorDepthOptions.colorDepth = ColorDepthType.Bgr32;
        options.filterOptions.colorDepthOptions.bwThresholdOptions.threshold = 128;
        options.filterOptions.colorDepthOptions.indexedColorOptions.input = new RGBQUAD[PaletteEntries];
        options.filterOptions.colorDepthOptions.indexedColorOptions.output = new RGBQUAD[PaletteEntries];
        options.filterOptions.scaleOptions.Factor = 1;
        return options;
      }
    }

    /// <summary>
    /// The options as JSON, for the log.
    /// </summary>
    public string Serialize()
    {
      var settings = new JsonSerializerOptions { IncludeFields = true };
      settings.Converters.Add(new JsonStringEnumConverter());
      return JsonSerializer.Serialize(this, settings);
    }
  }
}
