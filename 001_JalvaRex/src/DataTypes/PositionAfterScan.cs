/*
 * After-scan position: Eject is 0, the default, or Rewind.
 */
namespace JalvaRex.DataTypes
{
    public enum PositionAfterScan
    {
        Eject,
        Rewind
    }
}
