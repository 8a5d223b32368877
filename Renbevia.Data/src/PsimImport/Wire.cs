/*
 * Maps a wire: integer node id and segment count attributes, and one Segment child.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class Wire
{
    [XmlAttribute] public int NodeId;
    [XmlAttribute] public int SegCount;
    public Segment Segment { get; set; }
}
