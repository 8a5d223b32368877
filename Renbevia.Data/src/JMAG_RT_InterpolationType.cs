/*
 * Interpolation type for tables: linear or cubic.
 */
namespace Renbevia.Data
{
    public enum JMAG_RT_InterpolationType
    {
        Linear,
        Cubic
    }
}
