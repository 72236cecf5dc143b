/*
 * Finds scan thumbnails in the temporary folder and maps their disk paths to the URL path under
 * which Startup serves that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using JalvaRex.Interface.DataTypes;
using JalvaRex.WebServer.ExtensionMethods;

namespace JalvaRex.WebServer.Utilities
{
    public static class ThumbnailHelper
    {
        public static string FilePath = Defines.TempPath;
        public static string RequestPath = "/images/scans";

        public const string ThumbnailMarker = ".thumb.";

        public static string File2RequestPath(string path)
        {
            // Example: FilePath\a\1.thumb.png becomes /images/scans/a/1.thumb.png.
            return path.Replace(FilePath, RequestPath).Replace('\\', '/');
        }

        public static IEnumerable<ThumbnailInfo> EnumerateThumbnails(string path, SearchOption option = SearchOption.TopDirectoryOnly)
        {
            // A missing folder yields an empty list. Files are sorted by the integer before the
            // first dot, highest first, so 10.thumb.jpg precedes 9.thumb.jpg. A name whose first
            // part is not an integer makes Convert throw while the result is enumerated.
            return Directory.Exists(path)
                ? Directory.EnumerateFiles(path, "*" + ThumbnailMarker + "*", option)
                           .Select(x => new FileInfo(x))
                           .Select(x => x.GetThumbnailInfo())
                           .OrderByDescending(x => Convert.ToInt32(x.Filename.Split('.')[0]))
                : new List<ThumbnailInfo>();
        }
    }
}
