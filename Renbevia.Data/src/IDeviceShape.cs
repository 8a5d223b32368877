/*
 * Ties a drawn shape to its Device, with calls to refresh its circuit coordinates and set its
 * colors from a SignalType.
 */
namespace Renbevia.Data
{
    public interface IDeviceShape
    {
        Device Device { get; }

        void UpdateCircuitCoordinates();

        void SetColors(SignalType type);
    }
}
