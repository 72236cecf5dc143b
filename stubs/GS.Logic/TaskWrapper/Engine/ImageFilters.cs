// Stand-in for the maker's scanning engine: not the real one. Plain versions of the filters: the
// memory reader (area, mirror, rotation), the LUT, scaling (nearest neighbour), fit, colour depth
// (gray, black and white, indexed) and the printer margins. Rotation turns clockwise; angles that are
// not a multiple of 90 widen the image to hold the turned page, on white.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using GS.Logic.TaskWrapper.Filter;
using GS.Logic.TaskWrapper.ImageTransfer;
using GS.Logic.TaskWrapper.Memory;

namespace GS.Logic.TaskWrapper.Engine
{
  internal static class ImageFilters
  {
    /// <summary>
    /// Takes Area (clipped to the image), then mirrors and rotates it.
    /// </summary>
    public static RasterImage ReadMemory(RasterImage image, MemoryReaderOptions options, CancellationToken token)
    {
      RasterImage result = Crop(image, options.Area, token);
      if (options.horizontalFlip)
      {
        result = Mirror(result);
      }

      return Rotate(result, options.RotateInDegrees, token);
    }

    public static RasterImage Crop(RasterImage image, RectangleF area, CancellationToken token)
    {
      if (area.IsEmpty)
      {
        return image;
      }

      int left = Math.Clamp((int)Math.Round(area.Left), 0, image.Width - 1);
      int top = Math.Clamp((int)Math.Round(area.Top), 0, image.Height - 1);
      int right = Math.Clamp((int)Math.Round(area.Right), left + 1, image.Width);
      int bottom = Math.Clamp((int)Math.Round(area.Bottom), top + 1, image.Height);
      return Crop(image, left, top, right - left, bottom - top, token);
    }

    private static RasterImage Crop(RasterImage image, int left, int top, int width, int height, CancellationToken token)
    {
      if (left == 0 && top == 0 && width == image.Width && height == image.Height)
      {
        return image;
      }

      var result = new RasterImage(width, height, image.Channels, image.Dpi, image.Depth) { Palette = image.Palette };
      for (int y = 0; y < height; y++)
      {
        token.ThrowIfCancellationRequested();
        Buffer.BlockCopy(image.Pixels, (top + y) * image.Stride + left * image.Channels, result.Pixels, y * result.Stride, result.Stride);
      }

      return result;
    }

    private static RasterImage Mirror(RasterImage image)
    {
      var result = new RasterImage(image.Width, image.Height, image.Channels, image.Dpi, image.Depth) { Palette = image.Palette };
      int c = image.Channels;
      for (int y = 0; y < image.Height; y++)
      {
        int row = y * image.Stride;
        for (int x = 0; x < image.Width; x++)
        {
          Buffer.BlockCopy(image.Pixels, row + x * c, result.Pixels, row + (image.Width - 1 - x) * c, c);
        }
      }

      return result;
    }

    private static RasterImage Rotate(RasterImage image, float degrees, CancellationToken token)
    {
      double angle = degrees % 360;
      if (angle < 0)
      {
        angle += 360;
      }

      if (Math.Abs(angle) < 0.001 || Math.Abs(angle - 360) < 0.001)
      {
        return image;
      }

      double radians = angle * Math.PI / 180;
      double cos = Math.Cos(radians);
      double sin = Math.Sin(radians);
      // Exact for multiples of 90: the size is rounded and the centres meet.
      int width = (int)Math.Round(Math.Abs(image.Width * cos) + Math.Abs(image.Height * sin));
      int height = (int)Math.Round(Math.Abs(image.Width * sin) + Math.Abs(image.Height * cos));
      var result = new RasterImage(width, height, image.Channels, image.Dpi, image.Depth) { Palette = image.Palette };
      Array.Fill(result.Pixels, (byte)255);
      int c = image.Channels;
      double cxIn = image.Width / 2.0;
      double cyIn = image.Height / 2.0;
      double cxOut = width / 2.0;
      double cyOut = height / 2.0;
      Parallel.For(0, height, new ParallelOptions { CancellationToken = token }, y =>
      {
        double dy = y + 0.5 - cyOut;
        for (int x = 0; x < width; x++)
        {
          double dx = x + 0.5 - cxOut;
          // Source point of the clockwise turn.
          int sx = (int)Math.Floor(dx * cos + dy * sin + cxIn);
          int sy = (int)Math.Floor(-dx * sin + dy * cos + cyIn);
          if (sx >= 0 && sy >= 0 && sx < image.Width && sy < image.Height)
          {
            Buffer.BlockCopy(image.Pixels, sy * image.Stride + sx * c, result.Pixels, y * result.Stride + x * c, c);
          }
        }
      });
      return result;
    }

