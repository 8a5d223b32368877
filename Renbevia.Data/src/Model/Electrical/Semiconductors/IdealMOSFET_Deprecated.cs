/*
 * Defines a deprecated schematic device that acts as an ideal controlled switch with a single
 * on-resistance parameter and thermal pins from its base class. Its constructor fixes a 4 by 6
 * body and builds the symbol from line segments, a name label and a filled triangle, with points
 * given as fractions of that size. It then creates the pins in the order drain, source, gate,
 * which the Drain, Source and Gate properties read by index 0, 1 and 2. It ends by building the
 * list of scopes.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Data.Thermal;

namespace Renbevia.Data.Model.Electrical.Semiconductors;

/// <inheritdoc />
public class IdealMOSFET_Deprecated : ThermalDevice
{
    #region Electrical Specific Properties

    /// <inheritdoc />
    public override string LibraryItemName
    {
        // The getter always returns the fixed library name, and the empty setter throws away any
        // value assigned to it.
        get => "MOSFET";
        set
        {
        }
    }

    /// <inheritdoc />
    public override ModelType ModelType => ModelType.ControlledSwitchType;

    /// <inheritdoc />
    public override List<Scope> Scopes { get; set; }

    /// <summary>
    /// Drain electrical pin.
    /// </summary>
    public DevicePin Drain => Pins[0];

    /// <summary>
    /// Source electrical pin.
    /// </summary>
    public DevicePin Source => Pins[1];

    /// <summary>
    /// Gate control pin.
    /// </summary>
    public DevicePin Gate => Pins[2];

    #endregion

    /// <inheritdoc />
    public override string Prefix { get; set; } = "T";

    /// <summary>
    /// On-Resistance value, in Ohm
    /// </summary>
    [Category("Resistance")]
    [DisplayName("Ron [Ohm]")]
    [Description("On-Resistance value, in Ohm")]
    [PropertyOrder(0)]
    [NotMapped]
    public DoubleParameter Ron { get; set; } = 0;

    /// <inheritdoc />
    public override IList<DevicePin> Pins { get; protected set; }
        = [];

    /// <inheritdoc />
    public override IList<IDeviceShape> Shapes { get; protected set; } = [];

    /// <inheritdoc />
    protected override PointI JunctionTemperaturePinLocation => (4, 4);

    /// <inheritdoc />
    protected override Direction JunctionTemperaturePinDirection => Direction.North;

    /// <inheritdoc />
    protected override PointI LossesPinLocation => (4, 5);

    /// <inheritdoc />
    protected override Direction LossesPinDirection => Direction.East;

    /// <summary>
    /// Initializes IdealMOSFET_Deprecated
    /// </summary>
    public IdealMOSFET_Deprecated()
    {
        // Set first, before any geometry is built, so the inherited deprecation flag is already
        // true once construction finishes.
        Deprecated = true;

        // Every point below is divided by these two values, so they must be assigned before any
        // PointF is created.
        UnrotatedHeight = 6;
        UnrotatedWidth = 4;

        // Each point is normalized to the 0..1 range of the body. For example, .75 / 4 = 0.1875
        // across and 1.5 / 6 = 0.25 down.
        PointF p0D = new()
            { X = .75f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
        PointF p0S = new()
            { X = .75f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };
        PointF pc0_D = new() { X = 1f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
        // The vertical line at x = 1 is split into three segments: 1.5–2.25, 2.625–3.375 and
        // 3.75–4.5. This leaves two gaps, at 2.25–2.625 and 3.375–3.75.
        PointF pc_DS1 = new()
            { X = 1f / UnrotatedWidth, Y = 2.25f / UnrotatedHeight };
        PointF pc_DS2 = new()
            { X = 1f / UnrotatedWidth, Y = 2.625f / UnrotatedHeight };
        PointF pc_GS1 = new()
            { X = 1f / UnrotatedWidth, Y = 3.375f / UnrotatedHeight };
        PointF pc_GS2 = new()
            { X = 1f / UnrotatedWidth, Y = 3.75f / UnrotatedHeight };
        PointF pc1_S = new()
            { X = 1f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };
        PointF pgC1 = new()
            { X = .75f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
        // These points draw the drain lead: from the channel at y = 1.875, across to x = 2, then
        // up to the top edge at pD.
        PointF pgD = new()
            { X = 1f / UnrotatedWidth, Y = 1.875f / UnrotatedHeight };
        PointF pc1_D = new()
            { X = 2f / UnrotatedWidth, Y = 1.875f / UnrotatedHeight };
        PointF pc1_C = new() { X = 1f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
        PointF pc2_C = new() { X = 2f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
        PointF pc2_S = new()
            { X = 2f / UnrotatedWidth, Y = 4.125f / UnrotatedHeight };
        PointF pc3_S = new()
            { X = 1f / UnrotatedWidth, Y = 4.125f / UnrotatedHeight };
        // The gate lead runs from the left edge at mid-height (y = 3 of 6) to x = .75, level with
        // the gate pin placed at (0, UnrotatedHeight / 2).
        PointF pgG = new() { X = 0, Y = 3f / UnrotatedHeight };
        PointF pD = new() { X = 2f / UnrotatedWidth, Y = 0 };
        PointF pS = new() { X = 2f / UnrotatedWidth, Y = 6f / UnrotatedHeight };
        // These three points form the small arrow-head triangle. Its tip is at x = 1.1 and its
        // base at x = 1.4, spanning y = 2.8 to 3.2.
        PointF p3C
            = new() { X = 1.1f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
        PointF p3CR1 = new()
            { X = 1.4f / UnrotatedWidth, Y = 2.8f / UnrotatedHeight };
        PointF p3CR2 = new()
            { X = 1.4f / UnrotatedWidth, Y = 3.2f / UnrotatedHeight };

        // Shapes
        Shapes =
        [
            new DeviceSegmentShape(pgG, pgC1, this),
            new DeviceSegmentShape(p0D, p0S, this),
            new DeviceSegmentShape(pc0_D, pc_DS1, this),
            new DeviceSegmentShape(pc_DS2, pc_GS1, this),
            new DeviceSegmentShape(pc_GS2, pc1_S, this),
            new DeviceSegmentShape(pgD, pc1_D, this),
            new DeviceSegmentShape(pc1_D, pD, this),
            new DeviceSegmentShape(pc1_C, pc2_C, this),
            new DeviceSegmentShape(pc2_C, pc2_S, this),
            new DeviceSegmentShape(pc3_S, pc2_S, this),
            new DeviceSegmentShape(pS, pc2_S, this),
            new DeviceTextShape(new PointF { X = .8f, Y = 0.5f }, 3,
                () => Name, this, 0.65f)
        ];

        // Pins
        Pins =
        [
            new DevicePin(UnrotatedWidth / 2, 0, SignalType.Electrical,
                "P", Direction.North, this),
            new DevicePin(UnrotatedWidth / 2, UnrotatedHeight,
                SignalType.Electrical, "N", Direction.South, this),
            new DevicePin(0, UnrotatedHeight / 2, SignalType.ControlIn,
                "In", Direction.West, this)
        ];

        // Triangle
        DeviceTriangleShape triangle = new(p3C, p3CR1, p3CR2, this);
        // The triangle is appended after the list is built, so it is already in Shapes when
        // SetColors runs.
        Shapes.Add(triangle);
        SetColors(SignalType.Electrical);
        // This is assigned after SetColors, so the fill copies whatever stroke colour that call
        // left on the triangle.
        triangle.FillColor = triangle.StrokeColor;

        // Starts from the shared branch-device scopes and adds one scope named "In", the same name
        // as the gate pin, for the control input value.
        List<Scope> scopes = Scope.BranchDeviceScopes();
        scopes.Add(new("In", ScopeType.ControlInValue, false, 0));
        Scopes = scopes;
    }
}
