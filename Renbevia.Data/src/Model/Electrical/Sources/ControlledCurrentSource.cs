/*
 * Defines a current source whose value comes from a control input. Its symbol is a circle with an
 * upward arrow. It has two electrical pins plus a control pin on the left edge, and its scopes
 * cover the branch and that input. The arrow points are locals shared by the shaft segment and the
 * triangle head, so the two parts stay joined.
 */
using Renbevia.Data;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Sources
{
    public class ControlledCurrentSource : Device
    {
        public override string LibraryItemName
        {
            get => "Controlled Current Source";
            set { }
        }
        public override string Prefix { get; set; } = "CCS";


        public override ModelType ModelType
        {
            get
            {
                return ModelType.ControlledCurrentSourceType;
            }
        }

        public ControlledCurrentSource()
        {
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;

            // The arrow tip is at (0.5, 0.37) and the head base spans x 0.45 to 0.55 at y 0.42.
            // The shaft runs from the tip down to y 0.63, so the arrow points toward P.
            PointF BranchCurrentPeak = new PointF(0.5f, 0.37f);
            PointF BranchCurrentSelectL = new PointF(0.45f, 0.42f);
            PointF BranchCurrentSelectR = new PointF(0.55f, 0.42f);
            PointF BranchCurrentPeakBottom = new PointF(0.5f, 0.63f);

            Shapes = new List<IDeviceShape>
            {
                // Input 1
                new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),

                // Input 2
                new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),

                // Root ellipse
                new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),

                new DeviceSegmentShape(BranchCurrentPeak, BranchCurrentPeakBottom, this),

                new DeviceTextShape(new PointF {X=1.15f,Y=0.5f }, 3, ()=>Name, this, 0.65f),
            };

            // P, N and In read this list by index, so keep the order. P is at (2, 0), N at (2, 8),
            // and the control pin at (0, 4), halfway down the left edge.
            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth / 2, 0,                SignalType.Electrical, "P", Direction.North,   this),
                new DevicePin(UnrotatedWidth / 2,UnrotatedHeight,   SignalType.Electrical, "N", Direction.South,    this),
                new DevicePin(0 ,UnrotatedHeight / 2,               SignalType.ControlIn,  "In", Direction.West,   this)
            };

            SetColors(SignalType.Electrical);
            // The arrow head is appended after SetColors and gets its fill and stroke here, so it
            // is drawn solid in the electrical device color.
            Shapes.Add(new DeviceTriangleShape(BranchCurrentPeak, BranchCurrentSelectL, BranchCurrentSelectR, this) { FillColor = DefaultColors.ElectricalDevice, StrokeColor = DefaultColors.ElectricalDevice });
            var scopes = Scope.BranchDeviceScopes();
            // The control input scope is added after the standard branch scopes, so it comes last
            // in the list.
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