    /// <summary>
    /// Levels (black and white point), gamma, brightness, contrast, the red, green and blue gammas
    /// (colour only) and negative, as one table a channel.
    /// </summary>
    public static RasterImage ApplyLut(RasterImage image, FilterLutOptions options, CancellationToken token)
    {
      byte[][] tables = new byte[image.Channels][];
      float[] channelGamma = image.Channels == 1 ? new[] { 1f } : new[] { options.blue, options.green, options.red };
      for (int channel = 0; channel < image.Channels; channel++)
      {
        tables[channel] = LutTable(options, channelGamma[channel]);
      }

      var result = new RasterImage(image.Width, image.Height, image.Channels, image.Dpi, image.Depth) { Palette = image.Palette };
      int c = image.Channels;
      Parallel.For(0, image.Height, new ParallelOptions { CancellationToken = token }, y =>
      {
        int start = y * image.Stride;
        int end = start + image.Stride;
        for (int i = start; i < end; i += c)
        {
          for (int channel = 0; channel < c; channel++)
          {
            result.Pixels[i + channel] = tables[channel][image.Pixels[i + channel]];
          }
        }
      });
      return result;
    }

    private static byte[] LutTable(FilterLutOptions options, float channelGamma)
    {
      var table = new byte[256];
      double black = options.blackPoint;
      double white = Math.Max(options.whitePoint, options.blackPoint + 1);
      double gamma = options.gamma > 0 ? options.gamma : 1;
      double balance = channelGamma > 0 ? channelGamma : 1;
      double contrast = 1 + options.contrast / 100.0;
      for (int i = 0; i < 256; i++)
      {
        double v = Math.Clamp((i - black) / (white - black), 0, 1);
        v = Math.Pow(v, 1 / gamma);
        v = Math.Pow(v, 1 / balance);
        v += options.brightness / 200.0;
        v = (v - 0.5) * contrast + 0.5;
        v = Math.Clamp(v, 0, 1);
        if (options.negative)
        {
          v = 1 - v;
        }

        table[i] = (byte)Math.Round(v * 255);
      }

      return table;
    }

    /// <summary>
    /// Nearest-neighbour scaling by Factor; a factor of 1 (or not above 0) leaves the image.
    /// </summary>
    public static RasterImage Scale(RasterImage image, FilterScaleOptions options, CancellationToken token)
    {
      if (options.Factor <= 0 || Math.Abs(options.Factor - 1) < 1e-9)
      {
        return image;
      }

      int width = Math.Max(1, (int)Math.Round(image.Width * options.Factor));
      int height = Math.Max(1, (int)Math.Round(image.Height * options.Factor));
      var result = new RasterImage(width, height, image.Channels, image.Dpi, image.Depth) { Palette = image.Palette };
      int c = image.Channels;
      Parallel.For(0, height, new ParallelOptions { CancellationToken = token }, y =>
      {
        int sy = Math.Min(image.Height - 1, (int)(y / options.Factor));
        for (int x = 0; x < width; x++)
        {
          int sx = Math.Min(image.Width - 1, (int)(x / options.Factor));
          Buffer.BlockCopy(image.Pixels, sy * image.Stride + sx * c, result.Pixels, y * result.Stride + x * c, c);
        }
      });
      return result;
    }

