/*
 * Defines a 2 by 2 subcircuit port symbol, a crossed box with its name, whose single pin on the
 * east edge carries a ControlOut signal; the device is colored for that same signal type.
 */
using System.Collections.Generic;
using System.Drawing;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using static Renbevia.Data.Drawing.DefaultColors;

namespace Renbevia.Data.Model.Pins
{
    public class ControlInPin : Device
    {
        public override string LibraryItemName { get => "Control In Pin"; set { } }
        public override ModelType ModelType => ModelType.SubcircuitPinType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public DevicePin Pin => Pins[0];
        public override string Prefix { get; set; } = "Pin";
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public ControlInPin()
        {
            this.UnrotatedHeight = 2;
            this.UnrotatedWidth = 2;

            // The name label's Y is UnrotatedHeight × 0.85 = 1.7, computed at construction, so it
            // depends on the height being set first. The name itself is read through a lambda and
            // follows renames.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceRectangleShape(0.1, 0.1, 0.9, 0.9, this), // Rectangle around
                new DeviceSegmentShape(0.1, 0.9, 0.1, 0.9, this), // Diagonal 1
                new DeviceSegmentShape(0.1, 0.9, 0.9, 0.1, this), // Diagonal 2
                new DeviceTextShape(new PointF{ X=0.5f, Y=(float)UnrotatedHeight * 0.85f }, 3, () => this.Name, this, 0.65f), // Name of this device
            };

            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth, 1, SignalType.ControlOut, "P", Direction.East, this, 1),
            };

            SetColors(SignalType.ControlOut);
        }
    }
}
