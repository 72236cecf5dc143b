using JalvaRex.Helpers;
using System;
using System.Collections.Generic;

namespace JalvaRex.DataTypes
{
    /// <summary>
    /// A series of paper sizes kept in one XML file.
    /// </summary>
    [Serializable]
    public class PaperSeries
    {
        public List<PaperSize> Sizes { get; set; } = new List<PaperSize>();

        public void Serialize(string path)
        {
            SerializationHelper.Serialize(this, path);
        }

        /// <summary>
        /// A missing or unreadable file gives an empty series, so its sizes can always be listed.
        /// </summary>
        public static PaperSeries Deserialize(string path)
        {
            return SerializationHelper.DeserializeClass<PaperSeries>(path) ?? new PaperSeries();
        }
    }
}
