namespace JalvaRex.DataTypes
{
    /// <summary>
    /// One entry of a bound list: XAML shows Text (DisplayMemberPath) and selects by Value
    /// (SelectedValuePath), so both must be properties.
    /// </summary>
    public class ValueTextEntry<T>
    {
        public T Value { get; set; }

        public string Text { get; set; }
    }
}
