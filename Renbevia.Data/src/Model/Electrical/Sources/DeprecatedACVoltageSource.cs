/*
 * Defines a deprecated two-terminal AC voltage source device with a 4 by 8 body, pin P at the top
 * centre and pin N at the bottom centre. Its frequency, amplitude and phase parameters reach the
 * base Device through GetParameters. The constructor builds the symbol, the pins, the label
 * placement, the colours and the scopes in one pass.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Renbevia.Drawing;
using System.ComponentModel;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Sources
{
    [Category("Electrical")]
    [DisplayName("AC Voltage Source")]
    [Description("AC voltage source")]
    public partial class DeprecatedACVoltageSource : Device
    {
        /// <summary>
        /// The setter discards any value, so the library name stays fixed.
        /// </summary>
        public override String LibraryItemName { get => "AC Voltage Source"; set { } }

        public override ModelType ModelType { get => ModelType.ACVoltageSourceType; }

        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase> { Frequency, Amplitude, Phase };
        }

        public DevicePin P
        {
            get
            {
                // P and N depend on the constructor adding the P pin first and the N pin second;
                // reordering that list would swap the terminals.
                return Pins[0];
            }
        }

        public DevicePin N
        {
            get
            {
                return Pins[1];
            }
        }

        public override string Prefix { get; set; } = "AC";
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        /// <summary>
        /// The default is 50 Hz; amplitude defaults to 10 V and phase to 0°.
        /// </summary>
        [ObservableParameter][Category("General")][property: DisplayName("Frequency [Hz]")][Description("Frequency value, in Hz")]
        private DoubleParameter frequency = 50;


        [ObservableParameter][Category("General")][property: DisplayName("Amplitude [V]")][Description("Amplitude value, in V")]
        private DoubleParameter amplitude = 10;

        [ObservableParameter][Category("General")][property: DisplayName("Phase [Degree]")][Description("Phase at t=0, in °")]
        private DoubleParameter phase = 0;

        public DeprecatedACVoltageSource()
        {
            Deprecated = true;
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;

            // The arcs' second radius is 0.09 scaled by width over height: 0.09 * 4 / 8 = 0.045.
            // Multiplying by 0.09 first keeps the division in floating point.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),
                new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),
                new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),
                new DeviceArcShape(0.32, 0.5,  0.5, 0.5, 0.09, 0.09 * UnrotatedWidth/UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Large, this),
                new DeviceArcShape(0.5, 0.5,  0.68, 0.5, 0.09, 0.09*UnrotatedWidth/UnrotatedHeight, 0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Large, this),
            };
            // The pins use body units, placing P at (2, 0) and N at (2, 8).
            Pins = new List<DevicePin> {
                new DevicePin(this.UnrotatedWidth / 2, 0, SignalType.Electrical, "P", Direction.North, this),
                new DevicePin(this.UnrotatedWidth/2, this.UnrotatedHeight, SignalType.Electrical, "N", Direction.South, this)
            };


            Name.set_display_attributes(true, 3, 3, 3, 2, "");

            Frequency.set_display_attributes(false, 2, 2, 2, 1, "");

            Amplitude.set_display_attributes(false, 2, 3, 2, 1, "");

            Phase.set_display_attributes(false, 2, 4, 2, 1, "");

            SetColors(SignalType.Electrical);
            // The flag's x is 0.375 + 0.125 * 2 = 0.625, and its y is 0.05, near the top edge on
            // the P side.
            AddPositivePinFlag(new PointF(0.375f + (0.5f - 0.375f) * 2, 0.05f), SignalType.Electrical);

            // Replaces the empty list set by the property initializer.
            Scopes = Scope.BranchDeviceScopes();
        }
    }
}
