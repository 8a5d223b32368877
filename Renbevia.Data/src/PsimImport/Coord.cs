/*
 * Maps a placement element: page, X and Y position, direction and flip, all as raw strings.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class Coord
{
    [XmlAttribute] public string Page;
    [XmlAttribute] public string X;
    [XmlAttribute] public string Y;
    [XmlAttribute] public string Direction;
    [XmlAttribute] public string Flip;
}
