/*
 * Winding connection type: star or delta.
 */
namespace Renbevia.Data
{
    public enum JMAG_RT_ConnectionType
    {
        Star,
        Delta
    }
}
