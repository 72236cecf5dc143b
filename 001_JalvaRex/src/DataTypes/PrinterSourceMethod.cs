/*
 * Printer source methods; None is 0, the default, then MediaName, BidirSource and StaticSource.
 */
namespace JalvaRex.DataTypes
{
    public enum PrinterSourceMethod
    {
        None,
        MediaName,
        BidirSource,
        StaticSource
    }
}
