using System.IO;

namespace JalvaRex.ExtensionMethods
{
    /// <summary>
    /// File size helpers.
    /// </summary>
    public static class FileInfoExtensions
    {
        #region Methods

        /// <summary>
        ///     Get the filesize in MB
        /// </summary>
        public static float SizeMb(this FileInfo info)
        {
            // A null info gives 0; for example, 3145728 bytes gives 3.0.
            return info?.Length / 1024f / 1024f ?? 0;
        }

        #endregion
    }
}
