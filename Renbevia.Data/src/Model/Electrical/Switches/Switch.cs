/*
 * Models a two-terminal switch whose initial state and switching time are editable properties. Its
 * symbol matches the controlled switch, but the box is 6 by 2 and there is no control pin. The
 * constructor builds shapes, pins, colours and the standard branch scopes in that order.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Switches
{
    public class Switch : Device
    {
        /// <summary>
        /// The setter discards any value, so the library name always reads back as the constant.
        /// </summary>
        public override string LibraryItemName { get => "Switch"; set { } }

        public override ModelType ModelType => ModelType.SwitchType;

        public override IList<DevicePin> Pins { get; protected set; }

        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }

        public DevicePin P => Pins[0];

        public DevicePin N => Pins[1];

        public override string Prefix { get; set; } = "SW";

        /// <summary>
        /// Category, DisplayName and Description group and label this property in a property grid.
        /// The switch starts closed unless this is changed.
        /// </summary>
        [Category("Switching Events")]
        [DisplayName("Initial State")]
        [Description("Switch Initial State")]
        public SwitchState State { get; set; } = SwitchState.Closed;

        /// <summary>
        /// NotMapped keeps T1 out of Entity Framework's database mapping, while State, which lacks
        /// the attribute, stays mapped. The default of 0.1 s compiles through an implicit
        /// conversion from double to DoubleParameter.
        /// </summary>
        [Category("General")]
        [DisplayName("Switching Event [s]")]
        [Description("Time of switching event, in s.")]
        [NotMapped]
        public DoubleParameter T1 { get; set; } = 0.1;

        public Switch()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 6;

            float switchWidth = 0.2f;
            float switchArmLength = 0.7f;
            float switchArmVerticalOffset = 0.25f;

            PointF P = new PointF { X = 0.0f, Y = 0.5f };
            PointF sw1 = new PointF { X = switchWidth, Y = 0.5f };
            PointF sw2 = new PointF { X = switchWidth, Y = 0.5f - switchArmVerticalOffset };
            PointF sw3 = new PointF { X = switchArmLength, Y = 0.5f };
            PointF N = new PointF { X = 1.0f, Y = 0.5f };

            Shapes = new List<IDeviceShape>
            {
                new DeviceSegmentShape(P, sw1, this),
                new DeviceSegmentShape(sw2, sw3, this),
                new DeviceSegmentShape(sw3, N, this),
                new DeviceTextShape(new PointF { X = 0.5f, Y = 0.8f }, 3, () => Name, this, 0.65f),
            };

            // UnrotatedHeight is 2 here, so both pins sit at height 1: P at (0, 1) and N at (6,
            // 1). P and N depend on this list keeping the order P, N.
            Pins = new List<DevicePin>()
            {
                new DevicePin(left: 0, top: UnrotatedHeight/2, SignalType.Electrical, "P", Direction.West, this),
                new DevicePin(left: UnrotatedWidth, top: UnrotatedHeight/2, SignalType.Electrical, "N", Direction.East, this),
            };

            SetColors(SignalType.Electrical);

            Scopes = Scope.BranchDeviceScopes();
        }
    }
}
