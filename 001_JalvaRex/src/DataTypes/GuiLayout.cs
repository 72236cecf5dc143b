/*
 * GUI layout choice: Advanced is 0, the default, or Simple.
 */
namespace JalvaRex.DataTypes
{
    public enum GuiLayout
    {
        Advanced,
        Simple
    }
}
