// Stand-in for the maker's scanning engine: not the real one. Reads TIFF, JPEG, PNG and BMP files
// and writes them with the framework's WPF encoders. The framework has no PDF or DWF writer, so:
// PDF is written here as a plain PDF with one image a page (JPEG for gray and colour pages at the
// asked quality, Flate-packed bits for black and white; the Archive version gets no PDF/A metadata),
// and DWF is written as a TIFF (with the DWF TIFF compression) under the .dwf name. The PNG
// compression level is not applied (the WPF PNG encoder has no level).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GS.Logic.TaskWrapper.File;
using GS.Logic.TaskWrapper.File.Pdf;
using GS.Logic.TaskWrapper.ImageTransfer;

namespace GS.Logic.TaskWrapper.Engine
{
  internal static class ImageFiles
  {
    public static string Extension(FileFormatType format)
    {
      switch (format)
      {
        case FileFormatType.Jpeg:
          return ".jpg";
        case FileFormatType.Png:
          return ".png";
        case FileFormatType.Bmp:
          return ".bmp";
        case FileFormatType.Pdf:
          return ".pdf";
        case FileFormatType.Dwf:
          return ".dwf";
        case FileFormatType.Text:
          return ".txt";
        default:
          return ".tif";
      }
    }

    public static FileDocumentInfo Describe(string path)
    {
      CheckExists(path);
      using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        BitmapDecoder decoder = Decode(stream, BitmapCacheOption.None);
        return new FileDocumentInfo
        {
          format = FormatOf(decoder),
          pages = decoder.Frames.Select(x => new FileDocumentPageInfo { resolution = (int)Math.Round(x.DpiX), colorDepth = DepthOf(x.Format) }).ToArray(),
        };
      }
    }

