/*
 * TIFF compressions: the first three TiffBwCompression values, with the same names and numbers.
 */
namespace JalvaRex.DataTypes
{
    public enum TiffCompression
    {
        Uncompressed,
        Lzw,
        PackedBits
    }
}
