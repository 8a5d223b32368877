namespace Renbevia.Data.Thermal
{
    /// <summary>
    /// A user variable of a thermal data set or of a thermal device (name, value expression, description).
    /// </summary>
    public class ThermalDataVariable : EntityBase
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// A named constant of a thermal data set.
    /// </summary>
    public class ThermalDataConstant : EntityBase
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Custom lookup tables of a thermal data set; axes and data are kept as bytes, as the schema stores them (no caller reads them).
    /// </summary>
    public class Custom1DTable : EntityBase
    {
        public string Name { get; set; }
        public byte[] Xaxis { get; set; }
        public byte[] Data { get; set; }
    }

    public class Custom2DTable : EntityBase
    {
        public string Name { get; set; }
        public byte[] Xaxis { get; set; }
        public byte[] Yaxis { get; set; }
        public byte[] Data { get; set; }
    }

    public class Custom3DTable : EntityBase
    {
        public string Name { get; set; }
        public byte[] Xaxis { get; set; }
        public byte[] Yaxis { get; set; }
        public byte[] Zaxis { get; set; }
        public byte[] Data { get; set; }
    }
}
