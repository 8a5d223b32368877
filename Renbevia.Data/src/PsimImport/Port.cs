/*
 * Maps a port: index and name attributes, Coord and Area child elements named after their
 * properties, and connection nodes.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class Port
{
    [XmlAttribute] public string Index;
    [XmlAttribute] public string Name;
    public Coord Coord { get; set; }
    public Area Area { get; set; }
    [XmlElement(ElementName = "CNode")] public List<CNode> CNodes { get; set; }
}
