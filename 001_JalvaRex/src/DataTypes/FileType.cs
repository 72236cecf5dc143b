/*
 * Output file formats; Bmp is 0, the default, and PdfA is separate from Pdf.
 */
namespace JalvaRex.DataTypes
{
    public enum FileType
    {
        Bmp,
        Dwf,
        Jpeg,
        Png,
        Pdf,
        PdfA,
        Tiff
    }
}
