/*
 * Extends the generic component with type, node count and file attributes, plus Coord and Area
 * placement children.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class PsimComponent : GenericComponent
{
    [XmlAttribute] public string Type;
    [XmlAttribute] public string NodeCount;
    [XmlAttribute] public string File;
    public Coord Coord { get; set; }
    public Area Area { get; set; }
}
