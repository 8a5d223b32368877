/*
 * Defines the magnetic reference node: one pin G at the top center of a 2-by-2 symbol, drawn as a
 * stem and three shrinking bars. It adds no parameters of its own and keeps an empty scope list,
 * so it contributes only its pin and its symbol.
 */
namespace Renbevia.Data.Model.Magnetic.Sources
{
    public class MagneticGround : Device
    {
        public override string LibraryItemName { get => "Magnetic Ground"; set { } }
        public override string Prefix { get; set; } = "G";
        public override ModelType ModelType => ModelType.GroundType;
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
        public DevicePin Pin => Pins[0];
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public MagneticGround()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 2;
            double width1 = 0.8;
            double width2 = 0.5;
            double width3 = 0.2;
            // Each bar is centered on x 0.5 with half its width on each side. For example, width1
            // of 0.8 spans 0.1 to 0.9 at y 0.5, where the stem ends.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0.5,0.5,0,0.5,this),
                new DeviceSegmentShape(0.5-width1/2,0.5+width1/2,0.5,0.5,this),
                new DeviceSegmentShape(0.5-width2/2,0.5+width2/2,0.66,0.66,this),
                new DeviceSegmentShape(0.5-width3/2,0.5+width3/2,0.84,0.84,this)
            };
            Pins = new List<DevicePin>()
            {
                new DevicePin(UnrotatedWidth / 2, 0, SignalType.Magnetic, "G", Direction.North, this)
            };
            SetColors(SignalType.Magnetic);

            Name.set_display_attributes(false, 0, 2, 2, 2, "");
        }
    }

}
