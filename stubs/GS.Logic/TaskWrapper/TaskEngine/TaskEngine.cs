// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper.TaskEngine): not the real one.
// The source and target parts of TransferOptions. Callers name the source type both as
// TaskEngine.TransferSourceType and as TransferSourceType; the nested class gives the values of the
// one enum under the first name.
using GS.Logic.TaskWrapper.File;
using GS.Logic.TaskWrapper.Memory;
using GS.Logic.TaskWrapper.Scanner;

namespace GS.Logic.TaskWrapper.TaskEngine
{
  public static class TaskEngine
  {
    public static class TransferSourceType
    {
      public const global::GS.Logic.TaskWrapper.TaskEngine.TransferSourceType Scanner = global::GS.Logic.TaskWrapper.TaskEngine.TransferSourceType.Scanner;
      public const global::GS.Logic.TaskWrapper.TaskEngine.TransferSourceType File = global::GS.Logic.TaskWrapper.TaskEngine.TransferSourceType.File;
      public const global::GS.Logic.TaskWrapper.TaskEngine.TransferSourceType Memory = global::GS.Logic.TaskWrapper.TaskEngine.TransferSourceType.Memory;
    }

    public struct SourceOptions
    {
      public global::GS.Logic.TaskWrapper.TaskEngine.TransferSourceType source;
      public ScannerOptions scannerOptions;
      public FileReaderOptions fileOptions;
      public MemoryReaderOptions memoryOptions;
    }

    /// <summary>
    /// file1 is written for a File target; thumbnail is written for any target when enabled.
    /// </summary>
    public struct TargetOptions
    {
      public TransferTargetType target;
      public AutoWriterOptions file1;
      public ThumbnailWriterOptions thumbnail;
    }
  }
}
