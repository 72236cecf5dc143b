using System;
using System.IO;

namespace JalvaRex.Interface.DataTypes
{
  /// <summary>
  /// Public properties, since System.Text.Json skips fields by default.
  /// </summary>
  public struct ThumbnailInfo
  {
    public string FilePath { get; set; }
    public string Filename { get; set; }
    public string Url { get; set; }
    public DateTime Timestamp { get; set; }

    public bool IsAvailable { get; set; }

    /// <summary>
    /// Derived from Filename, not FilePath.
    /// </summary>
    public string GetFilenameWithoutExtension() => Path.GetFileNameWithoutExtension(Filename);
  }
}
