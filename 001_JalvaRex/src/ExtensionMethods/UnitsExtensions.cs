/*
 * Gives the localized name of the two measurement units, mm and inch; an unknown value is logged
 * as an error and shown by its enum name instead.
 */
using CtxLog;
using JalvaRex.DataTypes;
using Properties = JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class UnitsExtensions
    {
        public static string Text(this Units unit)
        {
            switch (unit)
            {
                case Units.mm:
                    return Properties.Resources.Units_mm;
                case Units.inch:
                    return Properties.Resources.Units_inch;
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown unit: {0}", unit));
                    return unit.ToString();
            }
        }
    }
}
