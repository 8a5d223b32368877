/*
 * Extends the generic component with count attributes, output nodes, and DLLPath and ExternalPath
 * child elements, all read as strings.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class V_FEM : GenericComponent
{
    [XmlAttribute] public string InNodeCount;
    [XmlAttribute] public string OutNodeCount;
    [XmlAttribute] public string ParamCount;

    [XmlElement] public string DLLPath;
    [XmlElement(ElementName = "OutNode")] public List<Node> OutNodes { get; set; }
    [XmlElement] public string ExternalPath;
}
