using CommunityToolkit.Mvvm.ComponentModel;
using Renbevia.Data.Drawing;
using System.ComponentModel;

namespace Renbevia.Data.Model.Electrical.Probes
{
    /// <summary>
    /// Represents a three-phase power probe control device that measures active power (P), reactive power (Q), and apparent power (S) from an electrical input.
    /// </summary>
    public partial class PowerProbe3Phases : ControlDevice
    {
        #region Fields

        /// <summary>
        /// Frequency of the fundamental in Hertz
        /// </summary>
        [ObservableParameter]
        private DoubleParameter frequency = 60.0;

        #endregion Fields
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PowerProbe3Phases class.
        /// Sets up the device shapes, pins, scopes, and parameters for 3-phase power measurement (Active power P, Reactive power Q, Apparent power S).
        /// </summary>
        public PowerProbe3Phases()
            : base()
        {
            SubcircuitInSolver = true;
            // The square 8×8 body spaces three phase pins and three outputs evenly at 2, 4 and 6.
            UnrotatedHeight = 8;
            UnrotatedWidth = 8;

            // Coordinates are fractions of the unrotated body: three leads on each side and three
            // output stubs along the bottom.
            Shapes = new List<IDeviceShape>
            {
                new DeviceSegmentShape(0, 0.1, 0.25, 0.25, this),
                new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
                new DeviceSegmentShape(0, 0.1, 0.75, 0.75, this),
                new DeviceSegmentShape(1, 0.9, 0.25, 0.25, this),
                new DeviceSegmentShape(1, 0.9, 0.5, 0.5, this),
                new DeviceSegmentShape(1, 0.9, 0.75, 0.75, this),
                new DeviceSegmentShape(0.25, 0.25, 0.9, 1, this),
                new DeviceSegmentShape(0.5, 0.5, 0.9, 1, this),
                new DeviceSegmentShape(0.75, 0.75, 0.9, 1, this),
                new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
                new DeviceTextShape((0.5, 0.5), 10, "Power 3Ph", this, 0.65f),
                new DeviceTextShape((0.25, 0.8), 0.5f, "P", this, 0.65f),
                new DeviceTextShape((0.5, 0.8), 0.5f, "Q", this, 0.65f),
                new DeviceTextShape((0.75, 0.8), 0.5f, "S", this, 0.65f),
            };

            // Dividing each pin's grid position by 8 gives its shape fraction: y=2, 4 and 6 give
            // 0.25, 0.5 and 0.75, and the output pins at x=2, 4 and 6 meet the bottom stubs at the
            // same fractions. Resizing the body means changing both the pins and the shapes.
            Pins = new List<DevicePin>
            {
                new DevicePin(0, 2, SignalType.Electrical, "L_A", Direction.West, this),
                new DevicePin(0, 4, SignalType.Electrical, "L_B", Direction.West, this),
                new DevicePin(0, 6, SignalType.Electrical, "L_C", Direction.West, this),
                new DevicePin(UnrotatedWidth, 2, SignalType.Electrical, "R_A", Direction.East, this),
                new DevicePin(UnrotatedWidth, 4, SignalType.Electrical, "R_B", Direction.East, this),
                new DevicePin(UnrotatedWidth, 6, SignalType.Electrical, "R_C", Direction.East, this),
                new DevicePin(2, UnrotatedHeight, SignalType.ControlOut, "P", Direction.South, this),
                new DevicePin(4, UnrotatedHeight, SignalType.ControlOut, "Q", Direction.South, this),
                new DevicePin(6, UnrotatedHeight, SignalType.ControlOut, "S", Direction.South, this)
            };

            // Each scope index counts the output pins after the six electrical pins: 0 is P at
            // Pins[6], 1 is Q at Pins[7] and 2 is S at Pins[8]. This three-phase probe has no PF
            // output.
            Scopes = new()
            {
                new("P", ScopeType.ControlOutValue, false, 0),
                new("Q", ScopeType.ControlOutValue, false, 1),
                new("S", ScopeType.ControlOutValue, false, 2)
            };

            // The three positive-pin markers sit just above each L-side phase pin, which are at 2,
            // 4 and 6 over height 8 (0.25, 0.5 and 0.75). Each marker is placed about 0.07 above
            // its pin.
            AddPositivePinFlag(new(0.03f, 0.18f), SignalType.Electrical);
            AddPositivePinFlag(new(0.03f, 0.43f), SignalType.Electrical);
            AddPositivePinFlag(new(0.03f, 0.68f), SignalType.Electrical);
            // SetColors runs after the shapes are built and makes them all electrical coloured,
            // including the bottom output stubs, because no control recolouring follows here.
            SetColors(SignalType.Electrical);

            // This block's name field uses 3 for its second argument, where the single-phase probe
            // uses 1.
            Name.set_display_attributes(true, 3, -1, 2, 1, string.Empty);
            Frequency.set_display_attributes(false, 2, 2, 2, 1, string.Empty);
            SamplingTime.set_display_attributes(false, 2, 3, 2, 1, string.Empty);
        }
        #endregion Constructors

        #region Properties

        /// <inheritdoc/>
        public override string LibraryItemName { get => "Power Probe (3 Phases)"; set { } }
        /// <inheritdoc/>
        public override ModelType ModelType => ModelType.PowerProbe3PhaseType;

        /// <inheritdoc/>
        protected override List<ParameterBase> GetParameters() => new()
        {
            Frequency, SamplingTime,
        };

        /// <summary>
        /// Phase A positive electrical pin
        /// </summary>
        public DevicePin Pin_LA => Pins[0];

        /// <summary>
        /// Phase B positive electrical pin
        /// </summary>
        public DevicePin Pin_LB => Pins[1];

        /// <summary>
        /// Phase C positive electrical pin
        /// </summary>
        public DevicePin Pin_LC => Pins[2];
        /// <summary>
        /// Phase A negative electrical pin
        /// </summary>
        public DevicePin Pin_RA => Pins[3];
        /// <summary>
        /// Phase B negative electrical pin
        /// </summary>
        public DevicePin Pin_RB => Pins[4];
        /// <summary>
        /// Phase C negative electrical pin
        /// </summary>
        public DevicePin Pin_RC => Pins[5];
        /// <summary>
        /// P control output pin
        /// </summary>
        public DevicePin Pin_P => Pins[6];

        /// <summary>
        /// Q control output pin
        /// </summary>
        public DevicePin Pin_Q => Pins[7];

        /// <summary>
        /// S control output pin
        /// </summary>
        public DevicePin Pin_S => Pins[8];
        /// <inheritdoc/>
        public override string Prefix { get; set; } = "P";
        /// <inheritdoc/>
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        /// <inheritdoc/>
        public override List<Scope> Scopes { get; set; } = new();
        /// <inheritdoc/>
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        /// <summary>
        /// Frequency of the fundamental in Hertz
        /// </summary>
        [Category("General")]
        [DisplayName("Frequency [Hz]")]
        [Description("Frequency of the fundamental [Hz]")]
        public partial DoubleParameter Frequency { get; set; }
        #endregion Properties
    }
}
