/*
 * Models a separately excited DC machine as a circuit device with separate armature and field
 * windings, a rotating shaft and a rotor-angle output. The parameter fields below supply the
 * defaults, and GetParameters returns them in the order set by their PropertyOrder attributes. The
 * constructor runs in a fixed order. It first sets the unrotated size and builds the shape list,
 * then places the pins using that size. It then recolors particular shapes by their list index and
 * sets the display attributes and scopes. The pin accessors read Pins by position, so they depend
 * on the order of the constructor's pin list.
 */
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Electrical.Motors
{
    /// <summary>
    /// Separately excited DC machine.
    /// </summary>
    public partial class DCMachine : Device
    {
        /// <summary>
        /// The getter always returns the same library name and the setter ignores any value, so
        /// assigning this property never changes it.
        /// </summary>
        public override string LibraryItemName
        {
            get => "DC Machine";
            set { }
        }

        public override ModelType ModelType => ModelType.DCMachineType;

        /// <summary>
        /// Builds a new list on each call. It holds the seven machine constants and then the four
        /// initial conditions, matching PropertyOrder 0 to 10.
        /// </summary>
        protected override List<ParameterBase> GetParameters()
        {
            return [
                Ra, La, Rf, Lf, Laf, J, F, InitialSpeed, InitialPosition,
                InitialArmatureCurrent, InitialFieldCurrent
            ];
        }

        /// <summary>
        /// Each accessor indexes the list built in the constructor: 0 is armature plus, 1 armature
        /// minus, 2 field plus, 3 field minus, 4 the shaft and 5 the angle output. Reordering that
        /// list changes what every accessor returns.
        /// </summary>
        public DevicePin Pin_AP => Pins[0];
        public DevicePin Pin_AN => Pins[1];
        public DevicePin Pin_FP => Pins[2];
        public DevicePin Pin_FN => Pins[3];
        public DevicePin Pin_R => Pins[4];
        public DevicePin Pin_Angle => Pins[5];

        public override string Prefix { get; set; } = "DCM";

        /// <summary>
        /// Starts as an empty list, which the constructor replaces. Until then, indexing it through
        /// the pin accessors would throw.
        /// </summary>
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override List<Scope> Scopes { get; set; } = new List<Scope>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        /// <summary>
        /// Each parameter field is initialised from a plain double literal. Together these give a
        /// default machine with Ra = 1 Ohm, La = 0.01 H, Rf = 10 Ohm, Lf = 0.1 H, Laf = 0.1 H, J =
        /// 0.01 kg.m² and F = 0.001.
        /// </summary>
        [ObservableParameter] [Category("General")] [property: DisplayName("Ra - Armature Resistance [Ohm]")]
        [Description("Armature winding resistance [Ohm]")]
        [PropertyOrder(0)]
        private DoubleParameter ra = 1.0;

        [ObservableParameter] [Category("General")] [property: DisplayName("La - Armature Inductance [H]")]
        [Description("Armature winding inductance [H]")]
        [PropertyOrder(1)]
        private DoubleParameter la = 0.01;

        [ObservableParameter] [Category("General")] [property: DisplayName("Rf - Field Resistance [Ohm]")]
        [Description("Field winding resistance [Ohm]")]
        [PropertyOrder(2)]
        private DoubleParameter rf = 10.0;

        [ObservableParameter] [Category("General")] [property: DisplayName("Lf - Field Inductance [H]")]
        [Description("Field winding inductance [H]")]
        [PropertyOrder(3)]
        private DoubleParameter lf = 0.1;

        [ObservableParameter] [Category("General")] [property: DisplayName("Laf - Field-Armature Mutual Inductance [H]")]
        [Description("Field-armature mutual inductance [H]")]
        [PropertyOrder(4)]
        private DoubleParameter laf = 0.1;

        [ObservableParameter] [Category("General")] [property: DisplayName("J - Inertia [kg.m²]")]
        [Description("Combined rotor and load inertia [kg.m²]")]
        [PropertyOrder(5)]
        private DoubleParameter j = 0.01;

        [ObservableParameter] [Category("General")] [property: DisplayName("F - Friction Coefficient [N.m/(rad/s)]")]
        [Description("Viscous friction coefficient [N.m/(rad/s)]")]
        [PropertyOrder(6)]
        private DoubleParameter f = 0.001;

        /// <summary>
        /// All four initial conditions default to zero, so a new machine starts at rest with no
        /// current in either winding.
        /// </summary>
        [ObservableParameter] [Category("Initial Conditions")]
        [property: DisplayName("Initial Rotor Speed [rad/s]")]
        [Description("Initial rotor speed [rad/s]")] [PropertyOrder(7)]
        private DoubleParameter initialSpeed = 0;

        [ObservableParameter] [Category("Initial Conditions")]
        [property: DisplayName("Initial Rotor Position [rad]")]
        [Description("Initial mechanical rotor position [rad]")] [PropertyOrder(8)]
        private DoubleParameter initialPosition = 0;

        [ObservableParameter] [Category("Initial Conditions")]
        [property: DisplayName("Initial Armature Current [A]")]
        [Description("Initial armature current [A]")] [PropertyOrder(9)]
        private DoubleParameter initialArmatureCurrent = 0;

        [ObservableParameter] [Category("Initial Conditions")]
        [property: DisplayName("Initial Field Current [A]")] [Description("Initial field current [A]")]
        [PropertyOrder(10)]
        private DoubleParameter initialFieldCurrent = 0;

        public DCMachine()
        {
            SubcircuitInSolver = true;
            // Pins use grid units on this 8-wide by 10-tall frame, while shapes use fractions from
            // 0 to 1 of it. For example, the armature pins at y = 2 land at 2/10 = 0.2, where the
            // armature leads are drawn. The field pins at y = 7 land at 0.7, and the shaft pin at
            // y = 5 lands at the 0.5 knee.
            UnrotatedHeight = 10;
            UnrotatedWidth = 8;

            // The order of this list matters because the coloring code below picks shapes by
            // index. Index 4 is the torque knee, 5 the angle lead, 7 the rotor ellipse, 8 the "DC"
            // text and 9 the θ label. Inserting a shape before index 9 shifts those targets.
            Shapes =
            [
                // Armature winding left branch
                new DeviceSegmentShape(0, 0.18, 0.2, 0.2, this),

                // Armature winding right branch
                new DeviceSegmentShape(0.82, 1, 0.2, 0.2, this),

                // Field winding left branch
                new DeviceSegmentShape(0.0, 0.18, 0.7, 0.7, this),

                // Field winding right branch
                new DeviceSegmentShape(0.82, 1, 0.7, 0.7, this),

                // Knee connection from body to torque pin
                new DeviceSegmentShape(0.82, 1, 0.5, 0.5, this),

                // Vertical angle output lead
                new DeviceSegmentShape(0.5, 0.5, 0.88, 1, this),

                // Main DC machine body
                new DeviceRectangleShape(
                    new ValueTuple<double, double>(0.18, 0.12),
                    new ValueTuple<double, double>(0.82, 0.88),
                    this),

                // Rotor
                new DeviceEllipseShape(0.5, 0.5, 0.135, 0.108, this),
                new DeviceTextShape(new PointF(0.5f, 0.5f), 4f, "DC", this, 0.65f),
                new DeviceTextShape(new PointF(0.5f, 0.84f), 0.2f, "θ", this, 0.35f),
                new DeviceTextShape(new PointF(0.28f, 0.28f), 0.14f, "A+", this, 0.35f),
                new DeviceTextShape(new PointF(0.72f, 0.28f), 0.14f, "A-", this, 0.35f),
                new DeviceTextShape(new PointF(0.28f, 0.79f), 0.14f, "F+", this, 0.35f),
                new DeviceTextShape(new PointF(0.72f, 0.79f), 0.14f, "F-", this, 0.35f),

                // Field winding coil: first lead
                new DeviceSegmentShape(0.18, 0.32, 0.7, 0.7, this),

                // Field winding coil: four arcs
                new DeviceArcShape(0.32, 0.70, 0.41, 0.70, 0.045, 0.036, 0f,
                    ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.41, 0.70, 0.50, 0.70, 0.045, 0.036, 0f,
                    ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.50, 0.70, 0.59, 0.70, 0.045, 0.036, 0f,
                    ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.59, 0.70, 0.68, 0.70, 0.045, 0.036, 0f,
                    ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Small, this),

                // Field winding coil: final lead
                new DeviceSegmentShape(0.68, 0.82, 0.70, 0.70, this)
            ];

            // These pins are built after UnrotatedWidth and UnrotatedHeight are set, so the
            // east-side pins sit at x = 8. The angle pin sits at (4, 10), which maps to (0.5,
            // 1.0), the bottom end of the vertical angle lead.
            Pins =
            [
                // Armature plus
                new DevicePin(0, 2, SignalType.Electrical, "AP", Direction.West, this),

                // Armature minus
                new DevicePin(UnrotatedWidth, 2, SignalType.Electrical, "AN",
                    Direction.East, this),

                // Field plus
                new DevicePin(0, 7, SignalType.Electrical, "FP", Direction.West, this),

                // Field minus
                new DevicePin(UnrotatedWidth, 7, SignalType.Electrical, "FN",
                    Direction.East, this),

                // Mechanical rotor shaft
                new DevicePin(UnrotatedWidth, 5, SignalType.RotationalMechanical, "R",
                    Direction.East, this),

                // Rotor angle measurement
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight,
                    SignalType.ControlOut, "Angle", Direction.South, this)
            ];

            // All electrical pins and the main body use electrical graphics.
            SetColors(SignalType.Electrical);

            // Torque knee uses mechanical graphics.
            if (Shapes[4] is DeviceSegmentShape torqueKnee)
            {
                // Overrides the electrical color for the segment from the body edge to the shaft
                // pin. The type test means a shape of another type at this index is simply left
                // uncolored, with no error.
                torqueKnee.Color = DefaultColors.RotationalMechanicalDevice;
            }

            // Angle output lead uses control graphics.
            if (Shapes[5] is DeviceSegmentShape angleLead)
            {
                // The segment at index 5 runs from 0.88 down to 1 at x = 0.5, joining the body to
                // the angle pin.
                angleLead.Color = DefaultColors.ControlDevice;
            }

            // Angle label uses control graphics.
            if (Shapes[9] is DeviceTextShape angleLabel)
            {
                // Index 9 is the θ text, the fifth shape after the six segments and the
                // rectangle-ellipse pair, counted from zero.
                angleLabel.Color = DefaultColors.ControlDevice;
            }

            // Rotor uses mechanical graphics.
            if (Shapes[7] is DeviceEllipseShape rotor)
            {
                // Sets the fill color to null and uses the mechanical color for the outline only.
                rotor.FillColor = null;
                rotor.StrokeColor = DefaultColors.RotationalMechanicalDevice;
            }

            // Gives the device name display attributes that differ from those of every parameter
            // below.
            Name.set_display_attributes(true, 3, -1, 2, 1, "");

            // All eleven parameters from GetParameters receive identical arguments, so a parameter
            // added there needs a matching call here to be treated the same way.
            Ra.set_display_attributes(false, 0, 0, 1, 1, "");
            La.set_display_attributes(false, 0, 0, 1, 1, "");
            Rf.set_display_attributes(false, 0, 0, 1, 1, "");
            Lf.set_display_attributes(false, 0, 0, 1, 1, "");
            Laf.set_display_attributes(false, 0, 0, 1, 1, "");
            J.set_display_attributes(false, 0, 0, 1, 1, "");
            F.set_display_attributes(false, 0, 0, 1, 1, "");
            InitialSpeed.set_display_attributes(false, 0, 0, 1, 1, "");
            InitialPosition.set_display_attributes(false, 0, 0, 1, 1, "");
            InitialArmatureCurrent.set_display_attributes(false, 0, 0, 1, 1, "");
            InitialFieldCurrent.set_display_attributes(false, 0, 0, 1, 1, "");

            // The two branch-current scopes carry indices 0 and 1 for the armature and field
            // currents. The torque scope is created without such an index.
            Scopes.Add(new Scope("Armature current", ScopeType.BranchCurrent, false, 0));
            Scopes.Add(new Scope("Field current", ScopeType.BranchCurrent, false, 1));
            Scopes.Add(new Scope("Te", ScopeType.RotationalMechanicalTorque, false));
        }
    }
}