    /// <summary>
    /// The first page of an image file.
    /// </summary>
    public static RasterImage ReadFirst(string path)
    {
      CheckExists(path);
      using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        BitmapDecoder decoder = Decode(stream, BitmapCacheOption.OnLoad);
        FormatOf(decoder);
        return RasterImage.FromBitmap(decoder.Frames[0]);
      }
    }

    /// <summary>
    /// Every page of every image file named in a text file (one path a line).
    /// </summary>
    public static List<RasterImage> ReadList(string listPath)
    {
      CheckExists(listPath);
      var pages = new List<RasterImage>();
      foreach (string line in System.IO.File.ReadAllLines(listPath).Where(x => !string.IsNullOrWhiteSpace(x)))
      {
        string path = line.Trim();
        CheckExists(path);
        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
          BitmapDecoder decoder = Decode(stream, BitmapCacheOption.OnLoad);
          FormatOf(decoder);
          pages.AddRange(decoder.Frames.Select(x => RasterImage.FromBitmap(x)));
        }
      }

      return pages;
    }

    public static void Write(IReadOnlyList<RasterImage> pages, AutoWriterOptions options)
    {
      string path = options.baseOptions.outputPath;
      if (string.IsNullOrEmpty(path) || pages.Count == 0)
      {
        throw new EngineException(EngineErrors.InvalidOptions, "No output path or no page.");
      }

      bool multipage = options.fileFormat == FileFormatType.Tiff || options.fileFormat == FileFormatType.Pdf || options.fileFormat == FileFormatType.Dwf;
      if (pages.Count > 1 && !multipage)
      {
        throw new EngineException(EngineErrors.InvalidOptions, $"{options.fileFormat} holds one page, not {pages.Count}.");
      }

      try
      {
        switch (options.fileFormat)
        {
          case FileFormatType.Tiff:
            Save(TiffEncoder(pages, options.tifOptions.compression), path);
            break;
          case FileFormatType.Dwf:
            Save(TiffEncoder(pages, options.dwfOptions.tifOptions.compression), path);
            break;
          case FileFormatType.Jpeg:
            var jpeg = new JpegBitmapEncoder { QualityLevel = Quality(options.jpgOptions.quality) };
            jpeg.Frames.Add(BitmapFrame.Create(pages[0].ToPlainBitmap()));
            Save(jpeg, path);
            break;
          case FileFormatType.Png:
            var png = new PngBitmapEncoder();
            png.Frames.Add(BitmapFrame.Create(pages[0].ToBitmap()));
            Save(png, path);
            break;
          case FileFormatType.Bmp:
            var bmp = new BmpBitmapEncoder();
            bmp.Frames.Add(BitmapFrame.Create(pages[0].ToBitmap()));
            Save(bmp, path);
            break;
          case FileFormatType.Pdf:
            WritePdf(pages, options.pdfOptions, path);
            break;
          default:
            throw new EngineException(EngineErrors.FileFormatNotSupported, $"Cannot write {options.fileFormat}.");
        }
      }
      catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
      {
        throw new EngineException(EngineErrors.FileWriteFailed, $"{path}: {exception.Message}");
      }
    }

    /// <summary>
    /// A JPEG quality of 0 (not set, as for thumbnails) writes at 75.
    /// </summary>
    private static int Quality(int quality)
    {
      return quality > 0 ? Math.Min(quality, 100) : 75;
    }

    private static void CheckExists(string path)
    {
      if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
      {
        throw new EngineException(EngineErrors.FileNotFound, $"Not found: {path}");
      }
    }

    private static BitmapDecoder Decode(Stream stream, BitmapCacheOption cacheOption)
    {
      try
      {
        return BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile, cacheOption);
      }
      catch (NotSupportedException exception)
      {
        throw new EngineException(EngineErrors.FileFormatNotSupported, exception.Message);
      }
      catch (Exception exception) when (exception is IOException || exception is FileFormatException || exception is ArgumentException)
      {
        throw new EngineException(EngineErrors.FileReadFailed, exception.Message);
      }
    }

    private static FileFormatType FormatOf(BitmapDecoder decoder)
    {
      switch (decoder)
      {
        case TiffBitmapDecoder _:
          return FileFormatType.Tiff;
        case JpegBitmapDecoder _:
          return FileFormatType.Jpeg;
        case PngBitmapDecoder _:
          return FileFormatType.Png;
        case BmpBitmapDecoder _:
          return FileFormatType.Bmp;
        default:
          throw new EngineException(EngineErrors.FileFormatNotSupported, decoder.GetType().Name);
      }
    }

    private static ColorDepthType DepthOf(PixelFormat format)
    {
      if (format == PixelFormats.BlackWhite)
      {
        return ColorDepthType.Bitmap_1bit;
      }

      if (format == PixelFormats.Gray2 || format == PixelFormats.Gray4 || format == PixelFormats.Gray8 || format == PixelFormats.Gray16 || format == PixelFormats.Gray32Float)
      {
        return ColorDepthType.Grayscale;
      }

      if (format == PixelFormats.Indexed1 || format == PixelFormats.Indexed2 || format == PixelFormats.Indexed4 || format == PixelFormats.Indexed8)
      {
        return ColorDepthType.Color_Indexed;
      }

      return ColorDepthType.Color_24bit;
    }

    /// <summary>
    /// The CCITT compressions take black-and-white pages only; with any other page LZW is used.
    /// </summary>
    private static TiffBitmapEncoder TiffEncoder(IReadOnlyList<RasterImage> pages, TiffCompressionType compression)
    {
      TiffCompressOption option;
      switch (compression)
      {
        case TiffCompressionType.Lzw:
          option = TiffCompressOption.Lzw;
          break;
        case TiffCompressionType.PackBits:
          option = TiffCompressOption.Rle;
          break;
        case TiffCompressionType.Group3T4:
          option = TiffCompressOption.Ccitt3;
          break;
        case TiffCompressionType.Group4:
          option = TiffCompressOption.Ccitt4;
          break;
        default:
          option = TiffCompressOption.None;
          break;
      }

      if ((option == TiffCompressOption.Ccitt3 || option == TiffCompressOption.Ccitt4) && pages.Any(x => x.Depth != ColorDepthType.Bw1))
      {
        option = TiffCompressOption.Lzw;
      }

      var encoder = new TiffBitmapEncoder { Compression = option };
      foreach (RasterImage page in pages)
      {
        encoder.Frames.Add(BitmapFrame.Create(page.ToBitmap()));
      }

      return encoder;
    }

    private static void Save(BitmapEncoder encoder, string path)
    {
      using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
      {
        encoder.Save(stream);
      }
    }

    private static void WritePdf(IReadOnlyList<RasterImage> pages, PdfWriterOptions options, string path)
    {
      using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
      {
        var offsets = new List<long>();
        void Text(string text)
        {
          byte[] bytes = Encoding.Latin1.GetBytes(text);
          stream.Write(bytes, 0, bytes.Length);
        }

        void BeginObject()
        {
          offsets.Add(stream.Position);
          Text($"{offsets.Count} 0 obj\n");
        }

        Text("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
        BeginObject();
        Text("<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
        BeginObject();
        string kids = string.Join(" ", Enumerable.Range(0, pages.Count).Select(x => $"{3 + x * 3} 0 R"));
        Text($"<< /Type /Pages /Kids [{kids}] /Count {pages.Count} >>\nendobj\n");

        for (int i = 0; i < pages.Count; i++)
        {
          RasterImage page = pages[i];
          int pageObject = 3 + i * 3;
          string width = (page.Width * 72 / page.Dpi).ToString("0.###", CultureInfo.InvariantCulture);
          string height = (page.Height * 72 / page.Dpi).ToString("0.###", CultureInfo.InvariantCulture);

          BeginObject();
          Text($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {width} {height}] /Resources << /XObject << /Im0 {pageObject + 2} 0 R >> >> /Contents {pageObject + 1} 0 R >>\nendobj\n");

          string content = $"q {width} 0 0 {height} 0 0 cm /Im0 Do Q";
          BeginObject();
          Text($"<< /Length {content.Length} >>\nstream\n{content}\nendstream\nendobj\n");

          byte[] data;
          string header;
          if (page.Depth == ColorDepthType.Bw1 && page.Channels == 1)
          {
            data = Deflate(page.PackBlackWhite());
            header = "/ColorSpace /DeviceGray /BitsPerComponent 1 /Filter /FlateDecode";
          }
          else
          {
            var jpeg = new JpegBitmapEncoder { QualityLevel = Quality(options.jpgOptions.quality) };
            jpeg.Frames.Add(BitmapFrame.Create(page.ToPlainBitmap()));
            using (var memory = new MemoryStream())
            {
              jpeg.Save(memory);
              data = memory.ToArray();
            }

            header = $"/ColorSpace {(page.Channels == 1 ? "/DeviceGray" : "/DeviceRGB")} /BitsPerComponent 8 /Filter /DCTDecode";
          }

          BeginObject();
          Text($"<< /Type /XObject /Subtype /Image /Width {page.Width} /Height {page.Height} {header} /Length {data.Length} >>\nstream\n");
          stream.Write(data, 0, data.Length);
          Text("\nendstream\nendobj\n");
        }

        long xref = stream.Position;
        var table = new StringBuilder();
        table.Append($"xref\n0 {offsets.Count + 1}\n0000000000 65535 f \n");
        foreach (long offset in offsets)
        {
          table.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
        }

        table.Append($"trailer\n<< /Size {offsets.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        Text(table.ToString());
      }
    }

    private static byte[] Deflate(byte[] data)
    {
      using (var memory = new MemoryStream())
      {
        using (var zlib = new ZLibStream(memory, CompressionLevel.Optimal, true))
        {
          zlib.Write(data, 0, data.Length);
        }

        return memory.ToArray();
      }
    }
  }
}
