/*
 * Describes a three-pin IGBT symbol as a thermal device with on-resistance and forward-voltage
 * parameters. The constructor sets a body 4 units wide and 6 tall. It builds every outline point
 * by dividing a grid-unit coordinate by the body width or height, so shapes are stored as
 * fractions while pins stay in grid units. The collector and emitter pins sit on the top and
 * bottom edges at x = 2, and the gate control input sits on the west edge at mid-height. Scopes
 * starts as an empty list.
 */
using Renbevia.Data.Model.Electrical.Semiconductors;
using Renbevia.Data.Thermal;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Electrical.Semiconductors
{
    public class IdealIGBT : ThermalDevice
    {
        public override string LibraryItemName
        {
            get => "IGBT"; set { }
        }

        [Category("Resistance")]
        [DisplayName("Ron [Ohm]")]
        [Description("On-Resistance value, in Ohm")]
        [PropertyOrder(0)]
        [NotMapped]
        public DoubleParameter Ron { get; set; } = 0.0;
        
        [Category("Voltage")]
        [DisplayName("Forward Voltage [V]")]
        [Description("Forward Voltage, in V")]
        [PropertyOrder(1)]
        [NotMapped]
        public DoubleParameter Vf { get; set; } = 0.0;

        public override string Prefix { get; set; } = "IGBT";
        /// <summary>
        /// Collector, Emitter and Gate index into Pins, so they depend on the order in which the
        /// constructor lists the pins.
        /// </summary>
        public DevicePin Collector
        {
            get
            {
                return Pins[0];
            }
        }

        public DevicePin Emitter
        {
            get
            {
                return Pins[1];
            }
        }

        public DevicePin Gate
        {
            get
            {
                return Pins[2];
            }
        }
        public override ModelType ModelType => ModelType.IdealIGBTType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override List<Scope> Scopes { get; set; } = new List<Scope>();
        /// <summary>
        /// The losses pin is at grid point (4, 5), on the east edge one unit above the emitter end.
        /// </summary>
        protected override PointI LossesPinLocation => (4, 5);
        protected override Direction LossesPinDirection => Direction.East;

        public IdealIGBT() : base()
        {
            UnrotatedHeight = 6;
            UnrotatedWidth = 4;

            // Each point is written in grid units and divided by the body size. For example, p0C
            // is 0.75 / 4 = 0.1875 across and 1.5 / 6 = 0.25 down.
            PointF p0C = new() { X = 0.75f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
            PointF p0E = new() { X = 0.75f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };
            PointF pc0_C = new() { X = 1f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
            PointF pc1_C = new() { X = 1f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };
            PointF pc_CE = new() { X = 1f / UnrotatedWidth, Y = 2.25f / UnrotatedHeight };
            PointF pc2_C = new() { X = 2f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
            PointF pc_EE = new() { X = 1f / UnrotatedWidth, Y = 3.75f / UnrotatedHeight };
            PointF pc1_E = new() { X = 2f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };

            // The gate lead runs from the west edge at mid-height (3 units) to the gate plate at x
            // = 0.75.
            PointF pgC = new() { X = 0.75f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            PointF pgG = new() { X = 0f / UnrotatedWidth, Y = 3f / UnrotatedHeight };

            // The terminal ends land on the pin positions: X = 2 / 4 = 0.5 matches the pins at
            // UnrotatedWidth / 2, with Y at 0 for the collector and 1 for the emitter.
            PointF pCollector = new() { X = 2f / UnrotatedWidth, Y = 0f / UnrotatedHeight };
            PointF pEmitter = new() { X = 2f / UnrotatedWidth, Y = 6f / UnrotatedHeight };

            //Symbol
            PointF p3C = new() { X = 1.35f / UnrotatedWidth, Y = 3.9f / UnrotatedHeight };
            // p3C, p3CR1 and p3CR2 form the small triangle beside the emitter leg, around (1.3, 4)
            // in grid units.
            PointF p3CR1 = new() { X = 1.275f / UnrotatedWidth, Y = 4.1f / UnrotatedHeight };
            PointF p3CR2 = new() { X = 1.5f / UnrotatedWidth, Y = 4.125f / UnrotatedHeight };

            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(pgG, pgC, this),

                new DeviceSegmentShape(p0C, p0E, this),

                new DeviceSegmentShape(pc0_C, pc1_C, this),

                new DeviceSegmentShape(pc_CE, pc2_C, this),
                new DeviceSegmentShape(pc2_C, pCollector, this),

                new DeviceSegmentShape(pc_EE, pc1_E, this),
                new DeviceSegmentShape(pc1_E, pEmitter, this),

                new DeviceTriangleShape(p3C, p3CR1, p3CR2, this),
                new DeviceTextShape(new PointF(){ X = 0.8f, Y =0.5f }, 3, () => { return Name; }, this, 0.65f)
            };

            Pins = new List<DevicePin>()
            {
                new DevicePin(UnrotatedWidth/2, 0, SignalType.Electrical, "Collector", Direction.North, this),
                new DevicePin(UnrotatedWidth/2, UnrotatedHeight, SignalType.Electrical, "Emitter", Direction.South, this),
                new DevicePin(0, UnrotatedHeight/2, SignalType.ControlIn, "Gate", Direction.West, this)
            };
            // This triangle is created separately and kept in a local. After SetColors has colored
            // the shapes, its fill copies its stroke color, so it draws solid.
            DeviceTriangleShape triangle = new(p3C, p3CR1, p3CR2, this);
            Shapes.Add(triangle);
            SetColors(SignalType.Electrical);
            triangle.FillColor = triangle.StrokeColor;
        }
    }
}
