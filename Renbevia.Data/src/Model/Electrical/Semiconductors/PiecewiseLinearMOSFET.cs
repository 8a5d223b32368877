/*
 * Describes a three-pin MOSFET device defined by lookup tables and scalar parameters. The transfer
 * and output characteristics are each paired with the fixed bias they apply at, alongside input,
 * output and reverse-transfer capacitances, a body diode table and a gate resistance. The
 * constructor builds the schematic symbol from grid-unit points scaled into a 4 by 6 box, adds a
 * separately placed body diode and a filled arrowhead, and puts the drain, source and gate pins at
 * the ends of the symbol's leads. Drain, Source and Gate read Pins by index, so they rely on the
 * order set there.
 */
using Renbevia.Data;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Semiconductors
{
    /// <summary>
    /// Piecewise Linear MOSFET SimulationSubmodel 
    /// </summary>
    public class PiecewiseLinearMosfet : Device
    {

        /// <summary>
        /// Model 
        /// </summary>
        public override string LibraryItemName { get => "Piecewise Linear MOSFET"; set { } }


        /// <summary>
        /// Model 
        /// </summary>
        public override ModelType ModelType => ModelType.PiecewiseLinearMosfetType;

        /// <inheritdoc/>
        public override List<Scope> Scopes { get; set; }

        /// <summary>
        /// Drain pin
        /// </summary>
        public DevicePin Drain => Pins[0];

        /// <summary>
        /// Source pin
        /// </summary>
        public DevicePin Source => Pins[1];

        /// <summary>
        /// Gate pin
        /// </summary>
        public DevicePin Gate => Pins[2];

        public override string Prefix { get; set; } = "T";

        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        /// <summary>
        /// NotMapped keeps these parameter properties out of Entity Framework's column mapping, and
        /// PropertyOrder values 1 to 9 fix the order in which the property grid shows them.
        /// </summary>
        [Category("Gate Internal Resistance")]
        [DisplayName("Rg [Ohm]")]
        [Description("Gate Internal Resistance value, in Ohm")]
        [global::System.Windows.Controls.WpfPropertyGrid.PropertyOrder(1)]
        [NotMapped]
        public DoubleParameter Rg { get; set; } = 2.5;


        /// <summary>
        /// Id against Vgs as rows of value pairs. The default gives no current up to Vgs = 2 V and
        /// reaches 700.80 A at 7.92 V, all at the drain-source voltage held in VgsIdMatrix_Vds.
        /// </summary>
        [Category("Transfer Characteristic ")]
        [DisplayName("Transfer Characteristic Id[A] vs Vgs[A]")]
        [Description("Drain-Source Current [A] vs Gate-Source Voltage [V]")]
        [global::System.Windows.Controls.WpfPropertyGrid.PropertyOrder(2)]
        [NotMapped]
        public DoubleMatrixParameter VgsIdMatrix { get; set; } = "[0.00 0; 2.00 0; 3.08 0.70; 4.00 11.48; 4.68 31.69; 5.28 69.02; 5.63 100.28; 6.11 161.77; 6.61 252.46; 7.17 399.57; 7.63 569.83; 7.92 700.80]";

        /// <summary>
        /// Bias at which VgsIdMatrix applies; the string default sets it to 20 V.
        /// </summary>
        [Category("Transfer Characteristics")]
        [DisplayName("Transfer Characteristics Vds [V]")]
        [Description("Vds value corresponding to the Id vs vds data")]
        [global::System.Windows.Controls.WpfPropertyGrid.PropertyOrder(3)]
        [NotMapped]
        public DoubleParameter VgsIdMatrix_Vds { get; set; } = "20";



        /// <summary>
        /// Id against Vds at the gate voltage in VdsIdMatrix_Vgs; the default climbs from 0 A at 0
        /// V to 900 A at 2.31 V.
        /// </summary>
        [Category("Output Characteristics")]
        [DisplayName("Output Characteristics Id[A] vs Vds[V]")]
        [Description("Drain-Source Current [A] vs Drain-Source Voltage [V]")]
        [global::System.Windows.Controls.WpfPropertyGrid.PropertyOrder(4)]
        [NotMapped]
        public DoubleMatrixParameter VdsIdMatrix { get; set; } = "[0.00 0; 0.26 112.04; 0.48 205.61; 0.78 326.27; 1.29 529.41; 1.88 751.03; 2.31 900.00]";


        /// <summary>
        /// Gate bias for VdsIdMatrix, 15 V by default.
        /// </summary>
        [Category("Output Characteristics")]
        [DisplayName("Output Characteristics Vgs [V]")]
        [Description("Vgs value corresponding to the Id vs Vds data")]
        [global::System.Windows.Controls.WpfPropertyGrid.PropertyOrder(5)]
        [NotMapped]
        public DoubleParameter VdsIdMatrix_Vgs { get; set; } = "15";


        /// <summary>
        /// Though labelled as functions of Vds, the three capacitances default to a single value
        /// each, 38 nF, 1.5 nF and 90 pF, rather than a table.
        /// </summary>
        [Category("Capacitance")]
        [DisplayName("Input Capacitance Ciss[F] vs Vds[V]")]
        [Description("Input Capacitance, in F")]
        [global::System.Windows.Controls.WpfPropertyGrid.PropertyOrder(6)]
        [NotMapped]
        public DoubleMatrixParameter Ciss { get; set; } = "38n";

        [Category("Capacitance")]
        [DisplayName("Output Capacitance Coss[F] vs Vds[V]")]
        [Description("Output Capacitance, in F")]
        [global::System.Windows.Controls.WpfPropertyGrid.PropertyOrder(7)]
        [NotMapped]
        public DoubleMatrixParameter Coss { get; set; } = "1.5n";


        [Category("Capacitance")]
        [DisplayName("Reverse Transfer Capacitance Crss[F] vs Vds[V]")]
        [Description("Reverse Transfer Capacitance, in F")]
        [global::System.Windows.Controls.WpfPropertyGrid.PropertyOrder(8)]
        [NotMapped]
        public DoubleMatrixParameter Crss { get; set; } = "90p";

        /// <summary>
        /// Same default rows as DetailedDiode's forward table, here read as source-drain voltage
        /// against source current.
        /// </summary>
        [Category("Body Diode")]
        [DisplayName("Body Diode Characteristics Isd[A] vs Vsd[V]")]
        [Description("Source Drain current vs Source-Drain Voltage (Body Diode)")]
        [global::System.Windows.Controls.WpfPropertyGrid.PropertyOrder(9)]
        [NotMapped]
        public DoubleMatrixParameter Vsd_Is_BodyDiodeMatrix { get; set; } = "[-1 -1E-5; 0 0; 0.10 0.03; 0.80 0.04; 0.89 0.18; 0.95 0.59; 1.04 2.19; 1.35 9.24; 1.77 20.03]";



        /// <inheritdoc/>
        public PiecewiseLinearMosfet()
        {
            SubcircuitInSolver = true;
            // Flagged deprecated, as Thyristor_Deprecated is.
            Deprecated = true;
            UnrotatedHeight = 6;
            UnrotatedWidth = 4;
            // Each point from A to q2 is written in grid units and divided by the box size, so C =
            // (1 / 4, 1.5 / 6) = (0.25, 0.25) as a fraction.
            PointF A = new PointF() { X = 0.75f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
            PointF B = new PointF() { X = 0.75f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };
            PointF C = new PointF() { X = 1f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
            // C–D, E–F and G–H form three channel segments on x = 1, with gaps at y 2.25–2.625 and
            // 3.375–3.75. J, L and O branch off the top, middle and bottom segment.
            PointF D = new PointF() { X = 1f / UnrotatedWidth, Y = 2.25f / UnrotatedHeight };
            PointF E = new PointF() { X = 1f / UnrotatedWidth, Y = 2.625f / UnrotatedHeight };
            PointF F = new PointF() { X = 1f / UnrotatedWidth, Y = 3.375f / UnrotatedHeight };
            PointF G = new PointF() { X = 1f / UnrotatedWidth, Y = 3.75f / UnrotatedHeight };
            PointF H = new PointF() { X = 1f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };
            PointF I = new PointF() { X = 0.75f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            PointF J = new PointF() { X = 1f / UnrotatedWidth, Y = 1.875f / UnrotatedHeight };
            PointF K = new PointF() { X = 2f / UnrotatedWidth, Y = 1.875f / UnrotatedHeight };
            PointF L = new PointF() { X = 1f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            PointF M = new PointF() { X = 2f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            PointF N = new PointF() { X = 2f / UnrotatedWidth, Y = 4.125f / UnrotatedHeight };
            PointF O = new PointF() { X = 1f / UnrotatedWidth, Y = 4.125f / UnrotatedHeight };
            PointF P = new PointF() { X = 0f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            PointF Q = new PointF() { X = 2f / UnrotatedWidth, Y = 0f / UnrotatedHeight };
            PointF R = new PointF() { X = 2f / UnrotatedWidth, Y = 6f / UnrotatedHeight };
            // Arrowhead on the L–M connection, its tip q at x = 1.1 just right of the channel line
            // and its base at x = 1.4 spanning y 2.8 to 3.2.
            var q = new PointF() { X = 1.1f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            var q1 = new PointF() { X = 1.4f / UnrotatedWidth, Y = 2.8f / UnrotatedHeight };
            var q2 = new PointF() { X = 1.4f / UnrotatedWidth, Y = 3.2f / UnrotatedHeight };

            float triangleHeight = 0.4f;
            float triangleWidth = 0.3f;

            // The body diode points are already fractions and are not divided. s = 0.75 puts the
            // diode 3 units across. H2 = 0.22 gives horizontal links at y = 0.78 and 0.22 that run
            // back to x = 0.5, the 2-unit drain-source line.
            float diodeBarY = 0.6f;
            float s = 0.75f;
            float H2 = 0.22f;
            PointF A2 = new PointF() { Y = (1f - H2), X = s };
            PointF B2 = new PointF() { Y = (1f - H2), X = 0.5f };

            // Bar C3–C4 at y = 0.6 is the triangle's base, and D4–D3 at y = 0.4 is the bar at its
            // tip D2. The triangle therefore points from the source side up toward the drain side.
            PointF C2 = new PointF() { Y = diodeBarY, X = s };
            PointF C3 = new PointF() { Y = diodeBarY, X = s + triangleWidth / 2 };
            PointF C4 = new PointF() { Y = diodeBarY, X = s - triangleWidth / 2 };

            PointF D2 = new PointF() { Y = triangleHeight, X = s };
            PointF D3 = new PointF() { Y = triangleHeight, X = s + triangleWidth / 2 };
            PointF D4 = new PointF() { Y = triangleHeight, X = s - triangleWidth / 2 };
            PointF E2 = new PointF() { Y = H2, X = s };
            PointF F2 = new PointF() { Y = H2, X = 0.5f };

            // The text shape reads Name through a lambda, so it yields whatever the name is when
            // evaluated, not the value at construction.
            Shapes = new List<IDeviceShape>()
            {
                /*** GATE ***/
                new DeviceSegmentShape(P, I, this),
                new DeviceSegmentShape(A, B, this),
                /**  Rg ***/
                new DeviceSegmentShape(A, C, this),
                new DeviceSegmentShape(C, D, this),
                new DeviceSegmentShape(E, F, this),
                new DeviceSegmentShape(F, G, this),
                new DeviceSegmentShape(G, H, this),
                new DeviceSegmentShape(J, K, this),
                new DeviceSegmentShape(K, Q, this),                 // Top Drain 
                new DeviceSegmentShape(L, M, this),                  // Horizontal Gate
                /**** Source ****/
                new DeviceSegmentShape(M, N, this),
                new DeviceSegmentShape(O, N, this),
                new DeviceSegmentShape(R, N, this),
                /***** Gate Triangle ******/ 
                new DeviceSegmentShape(A2, C2, this),
                new DeviceSegmentShape(C3, C4, this),
                new DeviceSegmentShape(C4, D2, this),
                new DeviceSegmentShape(C3, D2, this), 
                new DeviceSegmentShape(D4, D3, this),
                new DeviceSegmentShape(D2, E2, this),
                new DeviceSegmentShape(A2, B2, this), 
                new DeviceSegmentShape(E2, F2, this),
                new DeviceTextShape(new PointF() { X = 1, Y = 0.5f }, 3, () => Name, this, 0.65f)
            };


            // Drain at (2, 0), source at (2, 6) and gate at (0, 3) coincide with Q, R and P once
            // their fractions are scaled back by 4 and 6.
            Pins = new List<DevicePin>()
            {
                new DevicePin(UnrotatedWidth / 2, 0, SignalType.Electrical, "Drain", Direction.North, this, 1),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "Source", Direction.South, this, 1),
                new DevicePin(0, UnrotatedHeight / 2, SignalType.Electrical, "Gate", Direction.West, this, 1)
            };
       

            // The arrowhead is added after the list is built and before SetColors runs. Its fill
            // is then copied from its stroke color, so it draws solid.
            var triangle = new DeviceTriangleShape(q, q1, q2, this);
            Shapes.Add(triangle); 


            SetColors(SignalType.Electrical);
            triangle.FillColor = triangle.StrokeColor; 
            Scopes = new List<Scope>();
        }
    }

}
