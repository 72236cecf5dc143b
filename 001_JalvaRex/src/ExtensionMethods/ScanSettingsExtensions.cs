/*
 * Copies ScanSettings into a ScannerOptions struct before a scan, using ScannerInfo for the
 * detected or maximum width and the scanner interface for the demo check. Sizes come from the
 * settings unless auto width or auto length is on. With auto width, a demo scanner uses its full
 * width from offset 0, and other scanners use the detected offset and width. Auto length writes a
 * length of 0. Batch scans leave the original on; otherwise the configured position after scan is
 * used.
 */
using CtxLog;
using GS.Logic.TaskWrapper.Scanner;
using JalvaRex.DataTypes;
using JalvaRex.PropertyInterface;
using JalvaRex.Settings;

namespace JalvaRex.ExtensionMethods
{
    public static class ScanSettingsExtensions
    {
        public static void FillSourceOptions(this ScanSettings settings,
            ref ScannerOptions options,
            ScannerInfo info,
            ScannerInterface scanner)
        {
	        if (settings == null)
	        {
				Log.WriteLine(Log.Level.Error, $"{nameof(settings)} == null");
		        return;
	        }

			if (info == null)
	        {
				Log.WriteLine(Log.Level.Error, $"{nameof(info)} == null");
		        return;
	        }

			if (scanner == null)
	        {
				Log.WriteLine(Log.Level.Error, $"{nameof(scanner)} == null");
		        return;
	        }

			options.Dpi = settings.Resolution;

            // Interpolated resolution is requested only with anti-aliasing on and a real scanner.
            if (settings.AntiAliasing && !scanner.IsDemoScanner)
            {
                options.resolutionMethod = ResolutionMethodType.Interpolated;
            }

            /* Only the TWAIN interface supports scanning with an unknown width right away.
             * WIA and the Channel driver zero out the x offset and use the full scan area width.
             */
            if (!settings.AutoWidth)
            {
	            options.xOffset = 0;
                options.width = System.Convert.ToInt32(settings.Width);
            }
            else if (info.DemoScanner)
            {
                options.xOffset = 0;
                options.width = info.MaxWidth;
            }
            else
            {
                options.xOffset = info.DetectedXOffset;
                options.width = info.DetectedWidth;
            }

            options.yOffset = System.Convert.ToInt32(settings.YOffset);
            options.length = settings.AutoLength ? 0 : System.Convert.ToInt32(settings.Length);
            options.originalPosition = settings.Batch ? 
                OriginalPositionType.LeaveOn : 
                settings.PositionAfterScan.TaskValue();

            // Higher quality means lower speed, e.g. Quality 2 gives speed 50.
            options.speed = 100 / settings.Quality;
            options.manualScanPosition = settings.Justification.TaskValue();
        }
    }
}
