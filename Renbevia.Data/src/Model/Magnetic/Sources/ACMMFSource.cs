/*
 * Builds a two-pin magnetic source device on the AC voltage source model type, set by frequency,
 * amplitude in A-turn and phase. The constructor sets the body size first, then builds the shapes
 * and pins from it, then the display layout, colours and scopes. The three observable fields hold
 * the values, the properties reach them through Set, and GetParameters returns them in the order
 * frequency, amplitude, phase.
 */
using Renbevia.Drawing;
using System.ComponentModel;

namespace Renbevia.Data.Model.Magnetic.Sources;

public partial class ACMMFSource : Device
{
    ///<inheritdoc/>
    public override string LibraryItemName { get => "AC MMF Source (Sine)"; set { } }
    public override ModelType ModelType => ModelType.ACVoltageSource2Type;

    ///<inheritdoc/>
    protected override List<ParameterBase> GetParameters() => [Frequency, Amplitude, Phase];

    /// <summary>
    /// P and N rely on list order: P is the top pin, built first in the constructor, and N is the
    /// bottom one, so reordering the list swaps them.
    /// </summary>
    public DevicePin P => Pins[0];
    public DevicePin N => Pins[1];
    ///<inheritdoc/>
    public override string Prefix { get; set; } = "ACMMF";
    ///<inheritdoc/>
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    ///<inheritdoc/>
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    ///<inheritdoc/>
    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    /// <summary>
    /// Defaults are 50 Hz, 10 A-turn and 0 degrees; the plain numbers are assigned through an
    /// implicit conversion to DoubleParameter.
    /// </summary>
    [ObservableParameter]
    private DoubleParameter frequency = 50;
    [ObservableParameter]
    private DoubleParameter amplitude = 10;
    [ObservableParameter]
    private DoubleParameter phase = 0;

    public ACMMFSource() : base()
    {
        // The width and height must be set before the shapes and pins, because both read them.
        UnrotatedHeight = 8;
        UnrotatedWidth = 4;
        // Shape coordinates are fractions of the body: ellipse radii of 0.4 by 0.2 on a 4 by 8
        // body give 1.6 by 1.6 units, a circle, and each arc's second radius, 0.09*4/8 = 0.045,
        // matches the first in units.
        Shapes = new List<IDeviceShape>() {
            new DeviceSegmentShape(0.5,0.5,0,0.3,this),
            new DeviceSegmentShape(0.5,0.5,0.7,1,this),
            new DeviceEllipseShape(0.5,0.5,0.4,0.2,this),
            new DeviceArcShape(0.32,0.5,0.5,0.5,0.09,0.09*UnrotatedWidth/UnrotatedHeight,0,ArcSegmentShape.Direction.ClockWise,ArcSegmentShape.Size.Large,this),
            new DeviceArcShape(0.5,0.5,0.68,0.5,0.09,0.09*UnrotatedWidth/UnrotatedHeight,0,ArcSegmentShape.Direction.CounterClockWise,ArcSegmentShape.Size.Large,this)
        };
        // The pins at (2,0) and (2,8) sit at the outer ends of the vertical leads, which run from
        // 0 to 0.3 and from 0.7 to 1 of the height.
        Pins = new List<DevicePin>()
        {
            new DevicePin(UnrotatedWidth/2, 0, SignalType.Magnetic, "P", Direction.North,this),
            new DevicePin(UnrotatedWidth/2, UnrotatedHeight, SignalType.Magnetic, "N", Direction.South,this)
        };
        Name.set_display_attributes(true, 3, 3, 3, 2);
        Frequency.set_display_attributes(false, 2, 2, 2, 1, "Hz");
        Amplitude.set_display_attributes(false, 2, 3, 2, 1, "A-Turn");
        Phase.set_display_attributes(false, 2, 4, 2, 1, "deg");
        SetColors(SignalType.Magnetic);

        AddPositivePinFlag(new System.Drawing.PointF(0.625f, 0.05f), SignalType.Magnetic);

        #region Scopes

        Scopes = Scope.BranchMagneticDeviceScopes();

        #endregion
    }

    [Category("General"), DisplayName("Amplitude [A-Turn]")]
    [Description("Amplitude value, in A-Turn")]
    public DoubleParameter Amplitude { get => amplitude; set => Set(ref amplitude, value); }

    [Category("General"), DisplayName("Frequency [Hz]")]
    [Description("Frequency value, in Hz")]
    public DoubleParameter Frequency { get => frequency; set => Set(ref frequency, value); }

    [Category("General"), DisplayName("Phase [Degree]")]
    [Description("Phase at t=0, in °")]
    public DoubleParameter Phase { get => phase; set => Set(ref phase, value); }
}
