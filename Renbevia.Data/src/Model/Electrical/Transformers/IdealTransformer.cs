/*
 * Defines a two-winding ideal transformer symbol for the device library. The constructor sets a 6
 * by 4 unrotated box, builds the drawing from segments, arcs, labels and two hatch lines, creates
 * four electrical pins, and then colors the device. Shape coordinates are fractions of the box,
 * while pin positions are in box units, so a winding drawn at fraction 0.25 of the height meets
 * pins placed at height 1 (0.25 × 4). The named pin properties read Pins by position, so the list
 * order must stay fixed.
 */
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Transformers
{
    public class IdealTransformer : Device
    {
        public override string LibraryItemName { get => "Ideal Transformer, 2 Winding"; set { } }
        public override ModelType ModelType => ModelType.IdealTransformerType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override string Prefix { get; set; } = "TX";
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        /// <summary>
        /// Defaults to 10 and is not mapped to a database column. The name label reads it through a
        /// lambda, so an edited ratio shows without rebuilding the shapes.
        /// </summary>
        [Category("General")]
        [DisplayName("V2/V1")]
        [Description("V2/V1")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public DoubleParameter Ratio { get; set; } = 10;

        /// <summary>
        /// Each accessor returns a fixed index of Pins: 0 and 1 for the first winding, 2 and 3 for
        /// the second, matching the order of the list built in the constructor.
        /// </summary>
        public DevicePin W1P { get => Pins[0]; }
        public DevicePin W1N { get => Pins[1]; }
        public DevicePin W2P { get => Pins[2]; }
        public DevicePin W2N { get => Pins[3]; }

        public IdealTransformer()
        {
            // Set before the shapes are built because the arc radii below read both dimensions.
            this.UnrotatedHeight = 4;
            this.UnrotatedWidth = 6;

            // Each arc's vertical radius is 0.075 × 6 / 4 = 0.1125 of the height, which is 0.45
            // units, the same as the horizontal 0.075 × 6, so the four 0.15-wide loops from 0.2 to
            // 0.8 draw round. The first winding turns clockwise and the second counter-clockwise.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0.0, 0.2, 0.25, 0.25, this),  // W1P
                new DeviceSegmentShape(0.8, 1.0, 0.25, 0.25, this),  // W1N

                new DeviceArcShape(0.2, 0.25, 0.35, 0.25, 0.075, 0.075 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Large, this),  // W1 pos 1
                new DeviceArcShape(0.35, 0.25, 0.5, 0.25, 0.075, 0.075 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Large, this),  // W1 pos 2
                new DeviceArcShape(0.5, 0.25, 0.65, 0.25, 0.075, 0.075 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Large, this),  // W1 pos 3
                new DeviceArcShape(0.65, 0.25, 0.8, 0.25, 0.075, 0.075 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Large, this),  // W1 pos 4

                new DeviceSegmentShape(0.0, 0.2, 0.75, 0.75, this),  // W2P
                new DeviceSegmentShape(0.8, 1.0, 0.75, 0.75, this),  // W2N

                new DeviceArcShape(0.2, 0.75, 0.35, 0.75, 0.075, 0.075 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Large, this),  // W2 pos 1
                new DeviceArcShape(0.35, 0.75, 0.5, 0.75, 0.075, 0.075 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Large, this),  // W2 pos 2
                new DeviceArcShape(0.5, 0.75, 0.65,0.75, 0.075, 0.075 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Large, this),  // W2 pos 3
                new DeviceArcShape(0.65, 0.75, 0.8, 0.75, 0.075, 0.075 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Large, this),  // W2 pos 4

                new DeviceTextShape(new PointF{ X=0.5f, Y=1.05f}, 3, () => Name + "\n" + Ratio.ToString(), this, 0.65f), // Name + ratio
                new DeviceTextShape(new PointF{ X=0.95f, Y=0.38f}, 3, "1", this, 0.5f), // Note "1"
                new DeviceTextShape(new PointF{ X=0.95f, Y=0.62f}, 3, "2", this, 0.5f), // Note "2"
            };

            // Create segments to act as hatches between the two coils
            var hatch1 = new DeviceSegmentShape(0.2, 0.8, 0.45, 0.45, this);
            var hatch2 = new DeviceSegmentShape(0.2, 0.8, 0.55, 0.55, this);
            // The second hatch copies the first one's width, so both lines stay equal if that
            // value changes.
            hatch1.Width = 0.06f;
            hatch2.Width = hatch1.Width;
            Shapes.Add(hatch1);
            Shapes.Add(hatch2);

            // Positive pins sit on the east edge at x = 6 and negative pins on the west edge, at
            // heights 1 and 3, the two winding lines.
            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth, 1, SignalType.Electrical, "W1P", Direction.East, this, 1),
                new DevicePin(0, 1, SignalType.Electrical, "W1N", Direction.West, this, 1),
                new DevicePin(UnrotatedWidth, 3, SignalType.Electrical, "W2P", Direction.East, this, 1),
                new DevicePin(0, 3, SignalType.Electrical, "W2N", Direction.West, this, 1),
            };

            SetColors(SignalType.Electrical);
        }
    }
}