    /// <summary>
    /// Puts the image in the middle of a white page of width x length pixels (cutting what does not
    /// fit); no size leaves the image.
    /// </summary>
    public static RasterImage Fit(RasterImage image, FilterFitOptions options, CancellationToken token)
    {
      if (options.width <= 0 || options.length <= 0 || (options.width == image.Width && options.length == image.Height))
      {
        return image;
      }

      var result = new RasterImage(options.width, options.length, image.Channels, image.Dpi, image.Depth) { Palette = image.Palette };
      Array.Fill(result.Pixels, (byte)255);
      int offsetX = (options.width - image.Width) / 2;
      int offsetY = (options.length - image.Height) / 2;
      int fromX = Math.Max(0, -offsetX);
      int toX = Math.Max(0, offsetX);
      int count = Math.Min(image.Width - fromX, options.width - toX) * image.Channels;
      for (int y = 0; y < options.length; y++)
      {
        token.ThrowIfCancellationRequested();
        int sy = y - offsetY;
        if (sy >= 0 && sy < image.Height && count > 0)
        {
          Buffer.BlockCopy(image.Pixels, sy * image.Stride + fromX * image.Channels, result.Pixels, y * result.Stride + toX * image.Channels, count);
        }
      }

      return result;
    }

    /// <summary>
    /// Takes the margins off the sides; margins that leave nothing leave the image.
    /// </summary>
    public static RasterImage CropMargins(RasterImage image, FilterCropOptions margins, CancellationToken token)
    {
      int left = Math.Max(0, margins.left);
      int top = Math.Max(0, margins.top);
      int width = image.Width - left - Math.Max(0, margins.right);
      int height = image.Height - top - Math.Max(0, margins.bottom);
      if (width <= 0 || height <= 0)
      {
        return image;
      }

      return Crop(image, left, top, width, height, token);
    }

    public static RasterImage ColorDepth(RasterImage image, FilterColorDepthOptions options, CancellationToken token)
    {
      switch (options.colorDepth)
      {
        case ColorDepthType.Gray8:
        case ColorDepthType.Grayscale:
        case ColorDepthType.Bitmap_8bit:
          {
            RasterImage gray = image.ToGray();
            gray.Depth = ColorDepthType.Gray8;
            return gray;
          }
        case ColorDepthType.Bw1:
        case ColorDepthType.Bitmap_1bit:
          return options.bwType == BwType.Adaptive
            ? Adaptive(image.ToGray(), options.bwAdaptiveOptions, token)
            : Threshold(image.ToGray(), options.bwThresholdOptions, token);
        case ColorDepthType.Indexed32:
        case ColorDepthType.Color_Indexed:
          return Indexed(image.ToColor(), options.indexedColorOptions, token);
        default:
          {
            RasterImage color = image.ToColor();
            color.Depth = ColorDepthType.Bgr32;
            return color;
          }
      }
    }

    private static RasterImage Threshold(RasterImage gray, FilterBwThresholdOptions options, CancellationToken token)
    {
      var result = new RasterImage(gray.Width, gray.Height, 1, gray.Dpi, ColorDepthType.Bw1);
      int threshold = options.threshold;
      if (options.errorDiffusion == BwErrorDiffusionType.FloydSteinberg)
      {
        // Floyd-Steinberg: the error of each pixel goes to its right and lower neighbours.
        var current = new int[gray.Width + 2];
        var next = new int[gray.Width + 2];
        for (int y = 0; y < gray.Height; y++)
        {
          token.ThrowIfCancellationRequested();
          int row = y * gray.Width;
          for (int x = 0; x < gray.Width; x++)
          {
            int value = gray.Pixels[row + x] + current[x + 1];
            int output = value >= threshold ? 255 : 0;
            int error = value - output;
            result.Pixels[row + x] = (byte)output;
            current[x + 2] += error * 7 / 16;
            next[x] += error * 3 / 16;
            next[x + 1] += error * 5 / 16;
            next[x + 2] += error / 16;
          }

          (current, next) = (next, current);
          Array.Clear(next);
        }

        return result;
      }

      Parallel.For(0, gray.Height, new ParallelOptions { CancellationToken = token }, y =>
      {
        int row = y * gray.Width;
        for (int x = 0; x < gray.Width; x++)
        {
          result.Pixels[row + x] = gray.Pixels[row + x] >= threshold ? (byte)255 : (byte)0;
        }
      });
      return result;
    }

