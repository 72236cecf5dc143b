using JalvaRex.Settings;

namespace JalvaRex.DataTypes
{
    /// <summary>
    /// One undo step: the image settings after a change, the control (ID) that made it and the
    /// value it set.
    /// </summary>
    public class HistoryEntry
    {
        public ImageSettings Settings { get; set; }

        public string ID { get; set; }

        public string Value { get; set; }
    }
}
