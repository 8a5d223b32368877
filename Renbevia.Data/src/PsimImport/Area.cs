/*
 * Maps a page and its left, right, top and bottom bounds, all kept as unparsed strings.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class Area
{
    [XmlAttribute] public string Page;
    [XmlAttribute] public string Left;
    [XmlAttribute] public string Right;
    [XmlAttribute] public string Top;
    [XmlAttribute] public string Bottom;
}
