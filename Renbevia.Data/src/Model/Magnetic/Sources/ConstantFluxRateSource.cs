/*
 * Defines a two-pin magnetic source that imposes a constant flux rate, FluxRate in Wb/s, between
 * pin P at the top and pin N at the bottom. The constructor builds an 8-tall, 4-wide upright
 * symbol from leads, a circle and an upward arrow. The arrow's head triangle is added after
 * SetColors with its own fill and stroke colors. Scopes come from the shared magnetic branch set.
 */
using System.ComponentModel;
using System.Drawing;

namespace Renbevia.Data.Model.Magnetic.Sources
{
    public partial class ConstantFluxRateSource : Device
    {
        public override string LibraryItemName { get => "Constant Flux Rate Source"; set { } }
        public override string Prefix { get; set; } = "CF";
        public override ModelType ModelType => ModelType.DCCurrentSourceType;
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];
        public override List<Scope> Scopes { get; set; }

        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase>() { FluxRate };
        }

        [Category("General")]
        [property: DisplayName("Flux rate [Wb/s]")]
        [Description("Flux Rate Source, in Wb/s")]
        [ObservableParameter]
        private DoubleParameter fluxRate = 1;

        public ConstantFluxRateSource()
        {
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;

            // Arrow points in the same relative coordinates as the shapes: a shaft from arrowTip down
            // to arrowTail, with the head triangle arrowTip-headLeft-headRight at the top.
            PointF arrowTip = new PointF(0.5f, 0.37f);
            PointF headLeft = new PointF(0.45f, 0.42f);
            PointF headRight = new PointF(0.55f, 0.42f);
            PointF arrowTail = new PointF(0.5f, 0.63f);

            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),
                new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),
                new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this), 
                new DeviceSegmentShape(arrowTip, arrowTail, this)
            };
            Pins = new List<DevicePin>()
            {
                new DevicePin(UnrotatedWidth / 2, 0, SignalType.Magnetic, "P", Direction.North, this),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Magnetic, "N", Direction.South, this),
            };
            Name.set_display_attributes(true, 2, -1, 2, 1, "");
            FluxRate.set_display_attributes(true, 4, 4, 2, 1, "Wb/s ");

            SetColors(SignalType.Magnetic);
            // The shaft runs inside the circle from 0.63 up to 0.37, so the arrow points toward P.
            // This head adds a solid fill in the magnetic device color.
            Shapes.Add(new DeviceTriangleShape(arrowTip, headLeft, headRight, this)
            {
                FillColor = Drawing.DefaultColors.MagneticDevice,
                StrokeColor = Drawing.DefaultColors.MagneticDevice
            });
            Scopes = Scope.BranchMagneticDeviceScopes();
        }
    }
}
