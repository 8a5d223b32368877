/*
 * Defines a two-pin magnetic source that holds a constant MMF, 10 A-Turn by default, between P at
 * the top and N at the bottom. It uses the same 8-by-4 geometry as the flux rate source. Polarity
 * is marked with "+" near P and "-" near N instead of an arrow. Scopes come from the magnetic
 * branch set.
 */
using System.ComponentModel;
using System.Drawing;

namespace Renbevia.Data.Model.Magnetic.Sources
{
    public partial class ConstantMMFSource : Device
    {
        public override string LibraryItemName { get => "Constant MMF Source"; set { } }
        public override string Prefix { get; set; } = "MMF";
        public override ModelType ModelType => ModelType.DCVoltageSourceType;
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];
        public override List<Scope> Scopes { get; set; }

        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase>() { MMF };
        }

        [Category("General")]
        [property: DisplayName("MMF [A-Turn]")]
        [Description("Source MMF, in A-Turn")]
        [ObservableParameter]
        private DoubleParameter mMF = 10;

        public ConstantMMFSource()
        {
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;
            
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),
                new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),
                new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),
                new DeviceTextShape(new PointF() { X = 0.5f, Y = 0.37f}, 1f, "+", this, 1f),
                new DeviceTextShape(new PointF() { X = 0.5f, Y = 0.63f }, 1f, "-", this, 1f),
            };
            Pins = new List<DevicePin>()
            {
                new DevicePin(UnrotatedWidth / 2, 0, SignalType.Magnetic, "P", Direction.North, this),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Magnetic, "N", Direction.South, this),
            };
            Name.set_display_attributes(true, 2, -1, 2, 1, "");
            MMF.set_display_attributes(true, 4, 4, 3, 1, "A-Turn ");

            SetColors(SignalType.Magnetic);
            Scopes = Scope.BranchMagneticDeviceScopes();
        }
    }
}
