/*
 * Output destinations: File is 0, the default, then Email and Printer.
 */
namespace JalvaRex.DataTypes
{
    public enum OutputType
    {
        File,
        Email,
        Printer
    }
}
