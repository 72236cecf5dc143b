/*
 * Reports which viewer tool modes count as available in the UI: Select, Zoom and the two crop
 * manipulation modes are enabled, while Eraser and Layout are not.
 */
using CtxLog;
using GS.GUI.Viewer.Helpers;

namespace JalvaRex.ExtensionMethods
{
    public static class ToolModeTypeExtensions
    {
        #region Methods

        /// <summary>
        ///     Determines whether or not the tool is currently enabled in the UI
        /// </summary>
        public static bool IsEnabledOrActive(this ToolModeType toolMode)
        {
            switch (toolMode)
            {
                case ToolModeType.Eraser:
                case ToolModeType.Layout:
                    return false;

                case ToolModeType.Select:
                case ToolModeType.Zoom:
                case ToolModeType.CropManipulation:
                case ToolModeType.OutsideCropManipulation:
                    return true;

                default:
                    // An unlisted mode is logged as an error and treated as disabled, which is the
                    // same answer given for Eraser and Layout.
                    Log.WriteLine(Log.Level.Error, $"Unknown tool mode: {toolMode}", nameof(IsEnabledOrActive));
                    return false;
            }
        }

        #endregion
    }
}
