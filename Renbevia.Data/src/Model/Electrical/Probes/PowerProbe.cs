using CommunityToolkit.Mvvm.ComponentModel;
using Renbevia.Data.Drawing;
using System.ComponentModel;

namespace Renbevia.Data.Model.Electrical.Probes
{
    /// <summary>
    /// Represents a power probe control device that measures active power (P), reactive power (Q), apparent power (S), and power factor (PF) from an electrical input.
    /// </summary>
    public partial class PowerProbe : ControlDevice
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
        /// Initializes a new instance of the PowerProbe class.
        /// Sets up the device shapes, pins, scopes, and parameters for power measurement (Active power P, Reactive power Q, Apparent power S, Power Factor).
        /// </summary>
        public PowerProbe()
            : base()
        {
            // The probe is handed to the solver as a subcircuit.
            SubcircuitInSolver = true;
            // The height of 4 gives room for electrical pins at y=1 and y=3, and the width of 5
            // places the four output pins at x=1..4.
            UnrotatedHeight = 4;
            UnrotatedWidth = 5;

            // Coordinates are fractions of the unrotated body, from 0 to 1. The lead and stub
            // segments must stay in this order because later code reaches them by index.
            Shapes = new List<IDeviceShape>
            {
                new DeviceSegmentShape(0, 0.1, 0.25, 0.25, this),
                new DeviceSegmentShape(0, 0.1, 0.75, 0.75, this),
                new DeviceSegmentShape(1, 0.9, 0.25, 0.25, this),
                new DeviceSegmentShape(1, 0.9, 0.75, 0.75, this),
                new DeviceSegmentShape(0.2, 0.2, 0.9, 1, this),
                new DeviceSegmentShape(0.4, 0.4, 0.9, 1, this),
                new DeviceSegmentShape(0.6, 0.6, 0.9, 1, this),
                new DeviceSegmentShape(0.8, 0.8, 0.9, 1, this),
                new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
                new DeviceTextShape((0.5, 0.5), 10, "Power", this, 0.65f),
                new DeviceTextShape((0.2, 0.8), 0.5f, "P", this, 0.65f),
                new DeviceTextShape((0.4, 0.8), 0.5f, "Q", this, 0.65f),
                new DeviceTextShape((0.6, 0.8), 0.5f, "S", this, 0.65f),
                new DeviceTextShape((0.8, 0.8), 0.5f, "PF", this, 0.65f)
            };

            // Pin coordinates are grid units, while shape coordinates are fractions of the body.
            // L1 at y=1 over height 4 lands on 0.25, which meets the lead segment drawn at 0.25.
            // Output pins at x=1..4 over width 5 meet the stubs at 0.2..0.8.
            Pins = new List<DevicePin>
            {
                new DevicePin(0, 1, SignalType.Electrical, "L1", Direction.West, this),
                new DevicePin(0, 3, SignalType.Electrical, "L2", Direction.West, this),
                new DevicePin(UnrotatedWidth, 1, SignalType.Electrical, "R1", Direction.East, this),
                new DevicePin(UnrotatedWidth, 3, SignalType.Electrical, "R2", Direction.East, this),
                new DevicePin(1, UnrotatedHeight, SignalType.ControlOut, "P", Direction.South, this),
                new DevicePin(2, UnrotatedHeight, SignalType.ControlOut, "Q", Direction.South, this),
                new DevicePin(3, UnrotatedHeight, SignalType.ControlOut, "S", Direction.South, this),
                new DevicePin(4, UnrotatedHeight, SignalType.ControlOut, "PF", Direction.South, this)
            };

            // The order of these calls matters: display attributes and colours are set before the
            // output stubs are recoloured below.
            Name.set_display_attributes(true, 1, -1, 2, 1, string.Empty);
            Frequency.set_display_attributes(false, 2, 2, 2, 1, string.Empty);
            SamplingTime.set_display_attributes(false, 2, 3, 2, 1, string.Empty);
            SetColors(SignalType.Electrical);

            // Shapes 4 to 7 are the four output stubs on the bottom edge; recolouring them after
            // SetColors keeps them in control colour while the rest stays electrical. The indexes
            // must follow the Shapes list order.
            if (Shapes[4] is DeviceSegmentShape s1) s1.Color = DefaultColors.ControlDevice;
            if (Shapes[5] is DeviceSegmentShape s2) s2.Color = DefaultColors.ControlDevice;
            if (Shapes[6] is DeviceSegmentShape s3) s3.Color = DefaultColors.ControlDevice;
            if (Shapes[7] is DeviceSegmentShape s4) s4.Color = DefaultColors.ControlDevice;

            // The last argument of each scope matches the index of its output pin after the four
            // electrical pins: 0 is P at Pins[4], up to 3 for PF at Pins[7].
            Scopes = new()
            {
                new("P"  , ScopeType.ControlOutValue, false, 0),
                new("Q"  , ScopeType.ControlOutValue, false, 1),
                new("S"  , ScopeType.ControlOutValue, false, 2),
                new("PF" , ScopeType.ControlOutValue, false, 3),
            };

            // Adds one positive-pin marker near the top-left corner, beside L1 at y=1 of height 4
            // (0.25), which marks the L side as the reference direction for measured power.
            AddPositivePinFlag(new(0.03f, 0.1f), SignalType.Electrical);
        }
        #endregion Constructors

        #region Properties

        /// <inheritdoc/>
        public override string LibraryItemName { get => "Power Probe"; set { } }
        /// <inheritdoc/>
        public override ModelType ModelType => ModelType.PowerProbeType;

        /// <inheritdoc/>
        protected override List<ParameterBase> GetParameters() => new()
        {
            Frequency, SamplingTime,
        };

        /// <summary>
        /// Positive-A electrical pin
        /// </summary>
        public DevicePin Pin_1L => Pins[0];

        /// <summary>
        /// Positive-B electrical pin
        /// </summary>
        public DevicePin Pin_2L => Pins[1];

        /// <summary>
        /// Negative-A electrical pin
        /// </summary>
        public DevicePin Pin_1R => Pins[2];

        /// <summary>
        /// Negative-B electrical pin
        /// </summary>
        public DevicePin Pin_2R => Pins[3];
        /// <summary>
        /// P control output pin
        /// </summary>
        public DevicePin Pin_P => Pins[4];

        /// <summary>
        /// Q control output pin
        /// </summary>
        public DevicePin Pin_Q => Pins[5];

        /// <summary>
        /// S control output pin
        /// </summary>
        public DevicePin Pin_S => Pins[6];

        /// <summary>
        /// PF control output pin
        /// </summary>
        public DevicePin Pin_PF => Pins[7];
        /// <inheritdoc/>
        public override string Prefix { get; set; } = "PP";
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
