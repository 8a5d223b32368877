/*
 * Defines a torque probe with two rotational mechanical pins, P on the west and N on the east, and
 * a control output on the south edge, drawn as an ellipse marked T. The constructor builds shapes,
 * then pins, then sets colors, recolors the output lead, adds a positive-pin flag, and finally
 * sets the one scope.
 */
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using static Renbevia.Data.Drawing.DefaultColors;

namespace Renbevia.Data.Model.RotationalMechanical.Probes
{
    public class TorqueProbe : Device
    {
        public override string LibraryItemName { get => "Torque Probe"; set { } }
        public override ModelType ModelType => ModelType.TorqueProbeType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override string Prefix { get; set; } = "TP";
        public override List<Scope> Scopes { get; set; }

        [Category("Gain")]
        [DisplayName("Gain")]
        [Description("Out = Gain * I")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public DoubleParameter Gain { get; set; } = 1;

        public DevicePin P { get => Pins[0]; }
        public DevicePin N { get => Pins[1]; }
        public DevicePin Out { get => Pins[2]; }

        public TorqueProbe()
        {
            this.UnrotatedHeight = 2;
            this.UnrotatedWidth = 4;
            // 0.125 × 4 / 2 = 0.25 serves as the ellipse's vertical radius. It also starts the Out
            // lead at 1 − 0.25 = 0.75, the bottom of the ellipse, so the lead runs down to the box
            // edge.
            double ratio = 0.125 * UnrotatedWidth / UnrotatedHeight;

            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0.0, 0.375, 0.5, 0.5, this),  // P to ellipse
                new DeviceSegmentShape(0.625, 1.0, 0.5, 0.5, this),  // n to ellipse
                new DeviceSegmentShape(0.5, 0.5, 1-ratio, 1.0, this),  // Out to ellipse
                new DeviceEllipseShape(0.5, 0.5, 0.125, ratio, this), // Center ellipse
                new DeviceTextShape((0.5, 0.5), 2, "T", this, 0.65f), // Text inside ellipse
                new DeviceTextShape(new PointF{ X=0.5f, Y=-0.1f }, 3, () => this.Name, this, 0.65f), // Name of this device
            };

            // Out at (2, 2) is the bottom centre of the 4 by 2 box, fraction (0.5, 1.0), where the
            // Out lead ends.
            Pins = new List<DevicePin>
            {
                new DevicePin(0, 1, SignalType.RotationalMechanical, "P", Direction.West, this, 1),
                new DevicePin(UnrotatedWidth, 1, SignalType.RotationalMechanical, "N", Direction.East, this, 1),
                new DevicePin(2, 2, SignalType.ControlOut, "Out", Direction.South, this, 1),
            };

            SetColors(SignalType.RotationalMechanical);
            // Index 2 is the Out lead, so reordering the shape list would recolor the wrong shape.
            // This runs after SetColors so the control color overrides it.
            Shapes[2].SetColors(SignalType.ControlOut);
            AddPositivePinFlag(new PointF(0.05f, 0.25f), SignalType.RotationalMechanical);

            var scopes = new List<Scope>();
            scopes.Add(new Scope("Out", ScopeType.ControlOutValue));
            this.Scopes = scopes;
        }
    }
}
