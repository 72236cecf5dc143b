/*
 * Sizing choices: Auto is 0, the default, then AutoWidth and Manual.
 */
namespace JalvaRex.DataTypes
{
    public enum AutoSize
    {
        Auto,
        AutoWidth,
        Manual
    }
}
