using CtxLog;
using GS.Logic.TaskWrapper.File;
using GS.Logic.TaskWrapper.Filter;
using GS.Logic.TaskWrapper.TaskEngine;
using JalvaRex.DataTypes;
using JalvaRex.Helpers;
using JalvaRex.Settings;

namespace JalvaRex.ExtensionMethods
{
    /// <summary>
    /// Helpers that copy the colour-management choices into the filter and auto-writer options used
    /// by scan tasks.
    /// </summary>
    public static class ColorManagementSettingsExtensions
    {
        #region Methods

        /// <summary>
        ///     Fills the filter options based on the values in the settings
        /// </summary>
        /// <param name="settings"> The ColorManagementSettings that holds the information </param>
        /// <param name="model"> The machine model </param>
        /// <param name="options"> The filter options you want to modify </param>
        /// <param name="target"> The target (preview or file) </param>
        public static void FillFilterOptions(this ColorManagementSettings settings, ScannerModel model, ref FilterCollectionOptions options, TransferTargetType target)
        {
            if (settings == null)
            {
                Log.WriteLine(Log.Level.Error, "settings == null", nameof(FillFilterOptions));
                return;
            }

            // With management disabled the options are left exactly as the caller passed them,
            // including any ICC paths already set.
            if (!settings.Enabled)
            {
                return;
            }

            // The source profile is set before the target is chosen, so every enabled path gets a
            // source even when the target stays unset.
            options.iccOptions.sourcePath = settings.GetScannerProfile(model);

            if (target == TransferTargetType.File)
            {
                switch (settings.ColorSpace)
                {
                    // No target path is set for Device, so a target path already in the options is
                    // kept.
                    case ColorSpace.Device:
                        // Data is already 'Device'
                        break;
                    case ColorSpace.sRGB:
                        options.iccOptions.targetPath = IcmHelper.sRGB;
                        break;
                    case ColorSpace.Adobe:
                        options.iccOptions.targetPath = IcmHelper.Adobe;
                        break;
                    // An unknown colour space only logs; the target path keeps whatever value it
                    // had.
                    default:
                        Log.WriteLine(Log.Level.Error, $"Unknown color space: {settings.ColorSpace}", nameof(FillFilterOptions));
                        break;
                }
            }
            else
            {
                // The preview always converts to sRGB, whatever colour space is chosen for the
                // saved file.
                options.iccOptions.targetPath = IcmHelper.sRGB;
            }

            switch (settings.ColorSpaceIntent)
            {
                case ColorSpaceIntent.AdjustedWhitePoint:
                    options.iccOptions.intent = IccRenderingIntentType.Perceptual;
                    break;
                case ColorSpaceIntent.AbsoluteWhitePoint:
                    options.iccOptions.intent = IccRenderingIntentType.AbsoluteWhitePoint;
                    break;
                // An unknown intent logs and leaves the intent already in the options untouched.
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown intent: {settings.ColorSpaceIntent}", nameof(FillFilterOptions));
                    break;
            }
        }

        /// <summary>
        ///     Fills the autowriter options based on the values in the settings
        /// </summary>
        /// <param name="settings"> The ColorManagementSettings that holds the information </param>
        /// <param name="model"> The machine model </param>
        /// <param name="options"> The autowriter options you want to modify </param>
        public static void FillAutoWriterOptions(this ColorManagementSettings settings, ScannerModel model, ref AutoWriterOptions options)
        {
            if (settings == null)
            {
                Log.WriteLine(Log.Level.Error, "settings == null", nameof(FillAutoWriterOptions));
                return;
            }

            // Disabled management leaves the writer's ICC path unchanged.
            if (settings.Enabled)
            {
                switch (settings.ColorSpace)
                {
                    case ColorSpace.sRGB:
                        options.baseOptions.iccPath = IcmHelper.sRGB;
                        break;
                    case ColorSpace.Adobe:
                        options.baseOptions.iccPath = IcmHelper.Adobe;
                        break;
                    case ColorSpace.Device:
                        // Device embeds the scanner profile itself, since the saved data stays in
                        // device colours.
                        options.baseOptions.iccPath = settings.GetScannerProfile(model);
                        break;
                    default:
                        Log.WriteLine(Log.Level.Error, $"Unknown color space: {settings.ColorSpace}", nameof(FillAutoWriterOptions));
                        // An unknown colour space falls back to embedding sRGB after logging.
                        goto case ColorSpace.sRGB;
                }
            }
        }

        /// <summary>
        ///     Determines the ICC profile of the scanner according to the supplied ColorManagementSettings
        /// </summary>
        /// <returns>The configured scanner profile</returns>
        public static string GetScannerProfile(this ColorManagementSettings settings, ScannerModel model)
        {
            // Null settings give an empty path rather than an exception.
            if (settings == null)
            {
                Log.WriteLine(Log.Level.Error, "settings == null", nameof(GetScannerProfile));
                return "";
            }

            // The automatic choice ignores the stored ScannerProfile and derives the profile from
            // the model.
            if (settings.AutoScannerProfile)
            {
                return IcmHelper.AutoScanner(model);
            }

            return settings.ScannerProfile;
        }

        #endregion
    }
}
