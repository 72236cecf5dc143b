using System;
using System.IO;

namespace JalvaRex.Interface.DataTypes
{
  /// <summary>
  /// Public fields, since System.Text.Json skips fields by default, so these are not serialized.
  /// </summary>
  public struct ThumbnailInfo
  {
    public string FilePath;
    public string Filename;
    public string Url;
    public DateTime Timestamp;

    public bool IsAvailable;

    /// <summary>
    /// Derived from Filename, not FilePath.
    /// </summary>
    public string GetFilenameWithoutExtension() => Path.GetFileNameWithoutExtension(Filename);
  }
}
