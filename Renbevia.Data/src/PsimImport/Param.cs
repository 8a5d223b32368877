/*
 * Maps one named, indexed parameter whose value is the element text.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class Param
{
    [XmlAttribute] public string Name;
    [XmlAttribute] public string Index;
    [XmlText] public string Value;
}
