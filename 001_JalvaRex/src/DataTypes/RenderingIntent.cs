/*
 * Rendering intent: AbsoluteWhitePoint is 0 here, the reverse of ColorSpaceIntent's order, so the
 * two do not convert by value.
 */
namespace JalvaRex.DataTypes
{
    public enum RenderingIntent
    {
        AbsoluteWhitePoint,
        AdjustedWhitePoint
    }
}
