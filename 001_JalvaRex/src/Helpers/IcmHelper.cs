using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GS.Logic.TaskWrapper;
using JalvaRex.DataTypes;

namespace JalvaRex.Helpers
{
    /// <summary>
    /// Paths of the ICC profiles: the colour spaces come from the Windows colour folder and the
    /// program's ICM folder, the scanner profiles from the program's ICM folder, named after the
    /// scanner model ("XL.icm", "XL_FADGI.icm").
    /// </summary>
    public static class IcmHelper
    {
        private static readonly string[] ProfileExtensions = { ".icm", ".icc" };

        public static string sRGB => Path.Combine(PathHelper.IcmWindowsPath(), "sRGB Color Space Profile.icm");

        public static string Adobe => Path.Combine(PathHelper.GetPredefinedIcmPath(), "AdobeRGB1998.icc");

        /// <summary>
        /// The profile used when the scanner profile is automatic (the "&lt;AUTO&gt;" tag).
        /// </summary>
        public static string AutoScanner(ScannerModel model)
        {
            return Path.Combine(PathHelper.GetPredefinedIcmPath(), $"{model}.icm");
        }

        /// <summary>
        /// The profile the FADGI presets name (the "&lt;FADGI&gt;" tag).
        /// </summary>
        public static string FadgiScanner(ScannerModel model)
        {
            return Path.Combine(PathHelper.GetPredefinedIcmPath(), $"{model}_FADGI.icm");
        }

        /// <summary>
        /// The profiles offered for the model: every profile file whose name starts with the model
        /// name, in the program's ICM folder and the Windows colour folder, sorted by name. Value
        /// is the full path, Text the file name without extension. The task is not asked: the
        /// profiles are files.
        /// </summary>
        public static async Task<List<ValueTextEntry<string>>> GetScannerEntries(ManagedTask task, ScannerModel model)
        {
            return await Task.Run(() =>
            {
                var prefix = model.ToString();
                return new[] { PathHelper.GetPredefinedIcmPath(), PathHelper.IcmWindowsPath() }
                    .Where(x => Directory.Exists(x))
                    .SelectMany(x => Directory.EnumerateFiles(x))
                    .Where(x => ProfileExtensions.Contains(Path.GetExtension(x), StringComparer.OrdinalIgnoreCase))
                    .Where(x => Path.GetFileName(x).StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    .Select(x => new ValueTextEntry<string> { Value = x, Text = Path.GetFileNameWithoutExtension(x) })
                    .OrderBy(x => x.Text, StringComparer.CurrentCultureIgnoreCase)
                    .ToList();
            }).ConfigureAwait(true);
        }
    }
}
