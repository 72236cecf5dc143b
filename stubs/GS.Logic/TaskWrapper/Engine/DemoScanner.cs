// Stand-in for the maker's scanning engine: not the real one. The demo scanner scans a demo
// original that fills its whole width: the loading image handed to Initialize, stretched over the
// width (its length follows the image's proportions), or, without one, a generated page 24 inches
// long (white, a light inch grid, colour patches and a gray ramp). Outside the original the scan is
// white.
using System;
using System.Threading;
using System.Threading.Tasks;
using GS.Logic.TaskWrapper.ImageTransfer;
using GS.Logic.TaskWrapper.Scanner;

namespace GS.Logic.TaskWrapper.Engine
{
  internal sealed class DemoScanner
  {
    public const string Name = "Demo Scanner";

    /// <summary>
    /// 36 inches in 1/1200 inch.
    /// </summary>
    public const int MaxWidth = 36 * 1200;

    private const int GeneratedLength = 24 * 1200;

    private static readonly byte[][] Patches =
    {
      // blue, green, red
      new byte[] { 0, 0, 255 },
      new byte[] { 0, 255, 0 },
      new byte[] { 255, 0, 0 },
      new byte[] { 255, 255, 0 },
      new byte[] { 255, 0, 255 },
      new byte[] { 0, 255, 255 },
      new byte[] { 0, 0, 0 },
    };

    private readonly RasterImage original;

    public DemoScanner(RasterImage original)
    {
      this.original = original;
      OriginalLength = original == null ? GeneratedLength : (int)((long)MaxWidth * original.Height / original.Width);
    }

    /// <summary>
    /// The length of the demo original in 1/1200 inch.
    /// </summary>
    public int OriginalLength { get; }

    public RasterImage Scan(ScannerOptions options, CancellationToken token)
    {
      int dpi = options.Dpi > 0 ? options.Dpi : 300;
      int widthUnits = options.width > 0 ? options.width : MaxWidth - options.xOffset;
      int lengthUnits = options.length > 0 ? options.length : OriginalLength - options.yOffset;
      int width = (int)Math.Round((double)widthUnits * dpi / 1200);
      int height = (int)Math.Round((double)lengthUnits * dpi / 1200);
      bool gray = options.colorDepth == ColorDepthType.Gray8 || options.colorDepth == ColorDepthType.Grayscale
        || options.colorDepth == ColorDepthType.Bitmap_8bit || options.colorDepth == ColorDepthType.Bw1 || options.colorDepth == ColorDepthType.Bitmap_1bit;
      var image = new RasterImage(Math.Max(1, width), Math.Max(1, height), gray ? 1 : 3, dpi, gray ? ColorDepthType.Gray8 : ColorDepthType.Bgr32);
      int c = image.Channels;
      Parallel.For(0, image.Height, new ParallelOptions { CancellationToken = token }, y =>
      {
        var sample = new byte[3];
        // Position on the original in 1/1200 inch.
        long py = options.yOffset + (long)y * 1200 / dpi;
        for (int x = 0; x < image.Width; x++)
        {
          long px = options.xOffset + (long)x * 1200 / dpi;
          Sample(px, py, sample);
          int i = (y * image.Width + x) * c;
          if (gray)
          {
            image.Pixels[i] = RasterImage.Luminance(sample[2], sample[1], sample[0]);
          }
          else
          {
            image.Pixels[i] = sample[0];
            image.Pixels[i + 1] = sample[1];
            image.Pixels[i + 2] = sample[2];
          }
        }
      });
      return image;
    }

    private void Sample(long x, long y, byte[] bgr)
    {
      if (x < 0 || y < 0 || x >= MaxWidth || y >= OriginalLength)
      {
        bgr[0] = bgr[1] = bgr[2] = 255;
        return;
      }

      if (original != null)
      {
        int sx = (int)(x * original.Width / MaxWidth);
        int sy = (int)Math.Min(original.Height - 1, y * original.Height / OriginalLength);
        int i = (sy * original.Width + sx) * original.Channels;
        if (original.Channels == 1)
        {
          bgr[0] = bgr[1] = bgr[2] = original.Pixels[i];
        }
        else
        {
          bgr[0] = original.Pixels[i];
          bgr[1] = original.Pixels[i + 1];
          bgr[2] = original.Pixels[i + 2];
        }

        return;
      }

      // Colour patches 2 inches wide from 1 to 15 inches, between 1 and 2 inches down.
      if (y >= 1200 && y < 2400 && x >= 1200 && x < 1200 + Patches.Length * 2400)
      {
        byte[] patch = Patches[(x - 1200) / 2400];
        bgr[0] = patch[0];
        bgr[1] = patch[1];
        bgr[2] = patch[2];
        return;
      }

      // Eight gray steps 2 inches wide from black to white, between 3 and 4 inches down.
      if (y >= 3600 && y < 4800 && x >= 1200 && x < 1200 + 8 * 2400)
      {
        bgr[0] = bgr[1] = bgr[2] = (byte)((x - 1200) / 2400 * 255 / 7);
        return;
      }

      // Grid lines every inch, 1/100 inch wide.
      bool line = x % 1200 < 12 || y % 1200 < 12;
      bgr[0] = bgr[1] = bgr[2] = line ? (byte)200 : (byte)255;
    }
  }
}
