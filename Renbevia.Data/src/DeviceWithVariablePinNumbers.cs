/*
 * Abstract device base that requires subclasses to copy pins from another such device.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Renbevia.Data
{
    public abstract class DeviceWithVariablePinNumbers : Device
    {
        public abstract void CopyPins(DeviceWithVariablePinNumbers source);
    }
}
