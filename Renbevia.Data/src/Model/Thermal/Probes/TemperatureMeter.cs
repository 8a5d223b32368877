/*
 * Defines a thermal meter with one thermal pin on the west and no output pin, drawn as a lead into
 * an ellipse marked T. It reuses the voltage-probe model type and the prefix V.
 */
using System.Collections.Generic;
using System.Drawing;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using static Renbevia.Data.Drawing.DefaultColors;

namespace Renbevia.Data.Model.Thermal.Probes
{
    public class TemperatureMeter : Device
    {
        public override string LibraryItemName { get => "Temperature Meter"; set { } }
        public override ModelType ModelType => ModelType.VoltageProbeType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override string Prefix { get; set; } = "V";
        public override List<Scope> Scopes { get; set; }

        public DevicePin P { get => Pins[0]; }

        public TemperatureMeter()
        {
            this.UnrotatedHeight = 2;
            this.UnrotatedWidth = 4;
            // 0.125 × 4 / 2 = 0.25 keeps the ellipse round on the 4 by 2 box, and its left edge at
            // 0.375 meets the P lead.
            double neutralCircleHeightWidthRatio = 0.125 * UnrotatedWidth / UnrotatedHeight;

            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0.0, 0.375, 0.5, 0.5, this),  // P to ellipse
                new DeviceEllipseShape(0.5, 0.5, 0.125, neutralCircleHeightWidthRatio, this), // Center ellipse
                new DeviceTextShape((0.5, 0.5), 2, "T", this, 0.65f), // Text inside ellipse
                new DeviceTextShape(new PointF{ X=0.5f, Y=-0.1f }, 3, () => this.Name, this, 0.65f), // Name of this device
            };

            Pins = new List<DevicePin>
            {
                new DevicePin(0, 1, SignalType.Thermal, "P", Direction.West, this, 1),
            };

            SetColors(SignalType.Thermal);
            // The only scope is a branch-voltage scope named Temperature, set after SetColors.
            // Scopes has no initializer and is null before this line.
            Scopes = new List<Scope>
            {
                new Scope("Temperature", ScopeType.BranchVoltage)
            };
        }
    }
}
