/*
 * Defines a voltage source driven by a control input. Its symbol reuses the circle and two-arc
 * wave of the AC source, but the label shows only the name. A third pin on the left edge carries a
 * ControlIn signal. The size is set before the arcs and pins because both read it.
 */
using Renbevia.Data;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Sources
{
    public class ControlledVoltageSource : Device
    {
        public override string LibraryItemName
        {
            get => "Controlled Voltage Source";
            set { }
        }
        public override string Prefix { get; set; } = "CVS";


        public override ModelType ModelType
        {
            get
            {
                return ModelType.ControlledVoltageSourceType;
            }
        }

        public ControlledVoltageSource()
        {
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;

            // Each arc spans a chord of 0.18 (0.32 to 0.5, then 0.5 to 0.68) with an x radius of
            // 0.09, so each is a half circle. The y radius 0.09 × 4 / 8 = 0.045 equals 0.36 units,
            // matching 0.09 × 4, so the arcs stay round on the tall body.
            Shapes = new List<IDeviceShape>
            {
                // Input 1
                new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),

                // Input 2
                new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),


                // Root ellipse
                new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),

                new DeviceArcShape(0.32, 0.5,    0.5, 0.5,    0.09, 0.09 * UnrotatedWidth / UnrotatedHeight,    0,  ArcSegmentShape.Direction.ClockWise,    ArcSegmentShape.Size.Small, this),

                new DeviceArcShape(0.5, 0.5,    0.68, 0.5,    0.09, 0.09 * UnrotatedWidth / UnrotatedHeight,    0,  ArcSegmentShape.Direction.CounterClockWise,    ArcSegmentShape.Size.Small, this),

                new DeviceTextShape(new PointF {X=1.15f,Y=0.5f }, 3, ()=>Name, this, 0.65f),
            };

            // P, N and In index this list, so the order must hold. The pin at (0, 4) takes a
            // ControlIn signal, unlike the two electrical pins above it.
            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth / 2, 0,                SignalType.Electrical, "P", Direction.North,    this),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight,  SignalType.Electrical, "N", Direction.South,    this),
                new DevicePin(0, UnrotatedHeight / 2,               SignalType.ControlIn,  "In", Direction.West,    this)
            };
            SetColors(SignalType.Electrical);
            var scopes = Scope.BranchDeviceScopes();
            // Appends the control-input scope after the branch scopes.
            scopes.Add(new Scope("In", ScopeType.ControlInValue, false, 0));
            Scopes = scopes;
        }

        public DevicePin P => Pins[0];
        public Pin N => Pins[1];
        public Pin In => Pins[2];


        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }
    }
}
