// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper.File): not the real one.
// The writer options, the reader options and the description of a file's pages.
using GS.Logic.TaskWrapper.File.Pdf;
using GS.Logic.TaskWrapper.ImageTransfer;

namespace GS.Logic.TaskWrapper.File
{
  public enum FileFormatType
  {
    Tiff,
    Jpeg,
    Png,
    Bmp,
    Pdf,
    Dwf,
    /// <summary>
    /// A text file listing one image path a line (the pages of a document).
    /// </summary>
    Text
  }

  public enum TiffCompressionType
  {
    None,
    Lzw,
    PackBits,
    Group3T4,
    Group4
  }

  public enum PdfVersion
  {
    Regular,
    Archive
  }

  public struct FileBaseWriterOptions
  {
    public string outputPath;
    public string iccPath;
  }

  public struct JpegWriterOptions
  {
    /// <summary>
    /// 1 to 100.
    /// </summary>
    public int quality;
  }

  public struct PngWriterOptions
  {
    public int compression;
  }

  public struct TiffWriterOptions
  {
    public TiffCompressionType compression;
  }

  public struct DwfWriterOptions
  {
    public JpegWriterOptions jpgOptions;
    public TiffWriterOptions tifOptions;
  }

  public struct AutoWriterOptions
  {
    public FileBaseWriterOptions baseOptions;
    public FileFormatType fileFormat;
    public JpegWriterOptions jpgOptions;
    public PngWriterOptions pngOptions;
    public TiffWriterOptions tifOptions;
    public PdfWriterOptions pdfOptions;
    public DwfWriterOptions dwfOptions;
  }

  /// <summary>
  /// Page N of a transfer gets its thumbnail at file.baseOptions.outputPath + ".thumb.N" + the
  /// extension of file.fileFormat, no wider than maxWidth.
  /// </summary>
  public struct ThumbnailWriterOptions
  {
    public bool enabled;
    public AutoWriterOptions file;
    public int maxWidth;
  }

  public struct FilePathOptions
  {
    public string inputPath;
  }

  public struct FileReaderOptions
  {
    public FileFormatType format;
    public FilePathOptions pathOptions;
  }

  public struct FileDocumentPageInfo
  {
    public int resolution;
    public ColorDepthType colorDepth;
  }

  public struct FileDocumentInfo
  {
    public FileFormatType format;
    public FileDocumentPageInfo[] pages;
  }
}
