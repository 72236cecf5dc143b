/*
 * Loads every file in the printer folder as a printer profile on first use, keeping those whose
 * Load succeeds, and picks the profile whose file name best matches a printer name.
 */
using GS.Logic.IO.XML;
using JalvaRex.Helpers;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JalvaRex.State
{
    public class PrinterPresets
    {
        private readonly string path;
        private readonly System.Lazy<List<XmlProfilePrinter>> Presets;

        public PrinterPresets()
        {
            path = PathHelper.GetPrinterXmlPath();
            Presets = new System.Lazy<List<XmlProfilePrinter>>(InitPresets);
        }

        public XmlProfilePrinter GetBestMatch(string printer)
        {
            // A profile matches when its file name, without extension, occurs anywhere in the
            // printer name, ignoring case. The longest match wins: for "Model X200 Pro", profile
            // "X200 Pro" beats "X200". On equal lengths the later file wins, and null is returned
            // when nothing matches.
            var match = Presets.Value.Select(x => new { Name = Path.GetFileNameWithoutExtension(x.FileName), Value = x }).Where(x => printer.IndexOf(x.Name, System.StringComparison.OrdinalIgnoreCase) >= 0).OrderBy(x => x.Name.Length).LastOrDefault();
            return match?.Value;
        }

        private List<XmlProfilePrinter> InitPresets()
        {
            var collection = new List<XmlProfilePrinter>();

            foreach (var file in Directory.GetFiles(path))
            {
                var xmlProfilePrinter = new XmlProfilePrinter();
                if (xmlProfilePrinter.Load(file))
                {
                    collection.Add(xmlProfilePrinter);
                }
            }

            return collection;
        }
    }
}
