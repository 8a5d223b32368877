/*
 * Maps an indexed node element whose text is kept as a string.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class Node
{
    [XmlAttribute] public string Index;
    [XmlText] public string Value;
}
