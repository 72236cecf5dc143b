// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper.ManagedTask): not the real one.
// A demo scanner and a demo printer behind the engine's calls: device properties by tag, one image
// in memory, and transfers from scanner, file or memory to memory, file or printer. The image in
// memory is the unfiltered source of the last scan or opened file; the filters apply on the way to
// a file or printer (and to thumbnails and the viewer's preview). A print job is recorded in the log
// (there is no device).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Ctx.Errors;
using CtxLog;
using GS.Logic.TaskWrapper.Engine;
using GS.Logic.TaskWrapper.File;
using GS.Logic.TaskWrapper.Filter;
using GS.Logic.TaskWrapper.Printer;
using GS.Logic.TaskWrapper.Property;
using GS.Logic.TaskWrapper.Scanner;
using GS.Logic.TaskWrapper.TaskEngine;

namespace GS.Logic.TaskWrapper
{
  public class ManagedTask : IDisposable
  {
    private readonly object sync = new object();
    private readonly Dictionary<string, DeviceProperty> scannerProperties = new Dictionary<string, DeviceProperty>();
    private readonly Dictionary<string, DeviceProperty> printerProperties = new Dictionary<string, DeviceProperty>();
    private DriverSetup driverSetup;
    private DemoScanner demoScanner;
    private RasterImage memory;
    private CancellationTokenSource cancellation = new CancellationTokenSource();
    private bool initialized;

    #region Setup

    /// <summary>
    /// Starts the log in logPath, loads the drivers that setup asks for and takes loadingImage (when
    /// it exists) as the demo scanner's original.
    /// </summary>
    public Task<CtxResult> Initialize(string logPath, DriverSetup setup, string loadingImage)
    {
      return Task.Run(() =>
      {
        Log.LogPath = logPath;
        RasterImage original = null;
        if (!string.IsNullOrEmpty(loadingImage) && System.IO.File.Exists(loadingImage))
        {
          try
          {
            original = ImageFiles.ReadFirst(loadingImage);
          }
          catch (EngineException exception)
          {
            Log.WriteLine(Log.Level.Warning, $"Loading image not read: {exception.Message}");
          }
        }

        lock (sync)
        {
          driverSetup = setup ?? new DriverSetup();
          demoScanner = new DemoScanner(original);
          initialized = true;
          LoadScanners();
          LoadPrinters();
        }

        return CtxResult.OK;
      });
    }

    public void Dispose()
    {
      cancellation.Cancel();
      lock (sync)
      {
        memory = null;
        initialized = false;
      }
    }

    public Task<CtxResult> SendScannerCommand(ScannerCommandType command)
    {
      lock (sync)
      {
        if (!initialized)
        {
          return Task.FromResult(EngineErrors.Make(EngineErrors.NotInitialized));
        }

        LoadScanners();
      }

      return Task.FromResult(CtxResult.OK);
    }

    public Task<CtxResult> SendPrinterCommand(PrinterCommandType command)
    {
      lock (sync)
      {
        if (!initialized)
        {
          return Task.FromResult(EngineErrors.Make(EngineErrors.NotInitialized));
        }

        LoadPrinters();
      }

      return Task.FromResult(CtxResult.OK);
    }

    /// <summary>
    /// The scanner list: the demo scanner unless its driver is disabled (the other drivers find no
    /// device here). The selection is kept while its scanner is listed, otherwise the first is taken.
    /// </summary>
    private void LoadScanners()
    {
      var names = new List<string>();
      if (driverSetup.Demo != DriverSetup.Type.Disabled)
      {
        names.Add(DemoScanner.Name);
      }

      if (driverSetup.Contex != DriverSetup.Type.Disabled || driverSetup.Colortrac != DriverSetup.Type.Disabled)
      {
        Log.WriteLine(Log.Level.Info, "No scanner found by the device drivers");
      }

      string selected = scannerProperties.TryGetValue(DemoDevices.ScannerTag, out DeviceProperty current) && names.Contains((string)current.Value)
        ? (string)current.Value
        : names.FirstOrDefault() ?? "";
      scannerProperties.Clear();
      scannerProperties[DemoDevices.ScannerTag] = new DeviceProperty(selected, true, names.Cast<object>(), names);
      SelectScanner(selected);
    }

    private void SelectScanner(string name)
    {
      foreach (string tag in scannerProperties.Keys.Where(x => x != DemoDevices.ScannerTag).ToList())
      {
        scannerProperties.Remove(tag);
      }

      if (name == DemoScanner.Name)
      {
        string firmware = typeof(ManagedTask).Assembly.GetName().Version.ToString();
        foreach (KeyValuePair<string, DeviceProperty> property in DemoDevices.ScannerProperties(firmware))
        {
          scannerProperties[property.Key] = property.Value;
        }
      }
    }

