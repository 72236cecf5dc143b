/*
 * Length units of a PaperSize and of the user's units setting; mm is 0.
 */
namespace JalvaRex.DataTypes
{
    public enum Units
    {
        mm,
        inch
    }
}
