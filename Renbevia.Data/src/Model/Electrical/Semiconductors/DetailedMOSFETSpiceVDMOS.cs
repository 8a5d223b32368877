/*
 * Defines a schematic device for a MOSFET that is simulated from a SPICE VDMOS model. It exposes a
 * netlist text and two initial voltages as its parameters, draws a fixed symbol from line segments
 * and a filled triangle, and places drain, source and gate pins on the edges of the symbol. The
 * constructor builds all of this once. It sets the outer size first, then the shapes, the pins,
 * the colors and the display settings of the parameters.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Color = System.Drawing.Color;

namespace Renbevia.Data.Model.Electrical.Semiconductors
{
    public partial class DetailedMOSFETSpiceVDMOS : Device
    {
        /// <summary>
        /// The setter discards any value, so the library name stays fixed.
        /// </summary>
        public override string LibraryItemName { get => "Detailed MOSFET (SPICE VDMOS)"; set { } }
        public override ModelType ModelType
        {
            get => ModelType.SpiceVDMOSType;
        }

        /// <summary>
        /// Returns the three parameter properties declared at the end of the class, with the
        /// netlist first, then Vgs, then Vds.
        /// </summary>
        protected override List<ParameterBase> GetParameters()
            => [Spice_Netlist, VgsInit, VdsInit];

        /// <summary>
        /// Drain, Source and Gate read Pins by index, so they depend on the order in which the
        /// constructor adds the pins: 0 is drain, 1 is source and 2 is gate.
        /// </summary>
        public DevicePin Drain => Pins[0];
        public DevicePin Source => Pins[1];

        public DevicePin Gate => Pins[2];

        public override string Prefix { get; set; } = "T";

        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();


        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        /// <summary>
        /// The default netlist is a single .model line assigned from a string, so TextParameter
        /// must convert from string.
        /// </summary>
        [ObservableParameter]
        private TextParameter spice_Netlist = ".model T1 VDMOS(KP=314.3 RS=0.2m RD=0.2m RG=4.06 VTO=3.53 LAMBDA=1n CGDMAX=4884p CGDMIN=170p CGS=1220p TT=125n IS=1.50n N=1.23 RB=0.43m Cjo=14.1n M=0.69 Vj=6.17 Vds=60 Ron=.7m Qg=209n)";


        /// <summary>
        /// Both initial voltages start from the string "0" through the same kind of conversion.
        /// </summary>
        [ObservableParameter]
        private DoubleParameter vgsInit = "0";

        [ObservableParameter]
        private DoubleParameter vdsInit = "0";

        public DetailedMOSFETSpiceVDMOS()
        {
            SubcircuitInSolver = true;

            // Outer size of symbol
            UnrotatedHeight = 6;
            // Every point below divides by these two sizes, so they must be set before the points
            // are built. For example, p1 becomes (0.75/4, 1.5/6) = (0.1875, 0.25).
            UnrotatedWidth = 4;

            // CH1 is used as a fraction directly, without dividing by the size. It puts the ends
            // of the body diode leads at Y = 0.22 and 1 - 0.22 = 0.78.
            const float CH1 = 0.22f;

            PointF p1 = new PointF() { X = 0.75f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
            PointF p2 = new PointF() { X = 0.75f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };

            // The three channel segments at X = 1 cover 1.5–2.25, 2.625–3.375 and 3.75–4.5 units,
            // leaving gaps of 0.375 between them.
            PointF p3 = new PointF() { X = 1f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
            PointF p4 = new PointF() { X = 1f / UnrotatedWidth, Y = 2.25f / UnrotatedHeight };

            PointF p5 = new PointF() { X = 1f / UnrotatedWidth, Y = 2.625f / UnrotatedHeight };
            PointF p6 = new PointF() { X = 1f / UnrotatedWidth, Y = 3.375f / UnrotatedHeight };

            PointF p7 = new PointF() { X = 1f / UnrotatedWidth, Y = 3.75f / UnrotatedHeight };
            PointF p8 = new PointF() { X = 1f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };

            PointF p9 = new PointF() { X = 0.75f / UnrotatedWidth, Y = 3f / UnrotatedHeight };

            PointF p10 = new PointF() { X = 1f / UnrotatedWidth, Y = 1.875f / UnrotatedHeight };
            PointF p11 = new PointF() { X = 2f / UnrotatedWidth, Y = 1.875f / UnrotatedHeight };


            PointF p12 = new PointF() { X = 1f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            PointF p13 = new PointF() { X = 2f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            PointF p14 = new PointF() { X = 2f / UnrotatedWidth, Y = 4.125f / UnrotatedHeight };
            PointF p15 = new PointF() { X = 1f / UnrotatedWidth, Y = 4.125f / UnrotatedHeight };

            // p16 lies at the left edge at mid-height, where the gate pin sits at (0, 3). p17 and
            // p18 lie at X = 2, on the top and bottom edges where the drain and source pins sit.
            PointF p16 = new PointF() { X = 0f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            PointF p17 = new PointF() { X = 2f / UnrotatedWidth, Y = 0f / UnrotatedHeight };
            PointF p18 = new PointF() { X = 2f / UnrotatedWidth, Y = 6f / UnrotatedHeight };
            // The arrow tip is at X = 1.1 and its base runs across X = 1.4 from Y = 2.8 to 3.2.
            PointF ptri = new PointF() { X = 1.1f / UnrotatedWidth, Y = 3f / UnrotatedHeight };

            PointF ptr1 = new PointF() { X = 1.4f / UnrotatedWidth, Y = 2.8f / UnrotatedHeight };
            PointF ptr2 = new PointF() { X = 1.4f / UnrotatedWidth, Y = 3.2f / UnrotatedHeight };

            // These diode constants are already fractions of the symbol. X0 = 0.75 is 3 of the 4
            // units across.
            const float Y0 = 0.4f;
            const float diodeBarWidth = 0.3f;
            const float Y2 = 0.6f;
            const float X0 = 0.75f;

            PointF pp1p1 = new PointF() { Y = 1 - CH1, X = X0 };
            PointF pp1p2 = new PointF() { Y = 1 - CH1, X = 0.5f };

            PointF pp2p1 = new PointF() { Y = Y2, X = X0 };
            // The bar is diodeBarWidth wide and centred on X0, spanning 0.6 to 0.9 of the width.
            PointF pp2p2 = new PointF() { Y = Y2, X = X0 + diodeBarWidth / 2 };
            PointF pp2p3 = new PointF() { Y = Y2, X = X0 - diodeBarWidth / 2 };

            // The diode triangle has its base at Y2 and its apex at pp3p1 on Y0, and the bar
            // across Y0 lies on the side toward the top edge.
            PointF pp3p1 = new PointF() { Y = Y0, X = X0 };
            PointF pp3p2 = new PointF() { Y = Y0, X = X0 + diodeBarWidth / 2 };
            PointF pp3p3 = new PointF() { Y = Y0, X = X0 - diodeBarWidth / 2 };

            // The leads at X = 0.5 reach the vertical line at 2 of 4 units. At Y = 0.22 (1.32
            // units) that line runs from the top edge to the drain stub at 1.875 units. At Y =
            // 0.78 (4.68 units) it runs from p14 at 4.125 units to the bottom edge.
            PointF pp4p1 = new PointF() { Y = CH1, X = X0 };
            PointF pp4p2 = new PointF() { Y = CH1, X = 0.5f };

            Shapes = new List<IDeviceShape>
            {
                // Left wire
                new DeviceSegmentShape(p16, p9, this),

                // Gate
                new DeviceSegmentShape(p1, p2, this),

                // Channel segments
                new DeviceSegmentShape(p3, p4, this),
                new DeviceSegmentShape(p5, p6, this),
                new DeviceSegmentShape(p7, p8, this),

                // Drain connection
                new DeviceSegmentShape(p10, p11, this),
                new DeviceSegmentShape(p11, p17, this),

                // Source connection
                new DeviceSegmentShape(p12, p13, this),
                new DeviceSegmentShape(p13, p14, this),
                new DeviceSegmentShape(p15, p14, this),
                new DeviceSegmentShape(p18, p14, this),

                // Body diode
                new DeviceSegmentShape(pp1p1, pp2p1, this),
                new DeviceSegmentShape(pp2p2, pp2p3, this),
                new DeviceSegmentShape(pp2p3, pp3p1, this),
                new DeviceSegmentShape(pp2p2, pp3p1, this),
                new DeviceSegmentShape(pp3p3, pp3p2, this),
                new DeviceSegmentShape(pp3p1, pp4p1, this),
                new DeviceSegmentShape(pp1p1, pp1p2, this),
                new DeviceSegmentShape(pp4p1, pp4p2, this),

            };
            // The pins sit at (2, 0), (2, 6) and (0, 3), which match the wire ends p17, p18 and
            // p16.
            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth/2,0, SignalType.Electrical, "Drain", Direction.North, this, 1),
                new DevicePin(UnrotatedWidth/2,UnrotatedHeight, SignalType.Electrical, "Source", Direction.South, this, 1),

                // Gate pin
                new DevicePin(0, UnrotatedHeight/2, SignalType.Electrical, "Gate", Direction.West, this, 1)
            };

            // The triangle is kept in a local variable so that, after SetColors, its fill can be
            // set to the stroke color it then has.
            var triangle = new DeviceTriangleShape(ptri, ptr1, ptr2, this);
            Shapes.Add(triangle);

            SetColors(SignalType.Electrical);
            triangle.FillColor = triangle.StrokeColor;

            Scopes = new List<Scope>(); // No scopes
            Name.set_display_attributes(true, 3, 2, 3, 2, "");
            // These three calls differ only in the third argument, which is 0, 1 and 2, in the
            // same order as GetParameters.
            Spice_Netlist.set_display_attributes(false, 1, 0, 2, 1, "");
            VgsInit.set_display_attributes(false, 1, 1, 2, 1, "");
            VdsInit.set_display_attributes(false, 1, 2, 2, 1, "");
        }

        [Category("Spice Netlist"), DisplayName("Spice VDMOS model"), Description("Spice VDMOS model")]
        public partial TextParameter Spice_Netlist { get; set; }

        [Category("Initial Conditions"), DisplayName("Initial Vds Voltage [V]"), Description("Initial Vds Capacitor Voltage, in V")]
        public partial DoubleParameter VdsInit { get; set; }

        [Category("Initial Conditions"), DisplayName("Initial Vgs Voltage [V]"), Description("Initial Vgs Capacitor Voltage, in V")]
        public partial DoubleParameter VgsInit { get; set; }
    }
}
