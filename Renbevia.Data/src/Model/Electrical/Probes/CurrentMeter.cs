/*
 * Defines a two-pin electrical probe, drawn as a circle marked "A" with a lead on each side and a
 * name label above it. The constructor sets the 4×2 body size first, because both the ellipse
 * radius and the N pin position are computed from it. It then builds the shapes, pins, colors, the
 * positive-pin flag and a single branch-current scope.
 */
using Renbevia.Helper;
using System.Collections.Generic;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Probes
{
    public class CurrentMeter : Device
    {
        public override string LibraryItemName { get => "Current Meter"; set { } }

        public CurrentMeter() : base()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 4;

            // Shape coordinates are fractions of the body, so the vertical radius is scaled by
            // width over height to look round: 0.125 × 4 / 2 = 0.25, which is 0.5 units both ways.
            // The leads end at 0.375 and start at 0.625, the circle's edges.
            double radiusY = 0.125 * UnrotatedWidth / UnrotatedHeight;
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0,0.375, 0.5,0.5, this),
                new DeviceSegmentShape(0.625,1, 0.5,0.5, this),
                new DeviceEllipseShape(0.5,0.5, 0.125, radiusY, this),

                new DeviceTextShape((0.5, 0.5), 2, "A", this),
                new DeviceTextShape(new PointF(){ X = 0.5f, Y = -0.1f }, 3, () => { return Name; }, this),
            };

            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 1, SignalType.Electrical, "P", Direction.West, this),
                new DevicePin(UnrotatedWidth, 1, SignalType.Electrical, "N", Direction.East, this)
            };
            SetColors(SignalType.Electrical);
            AddPositivePinFlag(new PointF(0.05f, 0.25f), SignalType.Electrical);

            Scopes = new List<Scope>()
            {
                new Scope("Current", ScopeType.BranchCurrent, true)
            };
        }

        /// <summary>
        /// P and N read pins by index, so they depend on the order of the Pins list built in the
        /// constructor.
        /// </summary>
        public DevicePin P
        {
            get
            {
                return Pins[0];
            }
        }

        public DevicePin N
        {
            get
            {
                return Pins[1];
            }
        }

        public override ModelType ModelType => ModelType.CurrentProbeType;

        public override IList<DevicePin> Pins { get; protected set; }
        public override string Prefix { get; set; } = "A";
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override List<Scope> Scopes { get; set; }
    }
}
