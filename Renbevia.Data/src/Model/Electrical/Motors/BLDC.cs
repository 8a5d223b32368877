/*
 * Models a three-phase brushless DC motor as a schematic device with its drawn symbol, its pins,
 * its editable parameters and one torque scope channel. The constructor builds 13 base shapes and
 * 5 pins in a fixed order, then adjusts colours by index. It then calls UpdateShape, which appends
 * or removes an optional neutral pin N and its two shapes from the ExposeNeutralPoint flag. The
 * partial change hooks keep that layout and the inductance-table metadata in step as parameters
 * are edited, and GetParameters hands the parameter set to the base Device.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Renbevia.Data.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json.Serialization;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Electrical.Motors
{
    public partial class BLDC : Device
    {
        /// <summary>
        /// The getter always returns the same constant, and the setter discards any assigned value,
        /// so the name can't be changed through this property.
        /// </summary>
        public override string LibraryItemName
        {
            get => "Brushless DC Motor (BLDC)";
            set { }
        }

        public override ModelType ModelType => ModelType.BLDCType;

        public override string Prefix { get; set; } = "BLDC";

        /// <summary>
        /// This starts empty and the constructor replaces it, so the Pin_ accessors below are valid
        /// only after construction.
        /// </summary>
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override List<Scope> Scopes { get; set; } = new List<Scope>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        /// <summary>
        /// These accessors index by position, so they depend on the pin order the constructor
        /// builds: A, B, C, R, Angle, then N only when appended.
        /// </summary>
        public DevicePin Pin_A => Pins[0];
        public DevicePin Pin_B => Pins[1];
        public DevicePin Pin_C => Pins[2];
        public DevicePin Pin_R => Pins[3];
        public DevicePin Pin_Angle => Pins[4];
        /// <summary>
        /// Index 5 exists only while the neutral point is exposed; otherwise the list holds five
        /// pins and List indexing throws ArgumentOutOfRangeException.
        /// </summary>
        public DevicePin Pin_N => Pins[5];

        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("Rs - Stator Resistance [Ohm]")]
        [property: Description("Stator Winding Resistance [Ohm]")]
        [property: PropertyOrder(0)]
        private DoubleParameter rs = 4;

        /// <summary>
        /// Passed to MotorInductanceTableHelper together with both the Ld/Lq and the 2D table
        /// parameters, so a change here re-runs that helper.
        /// </summary>
        [ObservableParameter]
        [property: Category("General")]
        [property: Description("use 2D inductance table")]
        [property: DisplayName("use 2D inductance table")]
        [property: PropertyOrder(1)]
        private BoolParameter use2DTable = false;

        /// <summary>
        /// The default is three rows of two columns, and its first column (0.01, 40, 100) matches
        /// the default Id and Iq values.
        /// </summary>
        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("Ld - Direct Axis Inductance [H]")]
        [property: Description("Stator d-axis inductance")]
        [property: PropertyOrder(5)]
        private DoubleMatrixParameter ld = "[0.01 0.05; 40 0.05; 100 0.025]";

        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("Lq - Quadratic Axis Inductance [H]")]
        [property: Description("Stator q-axis inductance")]
        [property: PropertyOrder(6)]
        private DoubleMatrixParameter lq = "[0.01 0.005; 40 0.005; 100 0.0025]";

        /// <summary>
        /// The default is a 3×3 table, one entry for each pair of the three default Id and three
        /// default Iq values.
        /// </summary>
        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("Ld - d-axis Inductance Look-up Table")]
        [property: Description("Look-up Table")]
        [property: PropertyOrder(5)]
        public DoubleMatrixParameter ld_2D = "[0.05 0.05 0.025; 0.05 0.05 0.025; 0.05 0.05 0.025]";

        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("Lq - q-axis Inductance Look-up Table")]
        [property: Description("Look-up Table")]
        [property: PropertyOrder(6)]
        public DoubleMatrixParameter lq_2D = "[0.005 0.005 0.005; 0.005 0.005 0.005; 0.025 0.025 0.025]";

        /// <summary>
        /// Changing this value re-runs the inductance metadata helper through OnIdParameterChanged.
        /// </summary>
        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("Id - d-axis Input Current Values")]
        [property: Description("d-axis Input Current Values")]
        [property: PropertyOrder(3)]
        [property: Browsable(true)]
        public DoubleArrayParameter id = "[0.01 40 100]";

        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("Iq - q-axis Input Current Values")]
        [property: Description("q-axis Input Current Values")]
        [property: PropertyOrder(4)]
        [property: Browsable(true)]
        public DoubleArrayParameter iq = "[0.01 40 100]";

        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("Ke - Back-EMF Constant [V/(rad/sec)]")]
        [property: Description("Back-EMF Constant [V/(rad/sec)]")]
        [property: PropertyOrder(7)]
        private DoubleParameter ke = 100;

        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("J - Rotor Inertia [kg.m²]")]
        [property: Description("Rotor Inertia [kg.m²]")]
        [property: PropertyOrder(8)]
        private DoubleParameter j = 0.01;

        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("B - Rotor Friction Coefficient [N.m/(rad/s)]")]
        [property: Description("Rotor Friction Coefficient [N.m/(rad/s)]")]
        [property: PropertyOrder(9)]
        private DoubleParameter b = 0.01;

        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("Rotor Initial Speed [rad/s]")]
        [property: Description("Rotor Initial Speed [rad/s]")]
        [property: PropertyOrder(10)]
        private DoubleParameter initialSpeed = 0;

        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("Initial Current [A]")]
        [property: Description("Initial Current Vector [IA IB IC]")]
        [property: PropertyOrder(11)]
        private DoubleArrayParameter initialCurrent = "[0.0 0.0 0.0]";

        [ObservableParameter]
        [property: Category("General")]
        [property: DisplayName("NPP - Poles pairs")]
        [property: Description("Number of pole pairs")]
        [property: PropertyOrder(12)]
        private IntParameter nPP = 4;

        /// <summary>
        /// Toggling this adds or removes the N pin and its two shapes through
        /// OnExposeNeutralPointParameterChanged and UpdateShape.
        /// </summary>
        [ObservableParameter]
        [property: Category("General")]
        [property: Description("Neutral Point")]
        [property: DisplayName("Neutral Point")]
        [property: PropertyOrder(13)]
        private BoolParameter exposeNeutralPoint = false;

        public BLDC()
        {
            SubcircuitInSolver = true;

            UnrotatedHeight = 8;
            UnrotatedWidth = 8;

            // Shapes 0 to 2 are the left phase leads at heights 0.25, 0.5 and 0.75, and 3 and 4
            // are the right leads for R and Angle. Index 12 is the θ label. The colour overrides
            // below address these indices, so inserting a shape earlier shifts them.
            Shapes = new List<IDeviceShape>
            {
                new DeviceSegmentShape(0, 0.1, 0.25, 0.25, this),
                new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
                new DeviceSegmentShape(0, 0.1, 0.75, 0.75, this),
                new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),
                new DeviceSegmentShape(0.9, 1, 0.75, 0.75, this),
                new DeviceRectangleShape((0.1,0.1), (0.9,0.9), this),
                new DeviceEllipseShape(0.5,0.5, 0.21, 0.21, this),
                new DeviceEllipseShape(0.5,0.5, 0.25, 0.25, this),
                new DeviceTextShape((0.5,0.5),10, "BLDC",this, 0.65f),
                new DeviceTextShape((0.15,0.25),0.5f, "a",this, 0.65f),
                new DeviceTextShape((0.15,0.5),0.5f, "b",this, 0.65f),
                new DeviceTextShape((0.15,0.75),0.5f, "c",this, 0.65f),
                new DeviceTextShape((0.85,0.75),0.5f, "θ",this, 0.65f)
            };

            // Pin positions are in units of the 8×8 body, so y = 2, 4, 6 line up with the lead
            // shapes at 0.25, 0.5 and 0.75 of the height.
            Pins = new List<DevicePin>
            {
                new DevicePin(0, 2, SignalType.Electrical, "A", Direction.West, this),
                new DevicePin(0, 4, SignalType.Electrical, "B", Direction.West, this),
                new DevicePin(0, 6, SignalType.Electrical, "C", Direction.West, this),
                new DevicePin(UnrotatedWidth, 4, SignalType.RotationalMechanical, "R", Direction.East, this),
                new DevicePin(UnrotatedWidth, 6, SignalType.ControlOut, "Angle", Direction.East, this)
            };

            SetColors(SignalType.Electrical);

            // These overrides run after SetColors(Electrical) and recolour only the right-hand
            // mechanical and control elements and the two circles.
            if (Shapes[3] is DeviceSegmentShape Shape3)
                Shape3.Color = DefaultColors.RotationalMechanicalDevice;
            if (Shapes[4] is DeviceSegmentShape Shape4)
                Shape4.Color = DefaultColors.ControlDevice;
            if (Shapes[6] is DeviceEllipseShape Shape6)
            {
                // Clearing the fill leaves only the outline, so the inner circle gets a
                // mechanical-coloured stroke.
                Shape6.FillColor = null;
                Shape6.StrokeColor = DefaultColors.RotationalMechanicalDevice;
            }
            if (Shapes[7] is DeviceEllipseShape Shape7)
                Shape7.FillColor = null;
            if (Shapes[12] is DeviceTextShape Shape12)
                Shape12.Color = DefaultColors.ControlDevice;

            // Crear Parámetros
            Name.set_display_attributes(true, 3, -1, 2, 1, "");
            Rs.set_display_attributes(false, 0, 0, 1, 1, "");
            Ld.set_display_attributes(false, 0, 0, 1, 1, "");
            Lq.set_display_attributes(false, 0, 0, 1, 1, "");
            Ld_2D.set_display_attributes(false, 0, 0, 1, 1, "");
            Lq_2D.set_display_attributes(false, 0, 0, 1, 1, "");
            Ke.set_display_attributes(false, 0, 0, 1, 1, "");
            J.set_display_attributes(false, 0, 0, 1, 1, "");
            B.set_display_attributes(false, 0, 0, 1, 1, "");
            InitialSpeed.set_display_attributes(false, 0, 0, 1, 1, "");
            InitialCurrent.set_display_attributes(false, 0, 0, 1, 1, "");
            NPP.set_display_attributes(false, 0, 0, 1, 1, "");
            ExposeNeutralPoint.set_display_attributes(false, 0, 0, 1, 1, "");
            // Runs once all parameter fields are set, so the helper gets their default values.
            UpdateInductanceMetadata();

            // Indicar un canal para el scope
            Scopes.Add(new Scope("Te", ScopeType.RotationalMechanicalTorque));

            // With the default false flag and exactly 13 shapes and 5 pins, this call removes
            // nothing and clears Footprint.
            UpdateShape();
        }

        private void UpdateInductanceMetadata()
        {
            // Passes the flag, both plain inductance parameters, both 2D tables and the Id and Iq
            // axes together in one call.
            MotorInductanceTableHelper.Update(Use2DTable, Ld, Lq, Ld_2D, Lq_2D, Id, Iq);
        }

        /// <summary>
        /// The neutral items are always the last two shapes and the last pin, and removal relies on
        /// that. If anything is appended after them, the wrong items would be removed.
        /// </summary>
        private void UpdateShape()
        {
            if (ExposeNeutralPoint.Get())
            {
                // Neutral shapes and pin are already present; nothing to add.
                if (Pins.Count > 5)
                {
                    return;
                }

                Shapes.Add(new DeviceTextShape((0.85, 0.25), 0.5f, "n", this, 0.65f));
                Shapes.Add(new DeviceSegmentShape(0.9, 1, 0.25, 0.25, this));
                Pins.Add(new DevicePin(UnrotatedWidth, 2, SignalType.Electrical, "N", Direction.East, this));
                // The two appended shapes are now the last two entries, so Count - 2 is the n
                // label and Count - 1 is its lead segment.
                if (Shapes[Shapes.Count - 2] is DeviceTextShape last2)
                    last2.Color = DefaultColors.ElectricalDevice;
                if (Shapes[Shapes.Count - 1] is DeviceSegmentShape last)
                    last.Color = DefaultColors.ElectricalDevice;
            }
            else
            {
                // More than the 13 base shapes means the neutral label and segment are present.
                // The loop removes exactly two, matching the two added above.
                if (Shapes.Count > 13)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        Shapes.RemoveAt(Shapes.Count - 1);
                    }
                }
                if (Pins.Count > 5)
                {
                    Pins.RemoveAt(Pins.Count - 1);
                }
            }
            // Reached after adding the neutral items or after the hide branch, whether or not that
            // branch removed anything.
            Footprint = null;
        }

        protected override List<ParameterBase> GetParameters()
        {
            // Returns 15 parameters. Name is not included, and the order here differs from the
            // PropertyOrder values used for display.
            return new List<ParameterBase>
            {
                Rs, Ld, Lq, Ld_2D, Lq_2D, Ke, J, B, InitialSpeed, InitialCurrent, NPP, ExposeNeutralPoint, Use2DTable, Id, Iq
            };
        }

        partial void OnExposeNeutralPointParameterChanged(BoolParameter value)
        {
            // Rebuilds the pin and shape layout each time the flag changes. The count checks in
            // UpdateShape make repeated values harmless.
            UpdateShape();
        }

        partial void OnIdParameterChanged(DoubleArrayParameter value)
        {
            // Id and Iq are the axes of the 2D tables, so the metadata is refreshed when either
            // one changes.
            UpdateInductanceMetadata();
        }

        partial void OnIqParameterChanged(DoubleArrayParameter value)
        {
            UpdateInductanceMetadata();
        }

        partial void OnUse2DTableParameterChanged(BoolParameter value)
        {
            UpdateInductanceMetadata();
        }
    }
}
