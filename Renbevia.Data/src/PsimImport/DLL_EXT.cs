/*
 * Maps an external-library component: the generic name, nodes and parameters, plus input and
 * output node lists and an ExternalPath child element. The count attributes are plain strings,
 * kept separate from the lists.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class DLL_EXT : GenericComponent
{
    [XmlAttribute] public string NodeCount;
    [XmlAttribute] public string InNodeCount;
    [XmlAttribute] public string OutNodeCount;
    [XmlAttribute] public string ParamCount;
    [XmlElement(ElementName = "InNode")] public List<Node> InNodes { get; set; }
    [XmlElement(ElementName = "OutNode")] public List<Node> OutNodes { get; set; }
    [XmlElement(ElementName = "ExternalPath")] public string ExternalPath { get; set; }
}
