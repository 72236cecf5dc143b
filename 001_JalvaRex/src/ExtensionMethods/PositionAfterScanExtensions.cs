/*
 * Maps the two PositionAfterScan values, Eject and Rewind, to localized text and to the scanner
 * task library's OriginalPositionType. Unknown values are logged; the text then falls back to the
 * enum name.
 */
using CtxLog;
using GS.Logic.TaskWrapper.Scanner;
using JalvaRex.DataTypes;
using Properties = JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class PositionAfterScanExtensions
    {
        public static string Text(this PositionAfterScan positionAfterScan)
        {
            switch (positionAfterScan)
            {
                case PositionAfterScan.Eject:
                    return Properties.Resources.PositionAfterScan_Eject;
                case PositionAfterScan.Rewind:
                    return Properties.Resources.PositionAfterScan_Rewind;
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown position after scan: {0}", positionAfterScan));
                    return positionAfterScan.ToString();
            }
        }

        public static OriginalPositionType TaskValue(this PositionAfterScan positionAfterScan)
        {
            switch (positionAfterScan)
            {
                case PositionAfterScan.Eject:
                    return OriginalPositionType.Eject;
                case PositionAfterScan.Rewind:
                    return OriginalPositionType.Rewind;
                default:
                    Log.WriteLine(Log.Level.Error, string.Format("Unknown position after scan: {0}", positionAfterScan));
                    // Eject is the fallback, so an unknown setting still sends a defined position
                    // to the scanner task.
                    return OriginalPositionType.Eject;
            }
        }
    }
}
