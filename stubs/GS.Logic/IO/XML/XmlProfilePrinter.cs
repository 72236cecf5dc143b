// Stand-in for the maker's IO helpers (GS.Logic.IO.XML): not the real one. A printer profile: an
// XML file in the printer XML folder whose root element holds one element a printer property, named
// by the property's tag, with the value as its text, e.g.
//   <PrinterProfile>
//     <IMG_IO_P_DriverType>Windows Printer Driver</IMG_IO_P_DriverType>
//     <IMG_IO_P_QUALITY>Best</IMG_IO_P_QUALITY>
//   </PrinterProfile>
// The file name (without extension) is matched against the printer driver name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CtxLog;

namespace GS.Logic.IO.XML
{
  public class XmlProfilePrinter
  {
    public string FileName { get; private set; }

    /// <summary>
    /// The tags in the order of the file.
    /// </summary>
    public List<string> PropertyKeys { get; } = new List<string>();

    public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

    /// <summary>
    /// False (and nothing kept) when the file cannot be read as XML.
    /// </summary>
    public bool Load(string file)
    {
      XDocument document;
      try
      {
        document = XDocument.Load(file);
      }
      catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is XmlException || exception is ArgumentException)
      {
        Log.WriteLine(Log.Level.Warning, $"Printer profile not loaded: {file}: {exception.Message}");
        return false;
      }

      FileName = file;
      PropertyKeys.Clear();
      Properties.Clear();
      foreach (XElement element in document.Root.Elements().Where(x => !x.HasElements))
      {
        string key = element.Name.LocalName;
        if (!Properties.ContainsKey(key))
        {
          PropertyKeys.Add(key);
        }

        Properties[key] = element.Value.Trim();
      }

      return true;
    }
  }
}
