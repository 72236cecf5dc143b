namespace JalvaRex.DataTypes
{
    /// <summary>
    /// The colour mode list is sorted by value, so the declaration order is the order shown.
    /// </summary>
    public enum ColorMode
    {
        Color,
        ColorIndexed,
        Grayscale,
        BwAdaptive2006,
        BwAdaptive2012,
        BwErrorDiffused,
        BwThreshold
    }
}
