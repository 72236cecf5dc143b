using System;
using System.IO;

namespace JalvaRex.WebServer.Utilities
{
    /// <summary>
    /// Builds URLs for icons and videos.
    /// </summary>
    public static class RemoteResources
    {
        public static string GetIcon(string filename)
        {
            return Path.Combine("/images/RemoteIcons", filename + UpdateString);
        }

        public static string GetVideo(string filename)
        {
            return Path.Combine("/videos/RemoteVideos", filename + UpdateString);
        }

        /// <summary> Used to force update images/videos when these were previously cached </summary>
        public static string UpdateString { get; } = "?" + DateTime.Now.Ticks.ToString();
    }
}
