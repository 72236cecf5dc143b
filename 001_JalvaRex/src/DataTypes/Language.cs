namespace JalvaRex.DataTypes
{
    /// <summary>
    /// None (0) means no choice was made; the language list leaves it out.
    /// </summary>
    public enum Language
    {
        None = 0,
        ChineseSimplified,
        English,
        French,
        German,
        Italian,
        Japenese,
        Korean,
        Polish,
        Portuguese,
        Russian,
        Spanish
    }
}
