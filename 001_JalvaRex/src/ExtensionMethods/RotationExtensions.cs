/*
 * Shows a rotation as its integer enum value, formatted in the neutral culture.
 */
using GS.Logic.OS;
using JalvaRex.DataTypes;

namespace JalvaRex.ExtensionMethods
{
    public static class RotationExtensions
    {
        public static string Text(this Rotation rotation)
        {
            return ((int)rotation).ToString(Culture.NeutralCulture);
        }
    }
}
