/*
 * Justification choice: Center is 0, the default, or Side.
 */
namespace JalvaRex.DataTypes
{
    public enum Justification
    {
        Center,
        Side
    }
}
