/*
 * Maps a circuit element whose repeated child elements are gathered by tag into lists of
 * components, wires, ports, subcircuits and external modules. Each subcircuit holds its own
 * CCircuit, so circuits can nest.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml;
using System.Xml.Serialization;

public class CCircuit
{
    [XmlAttribute] public string FilePath;
    [XmlElement(ElementName = "Component")] public List<PsimComponent> Components { get; set; }

    [XmlElement(ElementName = "DLL_EXT")] public List<DLL_EXT> DLL_EXT { get; set; }

    [XmlElement(ElementName = "DLL_EXT_MAG")]
    public List<DLL_EXT> DLL_EXT_MAG { get; set; }

    [XmlElement(ElementName = "Wire")] public List<Wire> Wires { get; set; }
    [XmlElement(ElementName = "V_FEM")] public List<V_FEM> V_FEM { get; set; }
    [XmlElement(ElementName = "L_FEM")] public List<L_FEM> L_FEM { get; set; }
    [XmlElement(ElementName = "SubCircuit")] public List<PsimSubcircuit> SubCircuits { get; set; }
    [XmlElement(ElementName = "Port")] public List<Port> Ports { get; set; }
    /// <summary>
    /// Collects any child element not matched above instead of dropping it.
    /// </summary>
    [XmlAnyElement] public List<XmlNode> Ignored { get; set; }
}
