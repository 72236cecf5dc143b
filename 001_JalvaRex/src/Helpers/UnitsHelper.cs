/*
 * FromUnits turns millimetres or inches into the internal 1/1200-inch unit, ToUnits turns them
 * back, and ChangeUnits chains the two. For example, ChangeUnits(25.4, mm, inch) gives 1200
 * internally and then 1 inch.
 */
using JalvaRex.DataTypes;

namespace JalvaRex.Helpers
{
    /// <summary>
    /// Centralized calculations to ensure that conversions between inches and millimeters
    /// are consistent throughout the codebase and have consistent accuracies.
    /// </summary>
    public static class UnitsHelper
    {
        public static float ToUnits(this float input, Units units)
        {
            switch (units)
            {
                case Units.mm:
                    // Dividing by 1200 first keeps the intermediate small: 1200 units gives 1
                    // inch, times 25.4 equals 25.4 mm.
                    return (input / 1200) * 25.4f;
                case Units.inch:
                    return input / 1200;
            }

            // Units the switch does not handle are logged and then treated as millimetres. The
            // recursive call ends because mm is handled.
            CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, $"Unknown units: {units}");
            return ToUnits(input, Units.mm);
        }

        public static float FromUnits(float input, Units units)
        {
            switch (units)
            {
                case Units.mm:
                    return input * 1200 / 25.4f;
                case Units.inch:
                    return input * 1200;
            }

            CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, $"Unknown units: {units}");
            return FromUnits(input, Units.mm);
        }

        public static float ChangeUnits(float input, Units fromUnits, Units toUnits)
        {
            return ToUnits(FromUnits(input, fromUnits), toUnits);
        }
    }
}
