/*
 * Defines a probe that reads the magnetomotive force at its single magnetic pin P and drives a
 * control output Out with that value times Gain. Unlike the flux probe it has no N pin. P sits on
 * the west edge and Out on the east, so Pins holds two entries and Out is index 1. The constructor
 * reuses the 4-by-2 circle geometry and adds an "A-T" label. It builds scopes from the generic
 * branch scope set plus an Out trace.
 */
using System.ComponentModel;

namespace Renbevia.Data.Model.Magnetic.Probes
{
    public partial class MMFProbe : ControlDevice
    {
        public override string LibraryItemName { get => "MMF Probe"; set { } }
        public override string Prefix { get; set; } = "MP";
        public override ModelType ModelType => ModelType.VoltageProbeType;
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
        public override List<Scope> Scopes { get; set; }
        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase>() { SamplingTime, Gain };
        }
        public DevicePin P => Pins[0];

        public DevicePin Out => Pins[1];
        [Category("Gain")]
        [property: DisplayName("Gain")]
        [Description("Out = Gain * A-Turn[P]")]
        [ObservableParameter]
        private DoubleParameter gain = 1;

        public MMFProbe()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 4;
            //draw circle
            double ratio = 0.125 * UnrotatedWidth / UnrotatedHeight;
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0, 0.375, 0.5, 0.5, this),
                new DeviceSegmentShape(0.625, 1, 0.5, 0.5, this),
                new DeviceEllipseShape(0.5, 0.5, 0.125, ratio, this),
                new DeviceTextShape((0.5,0.5), 2f, "A-T", this, 0.65f),
            
            };
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 1, SignalType.Magnetic, "P", Direction.West, this),
                new DevicePin(UnrotatedWidth, 1, SignalType.ControlOut, "Out", Direction.East, this),
            };
            Name.set_display_attributes(true, 1, -1, 2, 1, "");
            
            SamplingTime.set_display_attributes(false, 1, 2, 2, 1, "");
            Gain.set_display_attributes(false, 1, 3, 2, 1, "");
            SetColors(SignalType.Magnetic);
            // Index 1 is the right lead (x 0.625 to 1) that ends at the Out pin. It takes the
            // control-output color after the magnetic SetColors call.
            Shapes[1].SetColors(SignalType.ControlOut);
            List<Scope> scopes = Scope.BranchDeviceScopes();
            scopes.Add(new Scope("Out", ScopeType.ControlOutValue, false));
            Scopes = scopes;
        }
    }
}
