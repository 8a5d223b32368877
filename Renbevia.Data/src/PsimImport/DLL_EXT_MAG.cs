/*
 * Maps a variant of the external-library component that has only input nodes, plus InputFile and
 * ExternalPath child elements; its counts stay strings.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class DLL_EXT_MAG : GenericComponent
{
    [XmlAttribute] public string NodeCount;
    [XmlAttribute] public string InNodeCount;
    [XmlAttribute] public string OutNodeCount;
    [XmlAttribute] public string ParamCount;

    [XmlElement(ElementName = "InNode")] public List<Node> InNodes { get; set; }
    [XmlElement] public string InputFile;
    [XmlElement] public string ExternalPath;
}
