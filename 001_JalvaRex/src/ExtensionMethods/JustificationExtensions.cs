/*
 * Gives each Justification choice both a localized label and the ManualScanPosition that a scan
 * task uses: Center maps to ScannerCenter and Side to ScanBar.
 */
using CtxLog;
using GS.Logic.TaskWrapper.Scanner;
using JalvaRex.DataTypes;
using JalvaRex.Properties;

namespace JalvaRex.ExtensionMethods
{
    public static class JustificationExtensions
    {
        #region Methods

        /// <summary>
        ///     Get the text representation of the given justification
        /// </summary>
        public static string Text(this Justification justification)
        {
            // The labels come from the resource strings, one per justification.
            switch (justification)
            {
                case Justification.Center:
                    return Resources.Justification_Center;
                case Justification.Side:
                    return Resources.Justification_Side;
                default:
                    // An unknown value is logged as an error and labeled by its enum name.
                    Log.WriteLine(Log.Level.Error, $"Unknown justification: {justification}", nameof(Text));
                    return justification.ToString();
            }
        }

        /// <summary>
        ///     Get the value for the given justification
        /// </summary>
        /// <remarks> This value can be used to feed tasks </remarks>
        public static ManualScanPosition TaskValue(this Justification justification)
        {
            switch (justification)
            {
                case Justification.Center:
                    return ManualScanPosition.ScannerCenter;
                case Justification.Side:
                    return ManualScanPosition.ScanBar;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown justification: {justification}", nameof(TaskValue));
                    // An unknown value is logged and then treated like Center, so the task still
                    // receives a valid position, ScannerCenter.
                    return ManualScanPosition.ScannerCenter;
            }
        }

        #endregion
    }
}
