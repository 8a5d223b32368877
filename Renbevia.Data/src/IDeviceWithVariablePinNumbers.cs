/*
 * Contract for devices that can copy their pin count from another device.
 */
namespace Renbevia.Data
{
    public interface IDeviceWithVariablePinNumbers
    {
        public void SetSameNumberOfPins(IDeviceWithVariablePinNumbers source);
    }
}
