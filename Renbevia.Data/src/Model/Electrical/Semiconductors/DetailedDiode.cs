/*
 * Describes a diode device whose behaviour comes from lookup tables: a forward voltage–current
 * table, a capacitance–reverse-voltage table and an initial capacitor voltage, which GetParameters
 * hands to the base class. The constructor draws the schematic symbol as six line segments in
 * coordinates normalised to a 6 by 2 box. It then puts the anode and cathode pins on the left and
 * right edges and sets display attributes and colors. Anode and Cathode read Pins by index, so
 * they depend on the order in which the constructor fills that list.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Semiconductors
{
    /// <summary>
    /// Piecewise Model Diode.
    /// </summary>
    public partial class DetailedDiode : Device
    {


        /// <summary>
        /// Model 
        /// </summary>
        public override string LibraryItemName { get => "Detailed Diode"; set { } }


        /// <summary>
        /// Model 
        /// </summary>
        public override ModelType ModelType => ModelType.PiecewiseLinearDiodeType;



        /// <summary>
        /// Builds a new list on each call, so a caller that adds to or removes from the result
        /// doesn't change which parameters the device holds.
        /// </summary>
        protected override List<ParameterBase> GetParameters()
        {
            return new()
            {
                Vf_If_Matrix,
                C_Vr_Matrix,
                Vinit
            };
        }

        /// <summary>
        /// Anode pin
        /// </summary>
        public DevicePin Anode => Pins[0];

        /// <summary>
        /// Cathode pin
        /// </summary>
        public DevicePin Cathode => Pins[1];

        public override string Prefix { get; set; } = "D";

        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        /// <inheritdoc/>
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        /// <summary>
        /// Capacitance vs. Reverse Voltage Matrix - Lookup table [Cj = f(Vr)]
        /// </summary>
        [ObservableParameter]
        [Category("Capacitance vs. Reverse Voltage")]
        [property: DisplayName("Capacitance vs. Reverse Voltage")]
        [Description("Capacitance [F] vs. Reverse Voltage [V]")]
        private DoubleMatrixParameter c_Vr_Matrix = "[0 160p; 1 160p]";

        /// <summary>
        /// Forward Voltage - Current Matrix − Lookup table [ID = f(VF)]
        /// </summary>
        [ObservableParameter]
        [Category("Forward Voltage - Current Matrix (Forward Characteristic)")]
        [property: DisplayName("Forward Voltage - Diode Current Matrix")]
        [Description("Forward Voltage [V] - Diode Current Matrix [A]")]
        private DoubleMatrixParameter vf_If_Matrix = "[-1 -1E-5; 0 0 ; 0.10 0.03; 0.80 0.04;0.89 0.18;0.95 0.59;1.04 2.19;1.35 9.24;1.77 20.03]";

        /// <summary>
        /// Initial Capacitor Voltage 
        /// </summary>
        [ObservableParameter]
        [Category("Initial Conditions")]
        [property: DisplayName("Initial Voltage [V]")]
        [Description("Initial Capacitor Voltage, in V")]
        private DoubleParameter vinit = 0.0;





        /// <inheritdoc/>
        public DetailedDiode()
        {
            SubcircuitInSolver = true;
            UnrotatedHeight = 2;
            UnrotatedWidth = 6;

            // Symbol geometry as fractions of the unrotated box: l and h are the x positions of
            // the anode-side bar and of the triangle tip with the cathode bar, and b is the bar
            // height. In the 6 by 2 box, l = 0.35 lies 2.1 units from the left, and each bar spans
            // y 0.1 to 0.9.
            float l = 0.35f;
            float b = 0.8f;
            float h = 0.65f;

            PointF A = new PointF() { X = 0, Y = 0.5f };
            PointF B = new PointF() { X = l, Y = 0.5f };
            PointF C = new PointF() { X = l, Y = 0.5f + b / 2 };
            PointF D = new PointF() { X = l, Y = 0.5f - b / 2 };
            PointF E = new PointF() { X = h, Y = 0.5f };
            PointF F = new PointF() { X = h, Y = 0.5f + b / 2 };
            PointF G = new PointF() { X = h, Y = 0.5f - b / 2 };
            PointF H = new PointF() { X = 1, Y = 0.5f };

            // A–B is the anode lead and C–D the vertical bar. D–E and C–E are the triangle's sides
            // meeting at E, G–F is the cathode bar through E, and E–H is the cathode lead to the
            // right edge.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(A, B, this),
                new DeviceSegmentShape(C, D, this),
                new DeviceSegmentShape(D, E, this),
                new DeviceSegmentShape(C, E, this),
                new DeviceSegmentShape(G, F, this),
                new DeviceSegmentShape(E, H, this),
            };

            // Pin positions are in box units, not fractions: (0, 1) and (6, 1) sit at the ends of
            // the A–B and E–H leads once their 0.5 height fraction is scaled by 2.
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, UnrotatedHeight / 2, SignalType.Electrical, "Anode", Direction.West, this, 1),
                new DevicePin(UnrotatedWidth, UnrotatedHeight / 2, SignalType.Electrical, "Cathode", Direction.East, this, 1)
            };

            Name.set_display_attributes(true, 2, -1, 2, 1, "");
            // Only the name passes true as the first argument. The three parameters differ only in
            // the third argument, 0, 1, 2, the same order in which GetParameters lists them.
            Vf_If_Matrix.set_display_attributes(false, 2, 0, 2, 1, "");
            C_Vr_Matrix.set_display_attributes(false, 2, 1, 2, 1, "");
            Vinit.set_display_attributes(false, 2, 2, 2, 1, "");

            SetColors(SignalType.Electrical);
            Scopes = new List<Scope>(); 
        }
    }



}
