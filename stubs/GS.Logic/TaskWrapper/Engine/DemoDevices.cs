// Stand-in for the maker's scanning engine: not the real one. The properties of the demo scanner
// and the demo printer, under the tags the program reads and writes. The demo printer is a plain
// driver printer: no bidirectional link (so no roll lists) and no driver-side margin.
using System.Collections.Generic;
using System.Linq;

namespace GS.Logic.TaskWrapper.Engine
{
  internal static class DemoDevices
  {
    public const string ScannerTag = "ctxScannerProp_propScanner";
    public const string PrinterTag = "IMG_IO_P_PrinterName";
    public const string DriverNamesTag = "IMG_IO_P_DriverNames";

    public const string PrinterName = "Demo Printer";
    public const string PrinterDriver = "Demo Printer Driver";

    /// <summary>
    /// The properties of the demo scanner, other than the scanner list.
    /// </summary>
    public static Dictionary<string, DeviceProperty> ScannerProperties(string firmware)
    {
      return new Dictionary<string, DeviceProperty>
      {
        // 0: not a real scanner.
        { "ctxScannerProp_naIsRealScanner", new DeviceProperty(0, false) },
        { "ctxScannerProp_naRGBSupport", new DeviceProperty(1, false) },
        { "ctxScannerProp_saFirmwareRevision", new DeviceProperty(firmware, false) },
        { "ctxScannerProp_naMaxScanWidth", new DeviceProperty(DemoScanner.MaxWidth, false) },
        // One load position.
        { "ctxScannerProp_naLoadPosition", new DeviceProperty(1, false) },
        // The demo original is always in place.
        { "ctxScannerProp_propOriginalStatus", new DeviceProperty(true, false) },
        { "ctxScannerProp_propScannerMode", new DeviceProperty(0, false) },
        { "CTScanner_StartButtonPressed", new DeviceProperty(false, false) },
        // The demo original fills the whole width; these two are at 600 dpi.
        { "CTScanner_AutoWidthOffset", new DeviceProperty(0, false) },
        { "CTScanner_AutoWidth", new DeviceProperty(DemoScanner.MaxWidth / 2, false) },
      };
    }

    public static Dictionary<string, DeviceProperty> PrinterProperties(IList<string> printers, IList<string> drivers, string printer)
    {
      string[] qualities = { "Draft", "Normal", "Best" };
      string[] sources = { "Automatic", "Roll 1", "Roll 2", "Manual Feed" };
      string[] media = { "Plain Paper", "Coated Paper", "Photo Paper", "Film" };
      return new Dictionary<string, DeviceProperty>
      {
        { PrinterTag, List(printer, true, printers) },
        { DriverNamesTag, List(drivers[printers.IndexOf(printer)], false, drivers) },
        { "IMG_IO_P_DriverType", new DeviceProperty("Windows Printer Driver", true) },
        { "IMG_IO_P_QUALITY", List("Normal", true, qualities) },
        { "IMG_IO_P_PAPER_SOURCE", List("Automatic", true, sources) },
        { "IMG_IO_P_MEDIA_NAME", List("Plain Paper", true, media) },
        { "IMG_IO_P_ColorDevice", new DeviceProperty(true, false) },
        { "IMG_IO_P_COPIES", new DeviceProperty(1, true) },
        // Unprintable margins in inches.
        { "IMG_IO_P_MarginLeft", new DeviceProperty(0.2, false) },
        { "IMG_IO_P_MarginTop", new DeviceProperty(0.2, false) },
        { "IMG_IO_P_MarginRight", new DeviceProperty(0.2, false) },
        { "IMG_IO_P_MarginBottom", new DeviceProperty(0.2, false) },
        { "IMG_IO_P_JobName", new DeviceProperty("", true) },
      };
    }

    private static DeviceProperty List(string value, bool writable, IList<string> values)
    {
      return new DeviceProperty(value, writable, values.Cast<object>(), values);
    }
  }
}
