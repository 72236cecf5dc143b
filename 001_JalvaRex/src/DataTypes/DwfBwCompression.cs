/*
 * Black-and-white DWF compression choices; Uncompressed is 0, the enum default.
 */
namespace JalvaRex.DataTypes
{
    public enum DwfBwCompression
    {
        Uncompressed,
        Lzw,
        Group3,
        Group4
    }
}
