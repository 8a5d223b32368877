/*
 * Maps an element with exactly the same shape as V_FEM.
 */
namespace Renbevia.Data.PsimImport;

using System.Xml.Serialization;

public class L_FEM : V_FEM;
