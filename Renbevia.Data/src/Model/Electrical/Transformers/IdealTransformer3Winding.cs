/*
 * Models an ideal transformer with one winding on the left and two on the right, each set against
 * winding 1 by an editable ratio. The constructor lays out a 4 by 12 box. Each winding is two
 * horizontal leads joined by four small arcs and carries a number label. Two thick vertical bars
 * stand between the sides. Scopes starts as an empty list, and the constructor adds none.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Transformers
{
    public class IdealTransformer3Winding : Device
    {
        /// <summary>
        /// Both ratios default to 10, are shown in property grids through Browsable(true), and are
        /// left out of Entity Framework mapping by NotMapped.
        /// </summary>
        [Category("General")]
        [DisplayName("V2/V1")]
        [Description("V2/V1")]
        [Browsable(true)]
        [NotMapped]
        public DoubleParameter Ratio21 { get; set; } = 10.0;

        [Category("General")]
        [DisplayName("V3/V1")]
        [Description("V3/V1")]
        [Browsable(true)]
        [NotMapped]
        public DoubleParameter Ratio31 { get; set; } = 10.0;

        public override string LibraryItemName { get => "Ideal Transformer, 3 Winding"; set { } }

        public override ModelType ModelType => ModelType.ThreeWindingIdealTransformerType;

        public override IList<DevicePin> Pins { get; protected set; }

        public override IList<IDeviceShape> Shapes { get; protected set; }

        /// <summary>
        /// Each accessor reads a fixed index into Pins, so the pin list must keep the order W1P,
        /// W1N, W2P, W2N, W3P, W3N.
        /// </summary>
        public DevicePin W1P => Pins[0];
        public DevicePin W1N => Pins[1];
        public DevicePin W2P => Pins[2];
        public DevicePin W2N => Pins[3];
        public DevicePin W3P => Pins[4];
        public DevicePin W3N => Pins[5];
        public override string Prefix { get; set; } = "TX";

        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public IdealTransformer3Winding()
        {
            UnrotatedHeight = 12;
            UnrotatedWidth = 4;

            // Segment arguments read as x1, x2, y1, y2, as the core bars show: x stays at 0.45
            // while y runs from 1/12 to 11/12. Winding 1 sits at x 0.25 with leads at heights 1/3
            // and 2/3. Windings 2 and 3 sit at x 0.75, with arcs turning the other way. Each
            // winding's four arcs step by 1/12, one grid row each. The vertical radius 0.075*4/12
            // = 0.025 and the horizontal 0.075 both come to 0.3 grid units. The name label at Y
            // -0.05 sits above the top edge.
            Shapes = new List<IDeviceShape>() {
                new DeviceSegmentShape(0, 0.25f, 1f/3,    1f/3,   this),
                new DeviceSegmentShape(0, 0.25f, 2f / 3,    2f/3, this),
                new DeviceArcShape(0.25, 1f/3, 0.25, 0.416666666f,   0.075, 0.075*UnrotatedWidth/UnrotatedHeight,   0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.25, 0.416666666f, 0.25, 0.5, 0.075, 0.075*UnrotatedWidth/UnrotatedHeight,   0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.25, 0.5, 0.25, 0.583333333f, 0.075, 0.075*UnrotatedWidth/UnrotatedHeight,   0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.25, 0.583333333f, 0.25, 2f/3, 0.075, 0.075*UnrotatedWidth/UnrotatedHeight,   0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceTextShape(new PointF{X = 0.1f, Y = 0.29166666f}, 3, "1", this),

                new DeviceSegmentShape(0.75f, 1, 1f/12, 1f/12, this),
                new DeviceSegmentShape(0.75f, 1, 5f/12, 5f/12, this),
                new DeviceArcShape(0.75, 1f/12, 0.75, 0.166666666f, 0.075, 0.075*UnrotatedWidth/UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.75, 0.166666666f, 0.75, 0.25, 0.075, 0.075*UnrotatedWidth/UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.75, 0.25, 0.75, 0.333333333f, 0.075, 0.075*UnrotatedWidth/UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.75, 0.333333333f, 0.75, 5f/12, 0.075, 0.075*UnrotatedWidth/UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceTextShape(new PointF{X = 0.9f, Y = 0.041666668f}, 3, "2", this),

                new DeviceSegmentShape(0.75f, 1, 7f/12, 7f/12, this),
                new DeviceSegmentShape(0.75f, 1, 11f/12, 11f/12, this),
                new DeviceArcShape(0.75, 7f/12, 0.75, 2f/3, 0.075, 0.075*UnrotatedWidth/UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.75, 2f/3, 0.75, 0.75, 0.075, 0.075*UnrotatedWidth/UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.75, 0.75, 0.75, 0.833333333f, 0.075, 0.075*UnrotatedWidth/UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.75, 0.833333333f, 0.75, 11f/12, 0.075, 0.075*UnrotatedWidth/UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceTextShape(new PointF{X = 0.9f, Y = 0.5416667f}, 3, "3", this),

                new DeviceTextShape(new PointF{X = 0.5f, Y = -0.05f}, 3, () => Name, this, 0.65f),

                new DeviceSegmentShape(0.45, 0.45, 1f/12, 11f/12, this){Width = 0.06f},
                new DeviceSegmentShape(0.55, 0.55, 1f/12, 11f/12, this){Width = 0.06f},
            };

            // On a height of 12, the lead fractions 1/3 and 2/3 give rows 4 and 8 for winding 1.
            // The fractions 1/12, 5/12, 7/12 and 11/12 give rows 1, 5, 7 and 11 for windings 2 and
            // 3. These tops must move together with those shape fractions.
            Pins = new List<DevicePin>() {
                new DevicePin(left: 0, top: 4, SignalType.Electrical, "W1P", Direction.West, this),
                new DevicePin(left: 0, top: 8, SignalType.Electrical, "W1N", Direction.West, this),
                new DevicePin(left: UnrotatedWidth, top: 1, SignalType.Electrical, "W2P", Direction.East, this),
                new DevicePin(left: UnrotatedWidth, top: 5, SignalType.Electrical, "W2N", Direction.East, this),
                new DevicePin(left: UnrotatedWidth, top: 7, SignalType.Electrical, "W3P", Direction.East, this),
                new DevicePin(left: UnrotatedWidth, top: 11, SignalType.Electrical, "W3N", Direction.East, this)
            };

            SetColors(SignalType.Electrical);
        }
    }
}
