/*
 * Black-and-white point method: Manual is 0, the default, or Auto.
 */
namespace JalvaRex.DataTypes
{
    public enum BwPointMethod
    {
        Manual,
        Auto
    }
}
