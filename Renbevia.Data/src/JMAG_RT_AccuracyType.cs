/*
 * Accuracy model choices: Ld/Lq table, or spatial harmonic differential or integral.
 */
namespace Renbevia.Data
{
    public enum JMAG_RT_AccuracyType
    {
        LdLqTable,
        SpatialHarmonicDifferential,
        SpatialHarmonicIntegral,
    }
}
