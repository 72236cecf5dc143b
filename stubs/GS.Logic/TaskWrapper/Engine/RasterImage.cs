// Stand-in for the maker's scanning engine: not the real one. An image as 8-bit samples, one
// (gray) or three (blue, green, red) a pixel. A black-and-white image keeps gray samples of 0 and
// 255, an indexed image keeps colour samples that are all in its palette; ToBitmap packs them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GS.Logic.TaskWrapper.Filter;
using GS.Logic.TaskWrapper.ImageTransfer;

namespace GS.Logic.TaskWrapper.Engine
{
  internal sealed class RasterImage
  {
    public RasterImage(int width, int height, int channels, double dpi, ColorDepthType depth)
    {
      if (width <= 0 || height <= 0 || (long)width * height * channels > Array.MaxLength)
      {
        throw new EngineException(EngineErrors.ImageTooLarge, $"An image of {width} x {height} pixels cannot be held.");
      }

      Width = width;
      Height = height;
      Channels = channels;
      Dpi = dpi;
      Depth = depth;
      Pixels = new byte[width * height * channels];
    }

    public int Width { get; }

    public int Height { get; }

    public int Channels { get; }

    public double Dpi { get; }

    /// <summary>
    /// Bgr32, Gray8, Bw1 or Indexed32.
    /// </summary>
    public ColorDepthType Depth { get; set; }

    public byte[] Pixels { get; }

    public int Stride => Width * Channels;

    /// <summary>
    /// The colours of an Indexed32 image.
    /// </summary>
    public List<RGBQUAD> Palette { get; set; }

    public static RasterImage FromBitmap(BitmapSource source)
    {
      bool gray = source.Format == PixelFormats.BlackWhite || source.Format == PixelFormats.Gray2 || source.Format == PixelFormats.Gray4
        || source.Format == PixelFormats.Gray8 || source.Format == PixelFormats.Gray16 || source.Format == PixelFormats.Gray32Float;
      PixelFormat format = gray ? PixelFormats.Gray8 : PixelFormats.Bgr24;
      BitmapSource converted = source.Format == format ? source : new FormatConvertedBitmap(source, format, null, 0);
      double dpi = source.DpiX > 0 ? source.DpiX : 96;
      ColorDepthType depth = source.Format == PixelFormats.BlackWhite ? ColorDepthType.Bw1 : gray ? ColorDepthType.Gray8 : ColorDepthType.Bgr32;
      var image = new RasterImage(source.PixelWidth, source.PixelHeight, gray ? 1 : 3, dpi, depth);
      converted.CopyPixels(image.Pixels, image.Stride, 0);
      return image;
    }

    /// <summary>
    /// A frozen bitmap in the format that matches Depth: BlackWhite, Gray8, Indexed8 or Bgr24.
    /// </summary>
    public BitmapSource ToBitmap()
    {
      BitmapSource bitmap;
      switch (Depth)
      {
        case ColorDepthType.Bw1 when Channels == 1:
          bitmap = BitmapSource.Create(Width, Height, Dpi, Dpi, PixelFormats.BlackWhite, null, PackBlackWhite(), (Width + 7) / 8);
          break;
        case ColorDepthType.Indexed32 when Channels == 3 && Palette != null && Palette.Count > 0 && Palette.Count <= 256:
          {
            var indexOf = new Dictionary<int, byte>();
            for (int i = Palette.Count - 1; i >= 0; i--)
            {
              indexOf[(Palette[i].rgbRed << 16) | (Palette[i].rgbGreen << 8) | Palette[i].rgbBlue] = (byte)i;
            }

            var indices = new byte[Width * Height];
            for (int i = 0, p = 0; i < indices.Length; i++, p += 3)
            {
              indexOf.TryGetValue((Pixels[p + 2] << 16) | (Pixels[p + 1] << 8) | Pixels[p], out indices[i]);
            }

            bitmap = BitmapSource.Create(Width, Height, Dpi, Dpi, PixelFormats.Indexed8, new BitmapPalette(Palette.Select(x => Color.FromRgb(x.rgbRed, x.rgbGreen, x.rgbBlue)).ToList()), indices, Width);
            break;
          }
        default:
          return ToPlainBitmap();
      }

      bitmap.Freeze();
      return bitmap;
    }

    /// <summary>
    /// Rows of bits (1 for a sample from 128 up, that is white), each row filled to a whole byte.
    /// </summary>
    public byte[] PackBlackWhite()
    {
      int stride = (Width + 7) / 8;
      var bits = new byte[stride * Height];
      for (int y = 0; y < Height; y++)
      {
        int row = y * Width;
        for (int x = 0; x < Width; x++)
        {
          if (Pixels[row + x] >= 128)
          {
            bits[y * stride + (x >> 3)] |= (byte)(0x80 >> (x & 7));
          }
        }
      }

      return bits;
    }

    /// <summary>
    /// A frozen Gray8 or Bgr24 bitmap of the samples, for writers that take no other formats.
    /// </summary>
    public BitmapSource ToPlainBitmap()
    {
      BitmapSource bitmap = BitmapSource.Create(Width, Height, Dpi, Dpi, Channels == 1 ? PixelFormats.Gray8 : PixelFormats.Bgr24, null, Pixels, Stride);
      bitmap.Freeze();
      return bitmap;
    }

    /// <summary>
    /// The same pixels as gray samples (a gray image is returned as it is).
    /// </summary>
    public RasterImage ToGray()
    {
      if (Channels == 1)
      {
        return this;
      }

      var gray = new RasterImage(Width, Height, 1, Dpi, ColorDepthType.Gray8);
      for (int i = 0, p = 0; i < gray.Pixels.Length; i++, p += 3)
      {
        gray.Pixels[i] = Luminance(Pixels[p + 2], Pixels[p + 1], Pixels[p]);
      }

      return gray;
    }

    /// <summary>
    /// The same pixels as colour samples (a colour image is returned as it is).
    /// </summary>
    public RasterImage ToColor()
    {
      if (Channels == 3)
      {
        return this;
      }

      var color = new RasterImage(Width, Height, 3, Dpi, ColorDepthType.Bgr32);
      for (int i = 0, p = 0; i < Pixels.Length; i++, p += 3)
      {
        color.Pixels[p] = color.Pixels[p + 1] = color.Pixels[p + 2] = Pixels[i];
      }

      return color;
    }

    public static byte Luminance(byte red, byte green, byte blue)
    {
      return (byte)((red * 299 + green * 587 + blue * 114 + 500) / 1000);
    }
  }

  /// <summary>
  /// Ends a transfer with the given EngineErrors value.
  /// </summary>
  internal sealed class EngineException : Exception
  {
    public EngineException(int error, string message) : base(message)
    {
      Error = error;
    }

    public int Error { get; }
  }
}
