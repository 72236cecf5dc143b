// Stand-in for the maker's scanning engine (GS.Logic.TaskWrapper.Printer): not the real one.
namespace GS.Logic.TaskWrapper.Printer
{
  public enum PrinterCommandType
  {
    RefreshPrinterList
  }
}
