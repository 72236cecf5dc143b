namespace JalvaRex.DataTypes
{
    /// <summary>
    /// Off: no document, no working folder. Track and TrackLatest keep the recent single scans for
    /// the remote; Multipage collects the pages of a multipage document or a collated print set.
    /// </summary>
    public enum DocumentMode
    {
        Off,
        Track,
        TrackLatest,
        Multipage
    }
}
