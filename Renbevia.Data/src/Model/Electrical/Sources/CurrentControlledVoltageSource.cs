/*
 * Builds the symbol for a current-controlled voltage source in an 8-tall, 4-wide box. It draws a
 * diamond with leads to the top and bottom pins, two left stubs for the controlling pins, and the
 * +, -, C+ and C- labels. Its coordinates and pins match CurrentControlledCurrentSource, but it
 * has no arrows. Gain is the single parameter and starts at 1.0.
 */
using System.ComponentModel;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Sources;

public partial class CurrentControlledVoltageSource : Device
{
    public override string Prefix { get; set; } = "CCVS";

    public override string LibraryItemName
    {
        get { return "Current Controlled Voltage Source"; }
        set { }
    }

    public override ModelType ModelType => ModelType.CurrentControlledVoltageSourceType;

    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

    public override List<Scope> Scopes { get; set; } = new();

    protected override List<ParameterBase> GetParameters()
    {
        return new List<ParameterBase>()
        {
            Gain
        };
    }


    /// <summary>
    /// The 1.0 becomes a DoubleParameter through an implicit conversion from double.
    /// </summary>
    [ObservableParameter]
    [property: Category("General")]
    [property: DisplayName("Gain")]
    [property: Description("Gain")]
    private DoubleParameter gain = 1.0;

    public CurrentControlledVoltageSource()
    {
        UnrotatedHeight = 8;
        UnrotatedWidth = 4;

        var p1 = new PointF(0.5f, 0.125f);
        var p2 = new PointF(1f, 0.5f);
        var p3 = new PointF(0.5f, 0.875f);
        var p4 = new PointF(0f, 0.5f);
        var p5 = new PointF(0.5f, 0f);
        var p6 = new PointF(0.5f, 1f);

        // Stubs from x = 0 to 1/3 at y = 0.25 and 0.75 line up with pin K at height 2 and pin L at
        // height 6.
        var p8 = new PointF(0f, 0.25f);
        var p9 = new PointF(0.33333334f, 0.25f);
        var p10 = new PointF(0f, 0.75f);
        var p11 = new PointF(0.33333334f, 0.75f);

        // The + and - labels sit on the diamond axis at y = 0.25 and 0.75, and C+ and C- sit
        // beside the control stubs.
        var p12 = new PointF(){ X = 0.5f, Y = 0.25f};
        var p13 = new PointF(){ X = 0.5f, Y = 0.75f};
        var p14 = new PointF(){ X = 0.2f, Y = 0.1875f};
        var p15 = new PointF(){ X = 0.2f, Y = 0.8125f};

        Shapes = new List<IDeviceShape>()
        {
            new DeviceSegmentShape(p1, p2, this),
            new DeviceSegmentShape(p2, p3, this),
            new DeviceSegmentShape(p3, p4, this),
            new DeviceSegmentShape(p4, p1, this),
            new DeviceSegmentShape(p1, p5, this),
            new DeviceSegmentShape(p3, p6, this),
            new DeviceSegmentShape(p8, p9, this),
            new DeviceSegmentShape(p10, p11, this),

            new DeviceTextShape(p12, 3f, "+", this, 0.65f),
            new DeviceTextShape(p13, 3f, "-", this, 0.65f),
            new DeviceTextShape(p14, 3f, "C+", this, 0.65f),
            new DeviceTextShape(p15, 3f, "C-", this, 0.65f),
         };
        

        // This order fixes the accessors below: index 0 is M top (2, 0), 1 is K left (0, 2), 2 is
        // N bottom (2, 8) and 3 is L left (0, 6).
        Pins = new List<DevicePin>()
        {
            new (UnrotatedWidth / 2, 0, SignalType.Electrical, "M", Direction.North, this),
            new (0, UnrotatedHeight / 4, SignalType.Electrical, "K", Direction.West, this),
            new (UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "N", Direction.South, this),
            new (0, 3 * UnrotatedHeight / 4, SignalType.Electrical, "L", Direction.West, this),
        };

        Name.set_display_attributes(true, 4, 3, 3, 2);
        Gain.set_display_attributes(false, 2, 2, height: 1);

        SetColors(SignalType.Electrical);

        // The controlling-current scope uses the default pin index, while the two source scopes
        // pass pin_index 1.
        Scopes = new List<Scope>()
        {
            new ("Controlling Current", ScopeType.BranchCurrent),
            new ("Source Voltage", ScopeType.BranchVoltage, pin_index: 1),
            new ("Source Current", ScopeType.BranchCurrent, pin_index: 1)
        };
    }

    /// <summary>
    /// CP maps to K, CN to L, P to M and N to N.
    /// </summary>
    public DevicePin CP => Pins[1];
    public Pin CN => Pins[3];
    public Pin P => Pins[0];
    public Pin N => Pins[2];
}
