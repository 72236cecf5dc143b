/*
 * Colour space choices sRGB, Adobe and Device; sRGB is 0, the default.
 */
namespace JalvaRex.DataTypes
{
    public enum ColorSpace
    {
        sRGB,
        Adobe,
        Device
    }
}
