/*
 * Builds the folder paths the application reads from and writes to, under two roots. One is a
 * per-user tree in local application data, named by Brand and Product; the other is the folder of
 * the running executable. The user-side getters call FileUtility.CreateFolder on every call, so
 * their folder exists when they return. The program-side getters only combine paths and create
 * nothing. Nested getters build on their parents, so GetCustomPaperSeriesXmlPath calls
 * GetCustomXmlPath, which calls GetUserPath, creating each level in turn.
 */
using System;
using System.IO;
using CtxRegistryInfo;
using GS.Logic.IO.FileSystem;

namespace JalvaRex.Helpers
{
    public static class PathHelper
    {
        /// <summary>
        /// Read once, when the type is initialised, and used as the first two levels of every
        /// user-side path.
        /// </summary>
        public static readonly string Brand = CtxRegistryInfoModule.JalvaRex.Brand;
        public static readonly string Product = CtxRegistryInfoModule.JalvaRex.Product;

        /// <summary>
        /// Evaluated on first access and then cached by Lazy, so an ini file created or removed
        /// later in the process does not change the result.
        /// </summary>
        public readonly static Lazy<bool> HasFactoryAddon = new Lazy<bool>(() =>
            File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Belmetor", "FactoryAddOn", "FactoryAddOn.ini")));

        public static string IcmWindowsPath()
        {
            // spool\drivers\color under the Windows system folder is where installed color
            // profiles live.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "spool", "drivers", "color");
        }

        public static string GetProgramPath()
        {
            // Folder holding the current process's main module; it is the root for the predefined
            // XML, ICM and RemoteServer paths.
            return Directory.GetParent(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName).FullName;
        }

        /// <summary>
        /// The logging flag is only forwarded to FileUtility.CreateFolder; every other caller takes
        /// the default of true.
        /// </summary>
        public static string GetUserPath(bool logging = true)
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Brand, Product);
            FileUtility.CreateFolder(path, logging);
            return path;
        }

        /// <summary>
        /// With create false only the Temp level is left uncreated; the user folder above it is
        /// still created by GetUserPath.
        /// </summary>
        public static string GetTempPath(bool create = true)
        {
            var path = GetUserPath();
            path = Path.Combine(path, "Temp");
            if (create)
                FileUtility.CreateFolder(path);
            return path;
        }

        /// <summary>
        /// Log files go in the user folder itself, and logging is passed as false to both
        /// folder-creation calls.
        /// </summary>
        public static string GetLogPath()
        {
            bool logging = false;
            var path = GetUserPath(logging);
            FileUtility.CreateFolder(path,logging);
            return path;
        }

        public static string GetCustomXmlPath()
        {
            // Root of the user's own XML tree; PaperSizes, Presets, System and E-mail are created
            // beneath it.
            var path = Path.Combine(GetUserPath(), "XML");
            FileUtility.CreateFolder(path);
            return path;
        }

        public static string GetPredefinedXmlPath()
        {
            // Predefined XML sits beside the executable and is never created here, unlike its
            // user-side counterpart.
            return Path.Combine(GetProgramPath(), "XML");
        }

        public static string GetCustomPaperSeriesXmlPath()
        {
            var path = Path.Combine(GetCustomXmlPath(), "PaperSizes");
            FileUtility.CreateFolder(path);
            return path;
        }

        public static string GetPredefinedPaperSeriesXmlPath()
        {
            return Path.Combine(GetPredefinedXmlPath(), "PaperSizes");
        }

        public static string GetCustomPresetsXmlPath()
        {
            var path = Path.Combine(GetCustomXmlPath(), "Presets");
            FileUtility.CreateFolder(path);
            return path;
        }

        public static string GetPredefinedPresetsXmlPath()
        {
            return Path.Combine(GetPredefinedXmlPath(), "Presets");
        }

        public static string GetSystemSettingsXmlPath()
        {
            var path = Path.Combine(GetCustomXmlPath(), "System");
            FileUtility.CreateFolder(path);
            return path;
        }

        public static string GetPrinterXmlPath()
        {
            return Path.Combine(GetPredefinedXmlPath(), "Printers");
        }

        public static string GetEmailXmlPath()
        {
            var path = Path.Combine(GetCustomXmlPath(), "E-mail");
            FileUtility.CreateFolder(path);
            return path;
        }

        public static string GetPredefinedIcmPath()
        {
            return Path.Combine(GetProgramPath(), "ICM");
        }

        /// <summary>
        /// Per-user Remote folder, separate from the RemoteServer folder under the program path.
        /// </summary>
        public static string GetUserRemotePath()
        {
            var path = Path.Combine(GetUserPath(), "Remote");
            FileUtility.CreateFolder(path);
            return path;
        }

        public static string GetRemoteServerPath()
        {
            return Path.Combine(GetProgramPath(), "RemoteServer");
        }
    }
}
