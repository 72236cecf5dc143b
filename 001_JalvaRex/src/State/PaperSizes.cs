/*
 * Supplies the paper sizes offered to the user from four XML series. Three predefined series (ISO
 * A, ANSI, Arch) are only read; the fourth, a custom series, can be added to and removed from.
 * Each series loads lazily on first use, so a series that settings never show is never read from
 * disk. Add and Remove change the in-memory custom series and rewrite Custom.xml each time.
 */
using CtxLog;
using JalvaRex.DataTypes;
using JalvaRex.Helpers;
using JalvaRex.Settings;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JalvaRex.State
{
    public class PaperSizes
    {
        private readonly string predefined;
        private readonly string custom;

        /// <summary>
        /// With the default Lazy mode each Init method runs at most once. An exception it throws is
        /// cached and rethrown on every later read of Value.
        /// </summary>
        private readonly System.Lazy<PaperSeries> Iso;
        private readonly System.Lazy<PaperSeries> Ansi;
        private readonly System.Lazy<PaperSeries> Arch;
        private readonly System.Lazy<PaperSeries> Custom;

        public PaperSizes()
        {
            predefined = PathHelper.GetPredefinedPaperSeriesXmlPath();
            custom = PathHelper.GetCustomPaperSeriesXmlPath();

            Iso = new System.Lazy<PaperSeries>(InitIso);
            Ansi = new System.Lazy<PaperSeries>(InitAnsi);
            Arch = new System.Lazy<PaperSeries>(InitArch);
            Custom = new System.Lazy<PaperSeries>(InitCustom);
        }

        public List<PaperSize> Get(SystemSettings settings)
        {
            var list = new List<PaperSize>();
            // Missing settings yield an empty list and a logged warning instead of an exception.
            if (settings == null)
            {
                Log.WriteLine(Log.Level.Warning, "settings == null");
                return list;
            }

            if (settings.ShowIso) list.AddRange(Iso.Value.Sizes);
            if (settings.ShowAnsi) list.AddRange(Ansi.Value.Sizes);
            if (settings.ShowArch) list.AddRange(Arch.Value.Sizes);
            if (settings.ShowCustom) list.AddRange(Custom.Value.Sizes);

            // Sizes are merged without removing duplicates, so equal names from different series
            // all appear, sorted by name.
            return list.OrderBy(x => x.Name).ToList();
        }

        public List<PaperSize> GetCustom()
        {
            return Custom.Value.Sizes.OrderBy(x => x.Name).ToList();
        }

        public void Add(PaperSize size)
        {
            // No name check is made, so adding an existing name keeps both entries, and Remove by
            // that name drops both.
            Custom.Value.Sizes.Add(size);

            Custom.Value.Serialize(Path.Combine(custom, "Custom.xml"));
        }

        public void Remove(List<string> names)
        {
            if (names == null) return;

            foreach (var name in names)
            {
                Custom.Value.Sizes.RemoveAll(x => x.Name == name);
            }

            Custom.Value.Serialize(Path.Combine(custom, "Custom.xml"));
        }

        private PaperSeries InitIso()
        {
            return PaperSeries.Deserialize(Path.Combine(predefined, "ISO A.xml"));
        }

        private PaperSeries InitAnsi()
        {
            return PaperSeries.Deserialize(Path.Combine(predefined, "ANSI.xml"));
        }

        private PaperSeries InitArch()
        {
            return PaperSeries.Deserialize(Path.Combine(predefined, "Arch.xml"));
        }

        private PaperSeries InitCustom()
        {
            var file = Path.Combine(custom, "Custom.xml");
            if (File.Exists(file))
            {
                return PaperSeries.Deserialize(file);
            }

            // A missing custom file is replaced by an empty series written to disk, so the next
            // start finds it.
            var paperSeries = new PaperSeries();
            paperSeries.Sizes = new List<PaperSize>();
            paperSeries.Serialize(Path.Combine(custom, "Custom.xml"));
            return paperSeries;
        }
    }
}
