/*
 * Defines a control-signal sine source device with amplitude, frequency, offset and phase shift
 * parameters. The constructor sizes a 4×4 body, draws a frame with two small arcs forming a wave,
 * adds one output pin on the east edge, sets parameter display options and colors, and registers a
 * scope on the output. GetParameters and Out both read state that the constructor sets.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;

namespace Renbevia.Data.Model.Control.Sources
{
    public partial class SineWave : ControlDevice
    {
        /// <summary>
        /// The setter discards assignments, so the library name always reads "Sine Wave".
        /// </summary>
        public override string LibraryItemName { get => "Sine Wave"; set { } }
        public override ModelType ModelType => ModelType.ControlSinusoidalWaveSourceType;
        public override string Prefix { get; set; } = "SIN";
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        public override List<Scope> Scopes { get; set; }


        [property: DisplayName("Amplitude")]
        [Description("Signal Amplitude")]
        [ObservableParameter]
        public DoubleParameter amplitude = 1;

        [property: DisplayName("Frequency (Hz)")]
        [Description("Signal Frequency (Hz)")]
        [ObservableParameter]
        public DoubleParameter frequency = 1000;

        [property: DisplayName("Offset")]
        [Description("Offset")]
        [ObservableParameter]
        public DoubleParameter offset = 0;

        [property: DisplayName("Phase shift [0-360]")]
        [Description("Phase shift [0-360]")]
        [ObservableParameter]
        public DoubleParameter phaseShift = 0;

        public SineWave() : base()
        {
            // The size must be set before the shapes and pins are built, because the arc radius
            // and pin position read it; 0.09 * 4 / 4 gives 0.09, so the arcs stay circular on this
            // square body.
            UnrotatedHeight = 4;
            UnrotatedWidth = 4;

            // Two small arcs, one clockwise from 0.32 to 0.5 and one counter-clockwise from 0.5 to
            // 0.68, meet at the centre to draw one wave period inside the frame.
            Shapes = new List<IDeviceShape>() {
                new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),
                new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
                new DeviceArcShape(0.32, 0.5, 0.5, 0.5, 0.09, 0.09 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Small, this),
                new DeviceArcShape(0.5, 0.5, 0.68, 0.5, 0.09, 0.09 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Small, this),
            };

            // The pin sits at x = UnrotatedWidth (4), y = 2, the middle of the right edge for a
            // height of 4.
            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth, 2, SignalType.ControlOut, "Out", Direction.East, this)
            };

            // Only the name is shown by default; the other parameters are hidden, and frequency
            // and phase get unit suffixes.
            Name.set_display_attributes(true);
            Amplitude.set_display_attributes(false, 1, 4);
            Frequency.set_display_attributes(false, 1, 5, suffix: "Hz");
            Offset.set_display_attributes(false, 1, 6);
            PhaseShift.set_display_attributes(false, 1, 7, suffix: "°");
            SamplingTime.set_display_attributes(false, 1, 8);

            SetColors(SignalType.ControlOut);

            // A single scope, named after the pin, records the output value.
            Scopes = new List<Scope>()
            {
                new Scope("Out", ScopeType.ControlOutValue)
            };
        }

        /// <summary>
        /// Name is left out of this list, so only the numeric settings are returned, in this order.
        /// </summary>
        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase>()
            {
                Amplitude,
                Frequency,
                Offset,
                PhaseShift,
                SamplingTime
            };
        }

        /// <summary>
        /// This depends on the constructor placing the only pin at index 0.
        /// </summary>
        public DevicePin Out => Pins[0];
    }
}
