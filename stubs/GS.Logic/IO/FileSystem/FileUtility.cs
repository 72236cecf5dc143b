// Stand-in for the maker's IO helpers (GS.Logic.IO.FileSystem): not the real one. File and folder
// calls that take a null or missing path as nothing to do, and log a failure instead of throwing.
using System;
using System.IO;
using CtxLog;

namespace GS.Logic.IO.FileSystem
{
  public static class FileUtility
  {
    /// <summary>
    /// Creates the folder (and its parents) when it is missing; logging false keeps the log out of
    /// it, for the log's own folder.
    /// </summary>
    public static void CreateFolder(string path, bool logging = true)
    {
      if (string.IsNullOrEmpty(path) || Directory.Exists(path))
      {
        return;
      }

      try
      {
        Directory.CreateDirectory(path);
        if (logging)
        {
          Log.WriteLine(Log.Level.Trace, $"Folder created: {path}");
        }
      }
      catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException || exception is NotSupportedException)
      {
        if (logging)
        {
          Log.WriteLine(Log.Level.Error, $"Folder not created: {path}: {exception.Message}");
        }
      }
    }

    public static void RemoveFolder(string path, bool recursive)
    {
      if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
      {
        return;
      }

      try
      {
        Directory.Delete(path, recursive);
      }
      catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
      {
        Log.WriteLine(Log.Level.Warning, $"Folder not removed: {path}: {exception.Message}");
      }
    }

    public static void DeleteFile(string path)
    {
      if (string.IsNullOrEmpty(path) || !File.Exists(path))
      {
        return;
      }

      try
      {
        File.Delete(path);
      }
      catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
      {
        Log.WriteLine(Log.Level.Warning, $"File not deleted: {path}: {exception.Message}");
      }
    }

    public static void MoveFile(string source, string destination, bool overwrite)
    {
      try
      {
        File.Move(source, destination, overwrite);
      }
      catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException)
      {
        Log.WriteLine(Log.Level.Error, $"File not moved: {source} -> {destination}: {exception.Message}");
      }
    }
  }
}
