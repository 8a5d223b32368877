/*
 * Models a switch with two electrical terminals and a third control input, all set up in the
 * constructor. Symbol points lie between 0 and 1 across the box, while pins are placed in grid
 * units on a 6 by 4 box. After drawing, it sets colours and flags the P end. It then adds a scope
 * that records the control input value to the standard branch scopes.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Switches
{
    public class ControlledSwitch : Device
    {
        public override string LibraryItemName { get => "Controlled Switch"; set { } }

        public override ModelType ModelType => ModelType.ControlledSwitchType;

        public override IList<DevicePin> Pins { get; protected set; }

        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }

        /// <summary>
        /// P, N and In read fixed positions 0, 1 and 2 of Pins, so the list built in the
        /// constructor must keep the order P, N, In.
        /// </summary>
        public DevicePin P => Pins[0];

        public DevicePin N => Pins[1];

        public DevicePin In => Pins[2];

        public override string Prefix { get; set; } = "SW";

        public ControlledSwitch()
        {
            UnrotatedHeight = 4;
            UnrotatedWidth = 6;

            float switchWidth = 0.2f;
            float switchArmLength = 0.7f;
            float switchArmVerticalOffset = 0.25f;

            PointF P = new PointF { X = 0.0f, Y = 0.5f };
            PointF sw1 = new PointF { X = switchWidth, Y = 0.5f };
            // The arm starts 0.25 above the end of the left lead rather than at it, and ends on
            // the lead line at X 0.7, where the right lead resumes.
            PointF sw2 = new PointF { X =switchWidth, Y = 0.5f - switchArmVerticalOffset };
            PointF sw3 = new PointF { X = switchArmLength, Y = 0.5f };
            PointF N = new PointF { X = 1.0f, Y = 0.5f };

            // The label gets Name through a lambda, so the current name is read when the shape
            // evaluates it rather than being fixed at construction.
            Shapes = new List<IDeviceShape>
            {
                new DeviceSegmentShape(P, sw1, this),
                new DeviceSegmentShape(sw2, sw3, this),
                new DeviceSegmentShape(sw3, N, this),
                new DeviceTextShape(new PointF { X = 0.5f, Y = 0.8f }, 3, () => Name, this, 0.65f),
            };

            // With a width of 6 and a height of 4, P sits at (0, 2), N at (6, 2) and In at (3, 0)
            // on the top edge.
            Pins = new List<DevicePin>()
            {
                new DevicePin(left: 0, top: UnrotatedHeight/2, SignalType.Electrical, "P", Direction.West, this),
                new DevicePin(left: UnrotatedWidth, top: UnrotatedHeight/2, SignalType.Electrical, "N", Direction.East, this),
                new DevicePin(left: UnrotatedWidth/2, top: 0, SignalType.ControlIn, "In", Direction.North, this),
            };

            SetColors(SignalType.Electrical);

            // The flag point is at X 0.05, just inside the P end, and 0.125 above the lead line at
            // 0.5.
            AddPositivePinFlag(new PointF(0.05f, 0.375f), SignalType.Electrical);

            List<Scope> scopes = Scope.BranchDeviceScopes();
            scopes.Add(new Scope("In", ScopeType.ControlInValue, false));
            Scopes = scopes;
        }
    }
}
