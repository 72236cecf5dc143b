using System;

namespace JalvaRex.DataTypes
{
    /// <summary>
    /// A named paper size; Width and Length are given in Units.
    /// </summary>
    [Serializable]
    public class PaperSize
    {
        public string Name { get; set; }

        public float Width { get; set; }

        public float Length { get; set; }

        public Units Units { get; set; }
    }
}
