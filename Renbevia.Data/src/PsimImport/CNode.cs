/*
 * Maps a connection node whose attributes stay strings, but whose element text is parsed as an
 * integer, so non-numeric text fails deserialization.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class CNode
{
    [XmlAttribute] public string Index;
    [XmlAttribute] public string NodeId;
    [XmlAttribute] public string NodeName;
    [XmlAttribute] public string CircuitType;
    [XmlAttribute] public string Page;
    [XmlAttribute] public string Type;
    [XmlAttribute] public string X;
    [XmlAttribute] public string Y;
    [XmlText] public int Value;
}