    /// <summary>
    /// The printer list (the demo printer); the properties of a printer still listed are kept.
    /// </summary>
    private void LoadPrinters()
    {
      var printers = new List<string> { DemoDevices.PrinterName };
      var drivers = new List<string> { DemoDevices.PrinterDriver };
      if (printerProperties.TryGetValue(DemoDevices.PrinterTag, out DeviceProperty current) && printers.Contains((string)current.Value))
      {
        return;
      }

      printerProperties.Clear();
      foreach (KeyValuePair<string, DeviceProperty> property in DemoDevices.PrinterProperties(printers, drivers, printers[0]))
      {
        printerProperties[property.Key] = property.Value;
      }
    }

    #endregion

    #region Properties

    public Task<bool> IsPropertySupported(string tag)
    {
      lock (sync)
      {
        return Task.FromResult(Find(tag) != null);
      }
    }

    public Task<PropertyValueResult<T>> GetPropertyValue<T>(string tag)
    {
      lock (sync)
      {
        DeviceProperty property = Find(tag);
        if (property == null)
        {
          return Task.FromResult(new PropertyValueResult<T>(NotFound(), default(T)));
        }

        if (!TryConvert(property.Value, typeof(T), out object value))
        {
          return Task.FromResult(new PropertyValueResult<T>(EngineErrors.Make(EngineErrors.PropertyWrongType), default(T)));
        }

        return Task.FromResult(new PropertyValueResult<T>(CtxResult.OK, (T)value));
      }
    }

    /// <summary>
    /// The value is converted to the type of the property and must be one of its listed values.
    /// Choosing another scanner or printer brings in that device's properties.
    /// </summary>
    public Task<CtxResult> SetPropertyValue(string tag, object value)
    {
      lock (sync)
      {
        DeviceProperty property = Find(tag);
        if (property == null)
        {
          return Task.FromResult(NotFound());
        }

        if (!property.Writable)
        {
          return Task.FromResult(EngineErrors.Make(EngineErrors.PropertyReadOnly));
        }

        if (!TryConvert(value, property.Value.GetType(), out object converted))
        {
          return Task.FromResult(EngineErrors.Make(EngineErrors.PropertyWrongType));
        }

        if (property.Hardcoded != null && !property.Hardcoded.Contains(converted))
        {
          return Task.FromResult(EngineErrors.Make(EngineErrors.PropertyValueNotAllowed));
        }

        property.Value = converted;
        Log.WriteLine(Log.Level.Trace, $"{tag} = {converted}");
        if (tag == DemoDevices.ScannerTag)
        {
          SelectScanner((string)converted);
        }
        else if (tag == DemoDevices.PrinterTag)
        {
          DeviceProperty drivers = printerProperties[DemoDevices.DriverNamesTag];
          drivers.Value = drivers.Hardcoded[property.Hardcoded.IndexOf(converted)];
        }

        return Task.FromResult(CtxResult.OK);
      }
    }

    public Task<PropertyEnumerationResult<T>> GetPropertyEnumeration<T>(string tag)
    {
      lock (sync)
      {
        DeviceProperty property = Find(tag);
        if (property == null || property.Hardcoded == null)
        {
          CtxResult error = property == null ? NotFound() : EngineErrors.Make(EngineErrors.PropertyNotEnumerated);
          return Task.FromResult(new PropertyEnumerationResult<T>(error, null, null));
        }

        var values = new List<T>();
        foreach (object item in property.Hardcoded)
        {
          if (!TryConvert(item, typeof(T), out object value))
          {
            return Task.FromResult(new PropertyEnumerationResult<T>(EngineErrors.Make(EngineErrors.PropertyWrongType), null, null));
          }

          values.Add((T)value);
        }

        return Task.FromResult(new PropertyEnumerationResult<T>(CtxResult.OK, values, property.Localized.ToList()));
      }
    }

    public Task<PropertyInfoResult> GetPropertyInfo(string tag)
    {
      lock (sync)
      {
        DeviceProperty property = Find(tag);
        if (property == null)
        {
          return Task.FromResult(new PropertyInfoResult(NotFound(), default(PropertyInfo)));
        }

        return Task.FromResult(new PropertyInfoResult(CtxResult.OK, new PropertyInfo { writable = property.Writable }));
      }
    }

