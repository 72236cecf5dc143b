namespace JalvaRex.DataTypes
{
    /// <summary>
    /// The values are clockwise degrees: Text() shows them and the memory reader adds them to the
    /// alignment angle. Right is a quarter turn clockwise, Left a quarter turn counter-clockwise.
    /// </summary>
    public enum Rotation
    {
        None = 0,
        Right = 90,
        Half = 180,
        Left = 270
    }
}
