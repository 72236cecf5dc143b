// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper.Filter): not the real one.
// The filters a transfer applies on its way to a file or printer. The stand-in applies the LUT,
// the colour depth, the scale, the fit and the printer margins; it keeps but does not apply the
// ICC conversion, sharpening, smoothing, despeckle and hole fill.
using GS.Logic.TaskWrapper.ImageTransfer;

namespace GS.Logic.TaskWrapper.Filter
{
  public enum IccRenderingIntentType
  {
    Perceptual,
    AbsoluteWhitePoint
  }

  public enum BwType
  {
    Threshold,
    Adaptive
  }

  public enum BwaVersion
  {
    V2006,
    V2012
  }

  public enum BwErrorDiffusionType
  {
    Off,
    FloydSteinberg
  }

  public enum ScaleSamplingType
  {
    Nearest
  }

  public struct RGBQUAD
  {
    public byte rgbBlue;
    public byte rgbGreen;
    public byte rgbRed;
    public byte rgbReserved;
  }

  public struct FilterIccOptions
  {
    public string sourcePath;
    public string targetPath;
    public IccRenderingIntentType intent;
  }

  /// <summary>
  /// Levels 0-255; gamma and the red, green and blue gammas 1 = unchanged; brightness and contrast
  /// -100 to 100.
  /// </summary>
  public struct FilterLutOptions
  {
    public int blackPoint;
    public int whitePoint;
    public float gamma;
    public int brightness;
    public int contrast;
    public float red;
    public float green;
    public float blue;
    public bool negative;
  }

  public struct FilterSharpOptions
  {
    public double radius;
    public int intensity;
    public int threshold;
  }

  public struct FilterBilateralOptions
  {
    public int Radius;
    public int Intensity;
  }

  /// <summary>
  /// Each colour nearest to input[i] becomes output[i], for the first size entries.
  /// </summary>
  public struct FilterIndexedColorOptions
  {
    public int size;
    public RGBQUAD[] input;
    public RGBQUAD[] output;
  }

  public struct FilterBwa2006Options
  {
    public int level;
  }

  public struct FilterBwa2012Options
  {
    public int level;
  }

  public struct FilterBwAdaptiveOptions
  {
    public BwaVersion version;
    public FilterBwa2006Options bwa2006Options;
    public FilterBwa2012Options bwa2012Options;
  }

  public struct FilterBwThresholdOptions
  {
    public BwErrorDiffusionType errorDiffusion;
    public byte threshold;
  }

  public struct FilterColorDepthOptions
  {
    public ColorDepthType colorDepth;
    public BwType bwType;
    public FilterIndexedColorOptions indexedColorOptions;
    public FilterBwAdaptiveOptions bwAdaptiveOptions;
    public FilterBwThresholdOptions bwThresholdOptions;
  }

  public struct FilterDespeckleOptions
  {
    public int size;
  }

  public struct FilterHolefillOptions
  {
    public int size;
  }

  public struct FilterScaleOptions
  {
    public double Factor;
    public ScaleSamplingType Sampling;
  }

  /// <summary>
  /// A width and length above 0 put the image in the middle of a white page of that size (pixels).
  /// </summary>
  public struct FilterFitOptions
  {
    public int width;
    public int length;
  }

  /// <summary>
  /// Pixels taken off each side.
  /// </summary>
  public struct FilterCropOptions
  {
    public int left;
    public int right;
    public int top;
    public int bottom;
  }

  public struct FilterCollectionOptions
  {
    public FilterIccOptions iccOptions;
    public FilterLutOptions lutOptions;
    public FilterSharpOptions sharpenOptions;
    public FilterBilateralOptions bilateralOptions;
    public FilterColorDepthOptions colorDepthOptions;
    public FilterDespeckleOptions despeckleOptions;
    public FilterHolefillOptions holefillOptions;
    public FilterScaleOptions scaleOptions;
    public FilterFitOptions fitOptions;
    public FilterCropOptions printerMarginOptions;
  }
}
