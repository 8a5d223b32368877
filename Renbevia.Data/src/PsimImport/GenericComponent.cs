/*
 * Base for imported components: a Name attribute plus repeated CNode and Param child elements,
 * collected into lists.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class GenericComponent
{
    [XmlAttribute] public string Name;
    [XmlElement(ElementName = "CNode")] public List<CNode> CNodes { get; set; }
    [XmlElement(ElementName = "Param")] public List<Param> Params { get; set; }
}
