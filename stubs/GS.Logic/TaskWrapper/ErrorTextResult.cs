// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper): not the real one.
namespace GS.Logic.TaskWrapper
{
  public struct ErrorTextResult
  {
    public ErrorTextResult(string english, string localized)
    {
      English = english;
      Localized = localized;
    }

    public string English { get; }

    public string Localized { get; }
  }
}
