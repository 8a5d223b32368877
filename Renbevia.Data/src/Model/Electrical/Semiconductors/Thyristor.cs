/*
 * Describes a thyristor symbol: the same triangle-and-bar outline as the diodes on a 6×2 body,
 * plus a gate lead running to a third, control-input pin on the top edge. It has no parameters,
 * derives from Device rather than ThermalDevice, and uses the default branch scopes.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Semiconductors
{
    public class Thyristor : Device
    {
        public override string LibraryItemName { get => "Thyristor"; set { } }

        public Thyristor() : base()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 6;

            // pw, hh and tw match the diode layout: the base is at 2.1 units, the apex and bar are
            // at 3.9 units, and the triangle spans Y 0.1 to 0.9.
            float pw = 0.35f;        //# pin width
            float hh = 0.8f;         //# height of the triangle
            float tw = 0.65f;      //# x of the right triangle
            // th places the gate lead's end on the gate pin: 0.8333333 × 6 ≈ 5 units, the x of the
            // pin at (5, 0). The lead starts at the cathode bar's midpoint, p5, at 3.9 units.
            float th = 0.8333333f;
            PointF p1 = new() { X = 0, Y = 0.5f };
            PointF p2 = new() { X = pw, Y = 0.5f };
            PointF p3 = new() { X = pw, Y = 0.5f + hh / 2 };
            PointF p4 = new() { X = pw, Y = 0.5f - hh / 2 };
            PointF p5 = new() { X = tw, Y = 0.5f };
            PointF p6 = new() { X = tw, Y = 0.5f + hh / 2 };
            PointF p7 = new() { X = tw, Y = 0.5f - hh / 2 };
            PointF p8 = new() { X = 1, Y = 0.5f };
            PointF p9 = new() { X = th, Y = 0 };
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(p1, p2, this),
                new DeviceSegmentShape(p3, p4, this),
                new DeviceSegmentShape(p4, p5, this),
                new DeviceSegmentShape(p3, p5, this),

                new DeviceSegmentShape(p7, p6, this),

                new DeviceSegmentShape(p5, p8, this),
                new DeviceSegmentShape(p5, p9, this),

                new DeviceTextShape(new PointF(){ X = 0.5f, Y =1.2f }, 3, () => { return Name; }, this, 0.65f)
            };

            // Pins are in grid units. Anode, Cathode and In below read them at index 0, 1 and 2,
            // so the list order has to stay as it is.
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, UnrotatedHeight/2, SignalType.Electrical, "Anode", Direction.West, this),
                new DevicePin(UnrotatedWidth, UnrotatedHeight/2, SignalType.Electrical, "Cathode", Direction.East, this),
                new DevicePin(5, 0, SignalType.ControlIn, "In", Direction.North, this)
            };
            SetColors(SignalType.Electrical);

            Scopes = Scope.BranchDeviceScopes();
        }

        public DevicePin Anode
        {
            get
            {
                return Pins[0];
            }
        }

        public DevicePin Cathode
        {
            get
            {
                return Pins[1];
            }
        }

        public DevicePin In
        {
            get
            {
                return Pins[2];
            }
        }

        public override ModelType ModelType => ModelType.ThyristorType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override string Prefix { get; set; } = "T";
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override List<Scope> Scopes { get; set; }
    }
}
