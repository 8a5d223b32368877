/*
 * Defines a device that measures the magnetic flux in a branch between pins P and N and puts it,
 * scaled by Gain, on a control pin Out. The constructor sets a 4-by-2 body and draws a circle with
 * leads in relative coordinates. It then places the three pins in grid units and sets display
 * attributes, colors and scopes. The P, N and Out accessors read Pins by position, so the order of
 * the pin list is what binds them.
 */
using System.ComponentModel;
using System.Drawing;

namespace Renbevia.Data.Model.Magnetic.Probes
{
    public partial class FluxProbe : ControlDevice
    {
        public override string LibraryItemName { get => "Flux Probe"; set { } }
        public override string Prefix { get; set; } = "FP";
        public override ModelType ModelType => ModelType.FluxProbeType;
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
        public override List<Scope> Scopes { get; set; }
        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase>() { SamplingTime, Gain };
        }
        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];
        public DevicePin Out => Pins[2];
        [Category("Gain")]
        [property: DisplayName("Gain")]
        [Description("Out = Gain * Flux")]
        [ObservableParameter]
        private DoubleParameter gain = 1;

        public FluxProbe()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 4;
            //draw circle
            double ratio = 0.125 * UnrotatedWidth / UnrotatedHeight;
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0, 0.375, 0.5, 0.5, this),
                new DeviceSegmentShape(0.625, 1, 0.5, 0.5, this),
                new DeviceSegmentShape(0.5, 0.5, 1 - ratio, 1, this),
                new DeviceEllipseShape(0.5, 0.5, 0.125, ratio, this),
                new DeviceTextShape((0.5,0.5), 2f, "Wb", this, 0.65f),
            
            };
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 1, SignalType.Magnetic, "P", Direction.West, this),
                new DevicePin(UnrotatedWidth, 1, SignalType.Magnetic, "N", Direction.East, this),
                new DevicePin(2, 2, SignalType.ControlOut, "Out", Direction.South, this),
            };
            Name.set_display_attributes(true, 1, -1, 2, 1, "");
            SamplingTime.set_display_attributes(false, 1, 1, 2, 1, "");
            Gain.set_display_attributes(false, 2, 2, 2, 1, "");
            SetColors(SignalType.Magnetic);
            // Index 2 is the lead from the bottom of the circle (1 - ratio = 0.75) down to Out. It
            // is recolored after the device-wide SetColors call.
            Shapes[2].SetColors(SignalType.ControlOut);
            // The flag sits near the top-left corner, beside P on the west edge at grid (0,1).
            AddPositivePinFlag(new PointF(0.05f, 0.25f), SignalType.Magnetic);

            List<Scope> scopes = Scope.BranchMagneticDeviceScopes();
            scopes.Add(new Scope("Out", ScopeType.ControlOutValue, false));
            Scopes = scopes;
        }
    }
}