    /// <summary>
    /// A pixel is black when it is darker than the mean around it (a square of about a sixth of an
    /// inch) less an offset; a higher level gives a lower offset and so more black.
    /// </summary>
    private static RasterImage Adaptive(RasterImage gray, FilterBwAdaptiveOptions options, CancellationToken token)
    {
      double offset = options.version == BwaVersion.V2006
        ? 20 - options.bwa2006Options.level / 10.0
        : 20 - options.bwa2012Options.level;
      int radius = Math.Max(2, (int)(gray.Dpi / 12));
      int w = gray.Width;
      int h = gray.Height;
      var result = new RasterImage(w, h, 1, gray.Dpi, ColorDepthType.Bw1);
      // Sums of each column over the rows of the window, moved down a row at a time.
      var columns = new int[w];
      for (int y = 0; y < h; y++)
      {
        token.ThrowIfCancellationRequested();
        int first = y == 0 ? 0 : y + radius;
        int last = y == 0 ? Math.Min(h - 1, radius) : y + radius;
        for (int row = first; row <= last && row < h; row++)
        {
          for (int x = 0; x < w; x++)
          {
            columns[x] += gray.Pixels[row * w + x];
          }
        }

        int leaving = y - radius - 1;
        if (leaving >= 0)
        {
          for (int x = 0; x < w; x++)
          {
            columns[x] -= gray.Pixels[leaving * w + x];
          }
        }

        int rows = Math.Min(h - 1, y + radius) - Math.Max(0, y - radius) + 1;
        long sum = 0;
        for (int x = 0; x <= Math.Min(w - 1, radius); x++)
        {
          sum += columns[x];
        }

        for (int x = 0; x < w; x++)
        {
          if (x > 0)
          {
            if (x + radius < w)
            {
              sum += columns[x + radius];
            }

            if (x - radius - 1 >= 0)
            {
              sum -= columns[x - radius - 1];
            }
          }

          int count = rows * (Math.Min(w - 1, x + radius) - Math.Max(0, x - radius) + 1);
          result.Pixels[y * w + x] = gray.Pixels[y * w + x] < sum / (double)count - offset ? (byte)0 : (byte)255;
        }
      }

      return result;
    }

    private static RasterImage Indexed(RasterImage color, FilterIndexedColorOptions options, CancellationToken token)
    {
      int size = Math.Min(options.size, Math.Min(options.input?.Length ?? 0, options.output?.Length ?? 0));
      if (size <= 0)
      {
        color.Depth = ColorDepthType.Bgr32;
        return color;
      }

      var palette = options.output.Take(size).ToList();

      var result = new RasterImage(color.Width, color.Height, 3, color.Dpi, ColorDepthType.Indexed32) { Palette = palette };
      // Each colour is looked up once.
      var nearest = new Dictionary<int, int>();
      for (int y = 0; y < color.Height; y++)
      {
        token.ThrowIfCancellationRequested();
        int start = y * color.Stride;
        for (int p = start; p < start + color.Stride; p += 3)
        {
          int key = (color.Pixels[p + 2] << 16) | (color.Pixels[p + 1] << 8) | color.Pixels[p];
          if (!nearest.TryGetValue(key, out int index))
          {
            index = Nearest(options.input, size, color.Pixels[p + 2], color.Pixels[p + 1], color.Pixels[p]);
            nearest[key] = index;
          }

          result.Pixels[p] = options.output[index].rgbBlue;
          result.Pixels[p + 1] = options.output[index].rgbGreen;
          result.Pixels[p + 2] = options.output[index].rgbRed;
        }
      }

      return result;
    }

    private static int Nearest(RGBQUAD[] entries, int size, int red, int green, int blue)
    {
      int best = 0;
      int bestDistance = int.MaxValue;
      for (int i = 0; i < size; i++)
      {
        int dr = entries[i].rgbRed - red;
        int dg = entries[i].rgbGreen - green;
        int db = entries[i].rgbBlue - blue;
        int distance = dr * dr + dg * dg + db * db;
        if (distance < bestDistance)
        {
          best = i;
          bestDistance = distance;
        }
      }

      return best;
    }
  }
}
