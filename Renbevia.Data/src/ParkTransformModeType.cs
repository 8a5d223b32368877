/*
 * Park transform scaling: power invariant or voltage invariant.
 */
namespace Renbevia.Data
{
    public enum ParkTransformModeType
    {
        PowerInvariant,

        VoltageInvariant
    }
}
