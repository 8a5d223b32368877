/*
 * Defines a two-pin thermal measuring device in a 4 by 2 box. Leads run into a small circle marked
 * "W", the name sits just above the box, and thermal pins P and N face west and east at the
 * vertical midpoint. Its only scope is a branch-current trace named "Heat Flow".
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.Drawing;

namespace Renbevia.Data.Model.Thermal.Probes
{
    /// <summary>
    /// Heat Flow Meter, that measures the thermal current flowing through itself (in W)
    /// </summary>
    public class HeatFlowMeter : Device
    {
        /// <summary>
        /// The setter discards assignments, so the library name stays fixed whatever a caller
        /// writes.
        /// </summary>
        public override string LibraryItemName { get => "Heat Flow Meter"; set { } }
        public override ModelType ModelType => ModelType.CurrentProbeType;
        public override string Prefix { get; set; } = "W";
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }

        /// <summary>
        /// P and N read Pins by position, so the constructor's Pins list must keep P first and N
        /// second.
        /// </summary>
        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];

        public HeatFlowMeter()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 4;

            // Scales the horizontal radius by width over height so the ellipse draws round: 0.125
            // × 4 / 2 = 0.25, and both radii then cover 0.5 units (0.125 × 4 and 0.25 × 2).
            double radiusY = 0.125 * UnrotatedWidth / UnrotatedHeight;

            // The leads stop at x 0.375 and 0.625, which are the circle's left and right edges
            // (0.5 ± 0.125).
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape( 0, 0.375, 0.5, 0.5, this),
                new DeviceSegmentShape( 0.625, 1, 0.5, 0.5, this),
                new DeviceEllipseShape( 0.5, 0.5, 0.125, radiusY, this),
                new DeviceTextShape((0.5, 0.5), textHeight:2, "W", this, 0.65f),
                new DeviceTextShape(new PointF(){X = 0.5f, Y = -0.10f}, textHeight:3f, ()=>{return Name;}, this, 0.65f )
            };

            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 1, SignalType.Thermal, "P", Direction.West, this),
                new DevicePin(UnrotatedWidth, 1, SignalType.Thermal, "N", Direction.East, this)
            };
            SetColors(SignalType.Thermal);
            AddPositivePinFlag(new PointF(0.05f, 0.25f), SignalType.Thermal);
            Scopes = new List<Scope>()
            {
                new Scope("Heat Flow", ScopeType.BranchCurrent),
            };
        }
    }
}
