/*
 * Black-and-white TIFF compressions; adds Group3 and Group4 to TiffCompression's three values.
 */
namespace JalvaRex.DataTypes
{
    public enum TiffBwCompression
    {
        Uncompressed,
        Lzw,
        PackedBits,
        Group3,
        Group4
    }
}