    private DeviceProperty Find(string tag)
    {
      if (tag == null)
      {
        return null;
      }

      if (scannerProperties.TryGetValue(tag, out DeviceProperty property) || printerProperties.TryGetValue(tag, out property))
      {
        return property;
      }

      return null;
    }

    private CtxResult NotFound()
    {
      return EngineErrors.Make(initialized ? EngineErrors.PropertyNotSupported : EngineErrors.NotInitialized);
    }

    private static bool TryConvert(object value, Type type, out object converted)
    {
      if (value != null && type.IsInstanceOfType(value))
      {
        converted = value;
        return true;
      }

      try
      {
        converted = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        return converted != null || !type.IsValueType;
      }
      catch (Exception exception) when (exception is InvalidCastException || exception is FormatException || exception is OverflowException)
      {
        converted = null;
        return false;
      }
    }

    #endregion

    #region Transfers

    public Task<CtxResult> Transfer(TransferOptions options)
    {
      CancellationToken token = NewTransfer();
      return Task.Run(() => Run(() => RunTransfer(options, token)));
    }

    /// <summary>
    /// Stops the running transfer, which then ends with a cancelled result.
    /// </summary>
    public Task<CtxResult> Cancel()
    {
      lock (sync)
      {
        cancellation.Cancel();
      }

      return Task.FromResult(CtxResult.OK);
    }

    public Task<CtxResult> ClearMemory()
    {
      lock (sync)
      {
        memory = null;
      }

      return Task.FromResult(CtxResult.OK);
    }

    /// <summary>
    /// The size in pixels of the image in memory; 0 x 0 when there is none.
    /// </summary>
    public void GetMemoryDataSize(out int width, out int height)
    {
      lock (sync)
      {
        width = memory?.Width ?? 0;
        height = memory?.Height ?? 0;
      }
    }

    /// <summary>
    /// The image in memory read and filtered as a memory transfer with these options would give it,
    /// as a frozen bitmap; the image in memory stays as it is. Null when there is none.
    /// </summary>
    public ImageSource GetMemoryImage(TransferOptions options)
    {
      RasterImage image;
      lock (sync)
      {
        image = memory;
      }

      return image == null ? null : Filter(ImageFilters.ReadMemory(image, options.sourceOptions.memoryOptions, CancellationToken.None), options.filterOptions, TransferTargetType.Memory, false, CancellationToken.None).ToBitmap();
    }

    public Task<(CtxResult, FileDocumentInfo)> GetFileDocumentInfo(string path)
    {
      return Task.Run(() =>
      {
        FileDocumentInfo info = default(FileDocumentInfo);
        CtxResult result = Run(() =>
        {
          info = ImageFiles.Describe(path);
          return CtxResult.OK;
        });
        return (result, info);
      });
    }

    /// <summary>
    /// The levels below which 0.5 % of the pixels lie (black point) and above which 0.5 % lie (white
    /// point), in the area of the memory image that the memory options name.
    /// </summary>
    public Task<(CtxResult, byte, byte)> DetectBWPoint(TransferOptions options)
    {
      CancellationToken token = NewTransfer();
      return Task.Run(() =>
      {
        byte black = 0;
        byte white = 255;
        CtxResult result = Run(() =>
        {
          RasterImage gray = ImageFilters.Crop(MemoryImage(), options.sourceOptions.memoryOptions.Area, token).ToGray();
          var histogram = new long[256];
          foreach (byte value in gray.Pixels)
          {
            histogram[value]++;
          }

          long tail = Math.Max(1, gray.Pixels.LongLength / 200);
          long count = 0;
          int low = 0;
          while (low < 255 && (count += histogram[low]) < tail)
          {
            low++;
          }

          count = 0;
          int high = 255;
          while (high > 0 && (count += histogram[high]) < tail)
          {
            high--;
          }

          black = (byte)Math.Min(low, 254);
          white = (byte)Math.Max(high, black + 1);
          return CtxResult.OK;
        });
        return (result, black, white);
      });
    }

