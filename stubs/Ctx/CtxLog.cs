// Stand-in for the maker's log library (CtxLog): not the real one. Writes one line an entry to
// JalvaRex.log in the folder the program hands to the engine (see ManagedTask.Initialize).
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace CtxLog
{
  public static class Log
  {
    public enum Level
    {
      Trace,
      Normal,
      Info,
      Informational,
      Warning,
      Error,
      Exception
    }

    private static readonly object sync = new object();

    /// <summary>
    /// The folder the log file goes to; nothing is written to disk before it is set.
    /// </summary>
    public static string LogPath { get; set; }

    public static void WriteLine(Level level, string text, [CallerMemberName] string caller = "")
    {
      AlwaysWriteLine(level, $"{caller}: {text}");
    }

    public static void AlwaysWriteLine(Level level, string text)
    {
      var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {text}";
      System.Diagnostics.Debug.WriteLine(line);
      if (LogPath == null)
      {
        return;
      }

      lock (sync)
      {
        try
        {
          File.AppendAllText(Path.Combine(LogPath, "JalvaRex.log"), line + Environment.NewLine);
        }
        catch (IOException)
        {
        }
      }
    }

    public static void LogException(Exception exception)
    {
      AlwaysWriteLine(Level.Exception, exception.ToString());
    }

    public static string FormatCallerInfo(string memberName, string sourceFilePath, int sourceLineNumber)
    {
      return $"{memberName} ({Path.GetFileName(sourceFilePath)}:{sourceLineNumber})";
    }
  }
}
