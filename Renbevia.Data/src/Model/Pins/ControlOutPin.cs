/*
 * Defines the mirror of the control input port: the same 2 by 2 crossed box with its name, but its
 * single pin sits on the west edge at (0, 1) and carries a ControlIn signal, and the device is
 * colored for ControlIn.
 */
using System.Collections.Generic;
using System.Drawing;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using static Renbevia.Data.Drawing.DefaultColors;

namespace Renbevia.Data.Model.Pins
{
    public class ControlOutPin : Device
    {
        public override string LibraryItemName { get => "Control Out Pin"; set { } }
        public override ModelType ModelType => ModelType.SubcircuitPinType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public DevicePin Pin => Pins[0];
        public override string Prefix { get; set; } = "Pin";
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public ControlOutPin()
        {
            this.UnrotatedHeight = 2;
            this.UnrotatedWidth = 2;

            Shapes = new List<IDeviceShape>()
            {
                new DeviceRectangleShape(0.1, 0.1, 0.9, 0.9, this), // Rectangle around
                new DeviceSegmentShape(0.1, 0.9, 0.1, 0.9, this), // Diagonal 1
                new DeviceSegmentShape(0.1, 0.9, 0.9, 0.1, this), // Diagonal 2
                new DeviceTextShape(new PointF{ X=0.5f, Y=(float)UnrotatedHeight * 0.85f }, 3, () => this.Name, this, 0.65f), // Name of this device
            };

            // The signal type and side here are the reverse of the control input port, which uses
            // ControlOut on the east edge. SetColors below uses the same type as this pin.
            Pins = new List<DevicePin>
            {
                new DevicePin(0, 1, SignalType.ControlIn, "P", Direction.West, this, 1),
            };

            SetColors(SignalType.ControlIn);
        }
    }
}
