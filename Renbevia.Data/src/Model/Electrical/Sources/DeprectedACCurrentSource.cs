/*
 * Defines a deprecated two-terminal AC current source with the same 4 by 8 body, P and N pins, and
 * frequency, amplitude and phase parameters as the AC voltage source, plus an arrow near the P
 * terminal. The constructor builds the shapes, pins, label placement and colours. It then appends
 * the arrowhead after colouring and finally assigns the scopes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Renbevia.Drawing;
using System.ComponentModel;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Sources
{
    [Category("Electrical")]
    [DisplayName("AC Current Source")]
    [Description("AC Source - Current")]
    public partial class DeprectedACCurrentSource : Device
    {
        /// <summary>
        /// Assignments are ignored, so the name stays fixed.
        /// </summary>
        public override String LibraryItemName { get => "AC Current Source"; set { } }

        public override ModelType ModelType { get => ModelType.ACCurrentSourceType; }

        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase> { Frequency, Amplitude, Phase };
        }

        public DevicePin P
        {
            get
            {
                // This depends on the constructor adding P before N in Pins.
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
        /// The default is 60 Hz; amplitude defaults to 10 A and phase to 0°.
        /// </summary>
        [ObservableParameter][Category("General")][property: DisplayName("Frequency [Hz]")][Description("Frequency value, in Hz")]
        private DoubleParameter frequency = 60;


        [ObservableParameter][Category("General")][property: DisplayName("Amplitude [A]")][Description("Amplitude value, in A")]
        private DoubleParameter amplitude = 10;

        [ObservableParameter][Category("General")][property: DisplayName("Phase [Degree]")][Description("Phase at t=0, in °")]
        private DoubleParameter phase = 0;

        public DeprectedACCurrentSource()
        {
            Deprecated = true;
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;

            // The arrow starts at x = 0.375 + 0.125 * 2 = 0.625, the same point the voltage source
            // uses for its positive-pin flag.
            var arrowStart = new PointF(0.375f + (0.5f - 0.375f) * 2, 0.05f);
            // The head's base runs from x 0.58 to 0.67 at y 0.08 and straddles the shaft at 0.625.
            // Its tip is therefore the shaft's top end at y 0.05, pointing toward P.
            var arrowHeadLeft = new PointF(0.58f, 0.08f);
            var arrowHeadRight = new PointF(0.67f, 0.08f);
            var arrowEnd = new PointF(0.625f, 0.18f);

            // The shaft runs from y 0.05 down to 0.18. As in the voltage source, the arcs' second
            // radius is 0.09 * 4 / 8 = 0.045.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),
                new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),
                new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),
                new DeviceSegmentShape(arrowStart, arrowEnd, this),
                new DeviceArcShape(0.32, 0.5,  0.5, 0.5, 0.09, 0.09 * UnrotatedWidth/UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Large, this),
                new DeviceArcShape(0.5, 0.5,  0.68, 0.5, 0.09, 0.09 * UnrotatedWidth/UnrotatedHeight, 0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Large, this),
            };
            // These are in body units, with P at (2, 0) and N at (2, 8); the P and N properties
            // read them back by index.
            Pins = new List<DevicePin> {
                new DevicePin(this.UnrotatedWidth / 2, 0, SignalType.Electrical, "P", Direction.North, this),
                new DevicePin(this.UnrotatedWidth/2, this.UnrotatedHeight, SignalType.Electrical, "N", Direction.South, this)
            };

            Name.set_display_attributes(true, 4, 3, 2, 2, "");

            Frequency.set_display_attributes(false, 2, 2, 2, 1, "");

            Amplitude.set_display_attributes(false, 2, 3, 2, 1, "");

            Phase.set_display_attributes(false, 2, 4, 2, 1, "");

            SetColors(SignalType.Electrical);

            // The arrowhead is added after SetColors has already run, so its fill and stroke
            // colours are set here directly. Add works because Shapes holds a List.
            Shapes.Add(new DeviceTriangleShape(arrowStart, arrowHeadLeft, arrowHeadRight, this) { FillColor = Data.Drawing.DefaultColors.ElectricalDevice, StrokeColor = Data.Drawing.DefaultColors.ElectricalDevice });

            // Replaces the empty list set by the property initializer.
            Scopes = Scope.BranchDeviceScopes();
        }
    }
}
