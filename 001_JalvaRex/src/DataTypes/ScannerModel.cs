/*
 * Scanner models; Unsupported is 0, so default(ScannerModel) is Unsupported.
 */
namespace JalvaRex.DataTypes
{
    public enum ScannerModel
    {
        Unsupported,
        Demo,
        SCExpress,
        SG,
        SCMfp,
        Factory,
        Pro,
        ProPlus,
        XL,
        XLPlus
    }
}
