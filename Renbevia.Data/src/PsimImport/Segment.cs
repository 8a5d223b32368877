/*
 * Maps a wire segment: a Page attribute, with every other attribute routed to X_Y_coordinates.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class Segment
{
    [XmlAttribute] public string Page;
    [XmlAnyAttribute] public int[] X_Y_coordinates { get; set; }
}
