/*
 * Defines a 2 by 2 subcircuit port for electrical connections: a crossed box with its name, a
 * short lead and one electrical pin on the east edge, colored as electrical.
 */
using System.Collections.Generic;
using System.Drawing;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using static Renbevia.Data.Drawing.DefaultColors;

namespace Renbevia.Data.Model.Pins
{
    public class ElectricalPin : Device
    {
        public override string LibraryItemName { get => "Electrical Pin"; set { } }
        public override ModelType ModelType => ModelType.SubcircuitPinType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public DevicePin Pin => Pins[0];
        public override string Prefix { get; set; } = "Pin";
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public ElectricalPin()
        {
            this.UnrotatedHeight = 2;
            this.UnrotatedWidth = 2;

            // The lead runs from the box edge at x = 0.9 to 1.0 at half height, which on the
            // 2-unit box lands on the pin at (2, 1). Unlike the two control ports, this port draws
            // that lead.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceRectangleShape(0.1, 0.1, 0.9, 0.9, this), // Rectangle around
                new DeviceSegmentShape(0.1, 0.9, 0.1, 0.9, this), // Diagonal 1
                new DeviceSegmentShape(0.1, 0.9, 0.9, 0.1, this), // Diagonal 2
                new DeviceSegmentShape(0.9, 1.0, 0.5, 0.5, this), // Pin line
                new DeviceTextShape(new PointF{ X=0.5f, Y=(float)UnrotatedHeight * 0.85f }, 3, () => this.Name, this, 0.65f), // Name of this device
            };

            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth, 1, SignalType.Electrical, "P", Direction.East, this, 1),
            };

            SetColors(SignalType.Electrical);
        }
    }
}
