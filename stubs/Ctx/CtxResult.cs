// Stand-in for the maker's error library (Ctx.Errors): not the real one. A result is a module
// number and a value; a value other than zero is an error.
namespace Ctx.Errors
{
  public enum CtxErrorCategory
  {
    None,
    Warning,
    Error
  }

  public struct CtxResult
  {
    public CtxResult(int module, int value, CtxErrorCategory category = CtxErrorCategory.Error)
    {
      Module = module;
      Value = value;
      Category = category;
    }

    public static CtxResult OK => new CtxResult(0, 0, CtxErrorCategory.None);

    public int Module { get; }

    public int Value { get; }

    public CtxErrorCategory Category { get; }

    public bool IsError => Value != 0 && Category == CtxErrorCategory.Error;

    /// <summary>
    /// Module and value in one number, the key for the error texts.
    /// </summary>
    public int Code => (Module << 16) | (Value & 0xFFFF);
  }
}
