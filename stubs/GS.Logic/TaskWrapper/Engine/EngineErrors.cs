// Stand-in for the maker's scanning engine: not the real one. The results the stand-in gives and
// their texts (English only: the stand-in has no translations, so Localized is the English text).
using System.Collections.Generic;
using Ctx.Errors;

namespace GS.Logic.TaskWrapper.Engine
{
  internal static class EngineErrors
  {
    public const int Module = 71;

    public const int NotInitialized = 1;
    public const int PropertyNotSupported = 2;
    public const int PropertyReadOnly = 3;
    public const int PropertyWrongType = 4;
    public const int PropertyValueNotAllowed = 5;
    public const int PropertyNotEnumerated = 6;
    public const int NoScanner = 7;
    public const int NoPrinter = 8;
    public const int MemoryEmpty = 9;
    public const int FileNotFound = 10;
    public const int FileFormatNotSupported = 11;
    public const int FileReadFailed = 12;
    public const int FileWriteFailed = 13;
    public const int ImageTooLarge = 14;
    public const int InvalidOptions = 15;
    public const int Cancelled = 16;
    public const int Failed = 17;

    private static readonly Dictionary<int, string> Texts = new Dictionary<int, string>
    {
      { NotInitialized, "The engine is not initialized." },
      { PropertyNotSupported, "The property is not supported by the selected device." },
      { PropertyReadOnly, "The property cannot be changed." },
      { PropertyWrongType, "The value does not have the type of the property." },
      { PropertyValueNotAllowed, "The value is not one of the values the property allows." },
      { PropertyNotEnumerated, "The property has no list of values." },
      { NoScanner, "No scanner is selected." },
      { NoPrinter, "No printer is selected." },
      { MemoryEmpty, "There is no image in memory." },
      { FileNotFound, "The file was not found." },
      { FileFormatNotSupported, "The file format is not supported." },
      { FileReadFailed, "The file could not be read." },
      { FileWriteFailed, "The file could not be written." },
      { ImageTooLarge, "The image is too large." },
      { InvalidOptions, "The transfer options are not valid." },
      { Cancelled, "The transfer was cancelled." },
      { Failed, "The operation failed." },
    };

    public static CtxResult Make(int value)
    {
      return new CtxResult(Module, value);
    }

    /// <summary>
    /// The text for a CtxResult.Code; a code of another module or an unknown value gets a generic
    /// text naming it.
    /// </summary>
    public static string Text(int code)
    {
      int module = code >> 16;
      int value = code & 0xFFFF;
      if (module == Module && Texts.TryGetValue(value, out string text))
      {
        return text;
      }

      return value == 0 ? "No error." : $"Unknown error {module}-{value}.";
    }
  }
}
