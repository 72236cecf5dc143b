/*
 * Builds the ThumbnailInfo for a thumbnail file on disk and decides whether it can be served yet:
 * a file counts as available only when it can be opened and is non-empty.
 */
using System.IO;
using JalvaRex.WebServer.Utilities;
using JalvaRex.Interface.DataTypes;

namespace JalvaRex.WebServer.ExtensionMethods
{
    public static class FileInfoExtensions
    {
        public static ThumbnailInfo GetThumbnailInfo(this FileInfo info)
        {
            // Filename is the part of the name before the marker. A name without the marker gives
            // -1 here, and Substring then throws.
            int index = info.Name.IndexOf(ThumbnailHelper.ThumbnailMarker);

            bool isAvailable = !IsLocked(info) && info.Length > 0;
            // Appending the last-write ticks makes the URL change each time the file is rewritten;
            // unavailable files get no query.
            string query = isAvailable ? $"?{info.LastWriteTimeUtc.Ticks}" : "";

            return new ThumbnailInfo
            {
                FilePath = info.FullName,
                Filename = info.Name.Substring(0, index),
                Url = ThumbnailHelper.File2RequestPath(info.FullName) + query,
                Timestamp = info.CreationTimeUtc,
                IsAvailable = isAvailable
            };
        }

        /// <summary>
        /// Any exception while opening, such as a sharing violation or a missing file, is reported
        /// as locked.
        /// </summary>
        public static bool IsLocked(this FileInfo info)
        {
            try
            {
                using (var stream = info.Open(FileMode.Open))
                {
                    return !stream.CanRead;
                }
            }
            catch
            {
                return true;
            }
        }
    }
}
