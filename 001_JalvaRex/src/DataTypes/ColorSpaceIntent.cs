/*
 * Colour space intent: AdjustedWhitePoint is 0, the default, then AbsoluteWhitePoint.
 */
namespace JalvaRex.DataTypes
{
    public enum ColorSpaceIntent
    {
        AdjustedWhitePoint,
        AbsoluteWhitePoint
    }
}
