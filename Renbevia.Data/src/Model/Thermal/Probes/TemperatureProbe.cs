/*
 * Defines a temperature probe that reads a thermal pin on the west and drives a control output on
 * the east, drawn as an ellipse marked T between two leads. Gain scales the output. The probe uses
 * the voltage-probe model type and records both the thermal value and the output.
 */
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using static Renbevia.Data.Drawing.DefaultColors;

namespace Renbevia.Data.Model.Thermal.Probes
{
    public class TemperatureProbe : Device
    {
        public override string LibraryItemName { get => "Temperature Probe"; set { } }
        public override ModelType ModelType => ModelType.VoltageProbeType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override string Prefix { get; set; } = "TP";
        public override List<Scope> Scopes { get; set; }

        [Category("Gain")]
        [DisplayName("Gain")]
        [Description("Out = Gain * T[P]")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public DoubleParameter Gain { get; set; } = 1;

        public DevicePin P { get => Pins[0]; }
        public DevicePin Out { get => Pins[1]; }

        public TemperatureProbe()
        {
            this.UnrotatedHeight = 2;
            this.UnrotatedWidth = 4;
            double neutralCircleHeightWidthRatio = 0.125 * UnrotatedWidth / UnrotatedHeight;

            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0.0, 0.375, 0.5, 0.5, this),  // P to ellipse
                new DeviceSegmentShape(0.625, 1.0, 0.5, 0.5, this),  // Out to ellipse
                new DeviceEllipseShape(0.5, 0.5, 0.125, neutralCircleHeightWidthRatio, this), // Center ellipse
                new DeviceTextShape((0.5, 0.5), 2, "T", this, 0.65f), // Text inside ellipse
                new DeviceTextShape(new PointF{ X=0.5f, Y=-0.1f }, 3, () => this.Name, this, 0.65f), // Name of this device
            };

            // Both pins are at height 1, the middle of the 2-unit box, at x = 0 and x = 4, where
            // the leads drawn at half height end.
            Pins = new List<DevicePin>
            {
                new DevicePin(0, 1, SignalType.Thermal, "P", Direction.West, this, 1),
                new DevicePin(UnrotatedWidth, 1, SignalType.ControlOut, "Out", Direction.East, this, 1)
            };

            SetColors(SignalType.Thermal);
            // Index 1 is the Out lead. This runs after SetColors so that lead takes the
            // control-output color, and reordering the shape list would recolor the wrong shape.
            Shapes[1].SetColors(SignalType.ControlOut);
            // Two scopes: the thermal node value, recorded as a branch voltage named Temperature,
            // and the control output.
            Scopes = new List<Scope>
            {
                new Scope("Temperature", ScopeType.BranchVoltage),
                new Scope("Out", ScopeType.ControlOutValue)
            };
        }
    }
}
