/*
 * Scaling is by Percentage (0, the default) or by Size.
 */
namespace JalvaRex.DataTypes
{
    public enum ScaleType
    {
        Percentage,
        Size
    }
}
