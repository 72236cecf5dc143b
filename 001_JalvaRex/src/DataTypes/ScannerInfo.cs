namespace JalvaRex.DataTypes
{
    /// <summary>
    /// Scanner values taken before a scan. Widths and offsets are in 1/1200 inch.
    /// </summary>
    public class ScannerInfo
    {
        public bool DemoScanner { get; set; }

        public int MaxWidth { get; set; }

        public int DetectedXOffset { get; set; }

        public int DetectedWidth { get; set; }
    }
}
