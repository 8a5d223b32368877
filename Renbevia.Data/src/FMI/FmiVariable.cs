namespace Renbevia.Data.FMI;

/// <summary>One variable of an FMI model description, with its attributes as written into the XML.</summary>
public class FmiVariable
{
    public string Name { get; set; }
    public string Index { get; set; }
    public string Causality { get; set; }
    public string Variability { get; set; }
    public string Initial { get; set; }
    public string Start { get; set; }
    public string Type { get; set; }
}
