// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper.Property): not the real one.
// What the property calls of ManagedTask hand back.
using System.Collections.Generic;
using Ctx.Errors;

namespace GS.Logic.TaskWrapper.Property
{
  public struct PropertyValueResult<T>
  {
    public PropertyValueResult(CtxResult result, T value)
    {
      Result = result;
      Value = value;
    }

    public CtxResult Result { get; }

    public T Value { get; }
  }

  /// <summary>
  /// The allowed values (Hardcoded) and their display texts (Localized), index by index.
  /// </summary>
  public struct PropertyEnumerationResult<T>
  {
    public PropertyEnumerationResult(CtxResult result, List<T> hardcoded, List<string> localized)
    {
      Result = result;
      Hardcoded = hardcoded;
      Localized = localized;
    }

    public CtxResult Result { get; }

    public List<T> Hardcoded { get; }

    public List<string> Localized { get; }
  }

  public struct PropertyInfo
  {
    public bool writable;
  }

  public struct PropertyInfoResult
  {
    public PropertyInfoResult(CtxResult result, PropertyInfo info)
    {
      Result = result;
      Info = info;
    }

    public CtxResult Result { get; }

    public PropertyInfo Info { get; }
  }
}
