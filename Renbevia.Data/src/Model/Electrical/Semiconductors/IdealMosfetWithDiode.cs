/*
 * Defines a three-pin MOSFET device with a diode drawn across its drain and source, built on
 * ThermalDevice so it also places junction-temperature and losses pins. The constructor computes
 * the symbol's points, fills Shapes with segments and a filled arrow, creates the drain, source
 * and gate pins, and then sets colors and parameter display attributes. Drain, Source and Gate
 * read Pins by position, so they rely on the order the constructor uses. GetParameters joins the
 * three electrical parameters with three thermal ones.
 */
using Renbevia.Data.Thermal;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;
using System.Xml.Serialization;
using Renbevia.Data;

namespace Renbevia.Data.Model.Electrical.Semiconductors;

public partial class IdealMosfetWithDiode : ThermalDevice
{
    #region ObservableParameters

    /// <summary>
    /// Going by their descriptions, ron belongs to the MOSFET while rdon and vdf belong to the
    /// diode; Category groups them as Resistance or Voltage.
    /// </summary>
    [ObservableParameter]
    [property: Category("Resistance")]
    [property: DisplayName("Ron [Ohm]")]
    [property: Description("MOSFET On-Resistance value, in Ohm")]
    private DoubleParameter ron = 0.0;

    [ObservableParameter]
    [property: Category("Resistance")]
    [property: DisplayName("Rd [Ohm]")]
    [property: Description("Diode Resistance value, in Ohm")]
    private DoubleParameter rdon = 0.0;

    [ObservableParameter]
    [property: Category("Voltage")]
    [property: DisplayName("Forward Voltage [V]")]
    [property: Description("Diode Forward Voltage, in V")]
    private DoubleParameter vdf = 0.0;

    #endregion

    public override ModelType ModelType => ModelType.MosfetWithDiodeType;

    public override string Prefix { get; set; } = "T";

    /// <summary>
    /// The empty setter discards assignments, so the library name stays fixed.
    /// </summary>
    public override string LibraryItemName { get => "Ideal MOSFET with Diode"; set { } }

    /// <summary>
    /// With UnrotatedWidth 4, X 4 puts both thermal pins on the east edge, at rows 4 and 5, below
    /// the gate at row 3.
    /// </summary>
    protected override PointI JunctionTemperaturePinLocation => new(4, 4);

    protected override Direction JunctionTemperaturePinDirection => Direction.East;

    protected override PointI LossesPinLocation => new(4, 5);

    protected override Direction LossesPinDirection => Direction.East;

