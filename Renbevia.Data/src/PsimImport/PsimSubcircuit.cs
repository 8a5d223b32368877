/*
 * A component that also carries its own nested CCircuit element.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class PsimSubcircuit : PsimComponent
{
    [XmlElement(ElementName = "CCircuit")] public CCircuit CCircuit { get; set; }
}