    /// <summary>
    /// The size most frequent colours (each the mean of the colours that fall in its bin of 5 bits a
    /// channel) in the area of the memory image that the memory options name, after the LUT.
    /// </summary>
    public Task<(CtxResult, RGBQUAD[])> DetectPalette(TransferOptions options, int size)
    {
      CancellationToken token = NewTransfer();
      return Task.Run(() =>
      {
        RGBQUAD[] palette = new RGBQUAD[0];
        CtxResult result = Run(() =>
        {
          RasterImage image = ImageFilters.Crop(MemoryImage(), options.sourceOptions.memoryOptions.Area, token);
          image = ImageFilters.ApplyLut(image, options.filterOptions.lutOptions, token).ToColor();
          var counts = new long[32768];
          var sums = new long[32768, 3];
          // At most about four million pixels are looked at.
          int step = (int)Math.Max(1, Math.Sqrt((double)image.Width * image.Height / 4000000));
          for (int y = 0; y < image.Height; y += step)
          {
            token.ThrowIfCancellationRequested();
            for (int x = 0; x < image.Width; x += step)
            {
              int p = (y * image.Width + x) * 3;
              int bin = ((image.Pixels[p + 2] >> 3) << 10) | ((image.Pixels[p + 1] >> 3) << 5) | (image.Pixels[p] >> 3);
              counts[bin]++;
              sums[bin, 0] += image.Pixels[p + 2];
              sums[bin, 1] += image.Pixels[p + 1];
              sums[bin, 2] += image.Pixels[p];
            }
          }

          palette = Enumerable.Range(0, counts.Length)
            .Where(x => counts[x] > 0)
            .OrderByDescending(x => counts[x])
            .Take(Math.Clamp(size, 1, 256))
            .Select(x => new RGBQUAD
            {
              rgbRed = (byte)(sums[x, 0] / counts[x]),
              rgbGreen = (byte)(sums[x, 1] / counts[x]),
              rgbBlue = (byte)(sums[x, 2] / counts[x]),
            })
            .ToArray();
          return CtxResult.OK;
        });
        return (result, palette);
      });
    }

    private CancellationToken NewTransfer()
    {
      lock (sync)
      {
        // A cancel reaches the transfers running when it comes; the next one starts afresh.
        if (cancellation.IsCancellationRequested)
        {
          cancellation = new CancellationTokenSource();
        }

        return cancellation.Token;
      }
    }

    private RasterImage MemoryImage()
    {
      lock (sync)
      {
        return memory ?? throw new EngineException(EngineErrors.MemoryEmpty, "No image in memory.");
      }
    }

    /// <summary>
    /// Runs one job of the engine and turns its exceptions into results.
    /// </summary>
    private static CtxResult Run(Func<CtxResult> job)
    {
      try
      {
        return job();
      }
      catch (OperationCanceledException)
      {
        Log.WriteLine(Log.Level.Info, "Cancelled");
        return EngineErrors.Make(EngineErrors.Cancelled);
      }
      catch (EngineException exception)
      {
        Log.WriteLine(Log.Level.Error, exception.Message);
        return EngineErrors.Make(exception.Error);
      }
      catch (OutOfMemoryException exception)
      {
        Log.WriteLine(Log.Level.Error, exception.Message);
        return EngineErrors.Make(EngineErrors.ImageTooLarge);
      }
      catch (Exception exception)
      {
        // The engine answers with results, not exceptions.
        Log.LogException(exception);
        return EngineErrors.Make(EngineErrors.Failed);
      }
    }

