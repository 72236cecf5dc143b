/*
 * Automatic naming choices; TypeNewName is 0, so it is the enum default.
 */
namespace JalvaRex.DataTypes
{
    public enum AutoNaming
    {
        TypeNewName,
        Overwrite,
        NumericalSuffix,
        TimeStamp
    }
}