    public IdealMosfetWithDiode()
    {
        SubcircuitInSolver = true;
        UnrotatedHeight = 6;
        UnrotatedWidth = 4;
        // The MOSFET points are written in grid units and divided by the box size, so these lines
        // must come after the two size assignments. For example, drain becomes (2/4, 0/6) = (0.5,
        // 0), the same spot as the Drain pin at grid (2, 0).
        PointF cathodeTopStart = new(){ X = (0.75f / UnrotatedWidth), Y = (1.5f / UnrotatedHeight) };
        PointF cathodeBottomStart = new() { X = (0.75f / UnrotatedWidth), Y = (4.5f / UnrotatedHeight) };
        PointF cathodeTop = new() { X = (1f / UnrotatedWidth), Y = (1.5f / UnrotatedHeight) };
        PointF cathodeTopEnd = new() { X = (1f / UnrotatedWidth), Y = (2.25f / UnrotatedHeight) };
        PointF keyTop = new() { X = (1f / UnrotatedWidth), Y = (2.625f / UnrotatedHeight) };
        PointF keyBottom = new() { X = (1f / UnrotatedWidth), Y = (3.375f / UnrotatedHeight) };
        PointF cathodeBottomEnd = new() { X = (1f / UnrotatedWidth), Y = (3.75f / UnrotatedHeight) };
        PointF cathodeBottom = new() { X = (1f / UnrotatedWidth), Y = (4.5f / UnrotatedHeight) };
        PointF gateInputStart = new() { X = (0.75f / UnrotatedWidth), Y = (3f / UnrotatedHeight) };
        PointF drainStart = new() { X = (1f / UnrotatedWidth), Y = (1.875f / UnrotatedHeight) };
        PointF drainTop = new() { X = (2f / UnrotatedWidth), Y = (1.875f / UnrotatedHeight) };
        PointF sourceStart = new() { X = (1f / UnrotatedWidth), Y = (3f / UnrotatedHeight) };
        PointF sourceTop = new() { X = (2f / UnrotatedWidth), Y = (3f / UnrotatedHeight) };
        PointF sourceBottom = new() { X = (2f / UnrotatedWidth), Y = (4.125f / UnrotatedHeight) };
        PointF sourceBottomStart = new() { X = (1f / UnrotatedWidth), Y = (4.125f / UnrotatedHeight) };
        PointF gateInputEnd = new() { X = (0f / UnrotatedWidth), Y = (3f / UnrotatedHeight) };
        PointF drain = new() { X = (2f / UnrotatedWidth), Y = (0f / UnrotatedHeight) };
        PointF source = new() { X = (2f / UnrotatedWidth), Y = (6f / UnrotatedHeight) };
        PointF triangle = new() { X = (1.1f / UnrotatedWidth), Y = (3f / UnrotatedHeight) };
        PointF triangleTop = new() { X = (1.4f / UnrotatedWidth), Y = (2.8f / UnrotatedHeight) };
        PointF triangleBottom = new() { X = (1.4f / UnrotatedWidth), Y = (3.2f / UnrotatedHeight) };



        // The diode points are written directly as fractions, with Y before X. The diode sits at X
        // 0.75 between Y 0.22 and 0.78, and its two taps run back to X 0.5, reaching the drain
        // lead (Y 0 to 0.3125) and the source lead (Y 0.5 to 1).
        const float widthDiodeA = (0.4f);
        const float widthDiodeKA = (0.3f);
        const float widthDiodeK = (0.6f);
        const float mid = (0.75f);
        const float arrowHeight = (0.22f);

        PointF diodeKTop = new() { Y = (1f - arrowHeight), X = mid };
        PointF diodeKBottom = new() { Y = (1f - arrowHeight), X = (0.5f) };
        PointF diodeATop = new() { Y = (widthDiodeK), X = mid };
        // The triangle's base runs from X 0.6 to 0.9 at Y 0.6 and its tip is at (0.75, 0.4), where
        // a bar of the same width is drawn, so it points toward the drain side at Y 0.
        PointF diodeACenter = new() { Y = (widthDiodeK), X = (mid + widthDiodeKA / 2) };
        PointF diodeACenter2 = new() { Y = (widthDiodeK), X = (mid - widthDiodeKA / 2) };
        PointF diodeABottom = new() { Y = (widthDiodeA), X = mid };
        PointF diodeAMid = new() { Y = (widthDiodeA), X = (mid + widthDiodeKA / 2) };
        PointF diodeAMid2 = new() { Y = (widthDiodeA), X = (mid - widthDiodeKA / 2) };
        PointF diodeAT = new() { Y = (arrowHeight), X = mid };
        PointF diodeATBottom = new() { Y = (arrowHeight), X = (0.5f) };

        // The first eleven segments draw the gate lead, the gate plate, the channel in three
        // pieces with gaps, then the drain and source leads; the remaining eight draw the diode.
        Shapes = new List<IDeviceShape>
        {
            new DeviceSegmentShape(gateInputEnd, gateInputStart, this),
            new DeviceSegmentShape(cathodeTopStart, cathodeBottomStart, this),
            new DeviceSegmentShape(cathodeTop, cathodeTopEnd,this),
            new DeviceSegmentShape(keyTop, keyBottom, this),
            new DeviceSegmentShape(cathodeBottomEnd, cathodeBottom, this),
            new DeviceSegmentShape(drainStart, drainTop, this),
            new DeviceSegmentShape(drainTop, drain, this),
            new DeviceSegmentShape(sourceStart, sourceTop, this),
            new DeviceSegmentShape(sourceTop, sourceBottom, this),
            new DeviceSegmentShape(sourceBottomStart, sourceBottom, this),
            new DeviceSegmentShape(source, sourceBottom, this),

            new DeviceSegmentShape(diodeKTop, diodeATop, this),
            new DeviceSegmentShape(diodeACenter, diodeACenter2, this),
            new DeviceSegmentShape(diodeACenter2, diodeABottom, this),
            new DeviceSegmentShape(diodeACenter, diodeABottom,this),
            new DeviceSegmentShape(diodeAMid2, diodeAMid, this),
            new DeviceSegmentShape(diodeABottom, diodeAT, this),
            new DeviceSegmentShape(diodeKTop, diodeKBottom, this),
            new DeviceSegmentShape(diodeAT, diodeATBottom, this),
        };


        // The (int) casts truncate, giving Drain (2, 0), Source (2, 6) and Gate (0, 3); with an
        // odd width such as 5, 5 / 2.0 = 2.5 would become 2.
        Pins = new List<DevicePin>
        {
            new DevicePin((int)(UnrotatedWidth / 2.0), 0, SignalType.Electrical, "Drain", Direction.North, this),

            new DevicePin((int)(UnrotatedWidth / 2.0), UnrotatedHeight, SignalType.Electrical, "Source", Direction.South, this),

            // controlPin
            new DevicePin(0, (int)(UnrotatedHeight / 2.0), SignalType.ControlIn, "Gate", Direction.West, this)
        };


        // The arrow's tip at grid X 1.1 faces the channel at X 1, and its base at X 1.4 spans Y
        // 2.8 to 3.2 on the source row.
        var arrow = new DeviceTriangleShape(triangle, triangleTop, triangleBottom, this);
        Shapes.Add(arrow);
        SetColors(SignalType.Electrical);
        // Copying StrokeColor after SetColors makes the fill match whatever stroke that call
        // leaves in place; moving this line earlier would copy the earlier color.
        arrow.FillColor = arrow.StrokeColor;

        Scopes = Scope.BranchDeviceScopes();

        // The three electrical parameters pass 1 as the second argument and 0, 1, 2 as the third,
        // while the three thermal ones all pass 2 and 0.
        Name.set_display_attributes(true, 3, 2, 3, 2, "");
        Ron.set_display_attributes(false, 1, 0, 2, 1, "");
        Rdon.set_display_attributes(false, 1, 1, 2, 1, "");
        Vdf.set_display_attributes(false, 1, 2, 2, 1, "");
        InitialTemperature.set_display_attributes(false, 2, 0, 2, 1, "");
        LossCalculationFrequency.set_display_attributes(false, 2, 0, 2, 1, "");
        ShowJunctionTemperatureControlPin.set_display_attributes(false, 2, 0, 2, 1, "");
    }

    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

    public override List<Scope> Scopes { get; set; } = new();

    /// <summary>
    /// Builds a new list on every call; the last three entries are not among the fields declared
    /// above.
    /// </summary>
    protected override List<ParameterBase> GetParameters()
    {
        return new()
        {
            Ron,
            Rdon,
            Vdf,
            InitialTemperature,
            LossCalculationFrequency,
            ShowJunctionTemperatureControlPin,
        };
    }


    /// <summary>
    /// All three accessors read Pins by index, so the constructor's drain, source, gate order must
    /// be kept.
    /// </summary>
    public DevicePin Drain => Pins[0];

    public DevicePin Source => Pins[1];

    public DevicePin Gate => Pins[2];
}