    private CtxResult RunTransfer(TransferOptions options, CancellationToken token)
    {
      lock (sync)
      {
        if (!initialized)
        {
          return EngineErrors.Make(EngineErrors.NotInitialized);
        }
      }

      TaskEngine.TaskEngine.SourceOptions source = options.sourceOptions;
      var pages = new List<RasterImage>();
      if (options.transferType == TransferType.Document)
      {
        if (source.source != TransferSourceType.File || source.fileOptions.format != FileFormatType.Text)
        {
          throw new EngineException(EngineErrors.InvalidOptions, "A document is read from a file list.");
        }

        pages.AddRange(ImageFiles.ReadList(source.fileOptions.pathOptions.inputPath));
        if (pages.Count == 0)
        {
          throw new EngineException(EngineErrors.FileNotFound, $"No page listed in {source.fileOptions.pathOptions.inputPath}");
        }
      }
      else
      {
        RasterImage image;
        switch (source.source)
        {
          case TransferSourceType.Scanner:
            lock (sync)
            {
              if ((string)scannerProperties[DemoDevices.ScannerTag].Value != DemoScanner.Name)
              {
                throw new EngineException(EngineErrors.NoScanner, "No scanner selected.");
              }
            }

            ScannerOptions scan = source.scannerOptions;
            Log.WriteLine(Log.Level.Info, $"Scan: {scan.width} x {scan.length} at {scan.xOffset}, {scan.yOffset} (1/1200 inch), {scan.Dpi} dpi, {scan.colorDepth}, {scan.resolutionMethod}, speed {scan.speed}, after scan {scan.originalPosition}");
            image = demoScanner.Scan(scan, token);
            break;
          case TransferSourceType.File:
            image = ImageFiles.ReadFirst(source.fileOptions.pathOptions.inputPath);
            break;
          case TransferSourceType.Memory:
            image = ImageFilters.ReadMemory(MemoryImage(), source.memoryOptions, token);
            break;
          default:
            throw new EngineException(EngineErrors.InvalidOptions, $"Unknown source {source.source}");
        }

        if (source.source != TransferSourceType.Memory)
        {
          lock (sync)
          {
            memory = image;
          }
        }

        pages.Add(image);
      }

      TaskEngine.TaskEngine.TargetOptions target = options.targetOptions;
      if (target.target == TransferTargetType.Memory && !target.thumbnail.enabled)
      {
        return CtxResult.OK;
      }

      // A document transfer carries no filter options: its pages keep their depth.
      List<RasterImage> output = pages.Select(x => Filter(x, options.filterOptions, target.target, options.transferType == TransferType.Document, token)).ToList();
      switch (target.target)
      {
        case TransferTargetType.File:
          ImageFiles.Write(output, target.file1);
          Log.WriteLine(Log.Level.Info, $"Written: {target.file1.baseOptions.outputPath} ({target.file1.fileFormat}, {output.Count} page(s))");
          break;
        case TransferTargetType.Printer:
          RecordPrintJob(output);
          break;
      }

      if (target.thumbnail.enabled)
      {
        WriteThumbnails(output, target.thumbnail, token);
      }

      return CtxResult.OK;
    }

    private static RasterImage Filter(RasterImage page, FilterCollectionOptions options, TransferTargetType target, bool keepDepth, CancellationToken token)
    {
      RasterImage image = ImageFilters.ApplyLut(page, options.lutOptions, token);
      image = ImageFilters.Scale(image, options.scaleOptions, token);
      image = ImageFilters.Fit(image, options.fitOptions, token);
      if (!keepDepth)
      {
        image = ImageFilters.ColorDepth(image, options.colorDepthOptions, token);
      }
      if (target == TransferTargetType.Printer)
      {
        image = ImageFilters.CropMargins(image, options.printerMarginOptions, token);
      }

      return image;
    }

    private static void WriteThumbnails(List<RasterImage> pages, ThumbnailWriterOptions options, CancellationToken token)
    {
      for (int i = 0; i < pages.Count; i++)
      {
        RasterImage page = pages[i];
        if (options.maxWidth > 0 && page.Width > options.maxWidth)
        {
          page = ImageFilters.Scale(page, new FilterScaleOptions { Factor = (double)options.maxWidth / page.Width }, token);
        }

        AutoWriterOptions file = options.file;
        file.baseOptions.outputPath = $"{options.file.baseOptions.outputPath}.thumb.{i + 1}{ImageFiles.Extension(file.fileFormat)}";
        ImageFiles.Write(new[] { page }, file);
      }
    }

    private void RecordPrintJob(List<RasterImage> pages)
    {
      lock (sync)
      {
        string Value(string tag) => Convert.ToString(Find(tag)?.Value, CultureInfo.InvariantCulture);
        for (int i = 0; i < pages.Count; i++)
        {
          RasterImage page = pages[i];
          Log.WriteLine(Log.Level.Info, string.Format(CultureInfo.InvariantCulture,
            "Print job \"{0}\" on {1}: page {2} of {3}, {4} x {5} pixels at {6} dpi ({7:0.##} x {8:0.##} inch, {9}), copies {10}, quality {11}, media {12}, source {13}",
            Value("IMG_IO_P_JobName"), Value(DemoDevices.PrinterTag), i + 1, pages.Count, page.Width, page.Height, page.Dpi,
            page.Width / page.Dpi, page.Height / page.Dpi, page.Depth, Value("IMG_IO_P_COPIES"), Value("IMG_IO_P_QUALITY"),
            Value("IMG_IO_P_MEDIA_NAME"), Value("IMG_IO_P_PAPER_SOURCE")));
        }
      }
    }

    #endregion

    /// <summary>
    /// The text of a result code, cut to maxLength characters.
    /// </summary>
    public ErrorTextResult GetErrorText(int code, int maxLength)
    {
      string text = EngineErrors.Text(code);
      if (maxLength > 0 && text.Length > maxLength)
      {
        text = text.Substring(0, maxLength);
      }

      return new ErrorTextResult(text, text);
    }
  }
}
