/*
 * Models a MOSFET with a diode as a thermal device, with three numeric parameters that appear in
 * the property grid but are not mapped to the database. The constructor does all setup in a fixed
 * order: it sets the size of the grid, derives every drawing point from that size, builds the
 * segment and text shapes, creates the pins, and then adds a filled triangle. The Drain, Source
 * and Gate accessors read the pin list by position, so they depend on the order in which the
 * constructor adds the pins.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Data.Thermal;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Electrical.Semiconductors
{
    public class MosfetWithDiode : ThermalDevice
    {
        /// <summary>
        /// Each parameter starts at zero through DoubleParameter's conversion from double.
        /// NotMapped keeps Entity Framework from mapping these properties to columns, and
        /// PropertyOrder sets their order in the grid.
        /// </summary>
        [Category("Resistance"), DisplayName("Ron [Ohm]"), Description("MOSFET On-Resistance value, in Ohm"), PropertyOrder(0), NotMapped]
        public DoubleParameter Ron { get; set; } = 0.0;

        [Category("Resistance"), DisplayName("Rd [Ohm]"), Description("Diode Resistance value, in Ohm"), PropertyOrder(1), NotMapped]
        public DoubleParameter Rdon { get; set; } = 0.0;

        [Category("Voltage"), DisplayName("Forward Voltage [V]"), Description("Diode Forward Voltage, in V"), PropertyOrder(2), NotMapped]
        public DoubleParameter Vdf { get; set; } = 0.0;

        /// <summary>
        /// The getter always returns the same text and the setter discards any value, so assigning
        /// a name has no effect.
        /// </summary>
        public override string LibraryItemName { get => "MOSFET with Diode"; set { } }
        public override ModelType ModelType => ModelType.MosfetWithDiodeType;

        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override List<Scope> Scopes { get; set; }

        /// <summary>
        /// X equals UnrotatedWidth, so this point sits on the right edge of the 4 by 6 grid, one
        /// unit above the bottom, and faces east.
        /// </summary>
        protected override PointI LossesPinLocation => (4, 5);
        protected override Direction LossesPinDirection => Direction.East;

        /// <summary>
        /// Indexes 0, 1 and 2 match the Drain, Source and Gate entries in the pin list built by the
        /// constructor, so reordering that list changes which pin each property returns.
        /// </summary>
        public DevicePin Drain { get => Pins[0]; }

        public DevicePin Source { get => Pins[1]; }
        public DevicePin Gate { get => Pins[2]; }

        public override string Prefix { get; set; } = "T";

        public MosfetWithDiode() : base()
        {
            // The size must be set before the points below, because each coordinate is divided by
            // it to give a fraction of the symbol. For example, A becomes 0.75/4 = 0.1875 across
            // and 1.5/6 = 0.25 down.
            UnrotatedHeight = 6;
            UnrotatedWidth = 4;


            PointF A = new()
            {
                X = 0.75f / UnrotatedWidth, 
                Y = 1.5f / UnrotatedHeight
            };
            PointF B = new()
            {
                X = 0.75f / UnrotatedWidth, 
                Y = 4.5f / UnrotatedHeight
            };
            PointF C = new() { 
                X = 1f / UnrotatedWidth, 
                Y = 1.5f / UnrotatedHeight 
            };
            PointF D = new() 
            { 
                X = 1f / UnrotatedWidth, 
                Y = 2.25f / UnrotatedHeight 
            };
            PointF E = new() 
            { 
                X = 1f / UnrotatedWidth, 
                Y = 2.625f / UnrotatedHeight 
            };
            PointF G = new() 
            { 
                X = 1f / UnrotatedWidth, 
                Y = 3.375f / UnrotatedHeight 
            };
            PointF I = new() 
            { 
                X = 1f / UnrotatedWidth, 
                Y = 3.75f / UnrotatedHeight 
            };
            PointF J = new() 
            { 
                X = 1f / UnrotatedWidth, 
                Y = 4.5f / UnrotatedHeight 
            };
            PointF K = new() 
            { 
                X = 0.75f / UnrotatedWidth, 
                Y = 3f / UnrotatedHeight 
            };
            PointF M = new() 
            { 
                X = 1f / UnrotatedWidth, 
                Y = 1.875f / UnrotatedHeight 
            };
            PointF N = new() 
            { 
                X = 2f / UnrotatedWidth, 
                Y = 1.875f / UnrotatedHeight 
            };
            PointF O = new() 
            { 
                X = 1f / UnrotatedWidth, 
                Y = 3f / UnrotatedHeight 
            };
            PointF P = new() 
            { 
                X = 2f / UnrotatedWidth, 
                Y = 3f / UnrotatedHeight 
            };
            PointF R = new() 
            { 
                X = 2f / UnrotatedWidth, 
                Y = 4.125f / UnrotatedHeight 
            };
            PointF S = new() 
            { 
                X = 1f / UnrotatedWidth, 
                Y = 4.125f / UnrotatedHeight 
            };
            PointF T = new() { 
                X = 0f / UnrotatedWidth, 
                Y = 3f / UnrotatedHeight 
            };
            PointF V = new() 
            { 
                X = 2f / UnrotatedWidth, 
                Y = 0f / UnrotatedHeight 
            };
            PointF X = new() 
            { 
                X = 2f / UnrotatedWidth, 
                Y = 6f / UnrotatedHeight 
            };

            // Triangle
            PointF TF = new() { 
                X = 1.1f / UnrotatedWidth, 
                Y = 3f / UnrotatedHeight 
            };
            PointF TS = new() 
            { 
                X = 1.4f / UnrotatedWidth, 
                Y = 2.8f / UnrotatedHeight 
            };
            PointF T2 = new() 
            { 
                X = 1.4f / UnrotatedWidth, 
                Y = 3.2f / UnrotatedHeight 
            };


            // Unlike the points above, these diode values are already fractions of the symbol and
            // are not divided by the grid size.
            const float diodeTop = 0.4f;
            const float diodeBarWidth = 0.3f;
            const float diodeVerticalCenter = 0.6f;
            const float diodeHorizontalCenter = 0.75f;
            const float diodeLegLength = 0.22f;

            // The lower leg starts at 1 - 0.22 = 0.78 down and the upper leg at 0.22 down. Both
            // turn out to x 0.5, which is 2 grid units, the same x as the drain and source pins.
            PointF D1 = new() { Y = 1 - diodeLegLength, X = diodeHorizontalCenter };
            PointF D2 = new() { Y = 1 - diodeLegLength, X = 0.5f };
            PointF D3 = new() { Y = diodeVerticalCenter, X = diodeHorizontalCenter };
            // The bar spans the centre plus or minus half of diodeBarWidth, so 0.75 ± 0.15 gives 0.6
            // to 0.9.
            PointF D4 = new() { Y = diodeVerticalCenter, X = diodeHorizontalCenter + diodeBarWidth / 2 };
            PointF D5 = new() { Y = diodeVerticalCenter, X = diodeHorizontalCenter - diodeBarWidth / 2 };
            PointF D6 = new() { Y = diodeTop, X = diodeHorizontalCenter };
            PointF D7 = new() { Y = diodeTop, X = diodeHorizontalCenter + diodeBarWidth / 2 };
            PointF D8 = new() { Y = diodeTop, X = diodeHorizontalCenter - diodeBarWidth / 2 };
            PointF D9 = new() { Y = diodeLegLength, X = diodeHorizontalCenter };
            PointF D10 = new() { Y = diodeLegLength, X = 0.5f };

            // M to N and N to V join the channel to the top edge at x 2, while O to P, P to R, S
            // to R and X to R join it to the bottom edge at (2,6). The text shape reads Name
            // through a lambda rather than a stored copy.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(T, K, this),
                new DeviceSegmentShape(A, B, this),
                new DeviceSegmentShape(C, D, this),
                new DeviceSegmentShape(E, G, this),
                new DeviceSegmentShape(I, J, this),
                new DeviceSegmentShape(M, N, this),
                new DeviceSegmentShape(N, V, this),
                new DeviceSegmentShape(O, P, this),
                new DeviceSegmentShape(P, R, this),
                new DeviceSegmentShape(S, R, this),
                new DeviceSegmentShape(X, R, this),
                // diode
                new DeviceSegmentShape(D1, D3, this),
                new DeviceSegmentShape(D4, D5, this),
                new DeviceSegmentShape(D5, D6, this),
                new DeviceSegmentShape(D4, D6, this),
                new DeviceSegmentShape(D8, D7, this),
                new DeviceSegmentShape(D6, D9, this),
                new DeviceSegmentShape(D1, D2, this),
                new DeviceSegmentShape(D9, D10, this),

                new DeviceTextShape(new PointF() { X = 1, Y = 0.5f }, 3, () => Name, this, 0.65f)
            };

            // With a width of 4 and a height of 6, the pins land at (2,0) for Drain, (2,6) for
            // Source and (0,3) for Gate, at the ends of the drawn leads.
            Pins = new List<DevicePin>()
            {
                new DevicePin(UnrotatedWidth / 2, 0, SignalType.Electrical, "Drain", Direction.North, this, 1),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "Source", Direction.South, this, 1),
                new DevicePin(0, UnrotatedHeight / 2, SignalType.ControlIn, "Gate", Direction.West, this, 1),
            };

            // The triangle is added before SetColors runs, and its fill is copied from its stroke
            // only after that call. The fill therefore matches whatever stroke color the triangle
            // holds once SetColors returns.
            var triangle = new DeviceTriangleShape(TF, TS, T2, this);
            Shapes.Add(triangle);
            SetColors(SignalType.Electrical);
            triangle.FillColor = triangle.StrokeColor;

            Scopes = Scope.BranchDeviceScopes();
        }
    }
}
