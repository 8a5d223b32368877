/*
 * Conductor cross-section shape: rectangular or circular.
 */
namespace Renbevia.Data
{
    public enum JMAG_RT_ConductorSectionType
    {
        Rectangular,
        Circle
    }
}
