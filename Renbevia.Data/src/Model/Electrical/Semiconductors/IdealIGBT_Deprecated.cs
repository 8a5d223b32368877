/*
 * A deprecated ideal IGBT with an on-resistance Ron and a forward voltage Vf, built on
 * ThermalDevice and flagged to run as a subcircuit in the solver. The body is 4 wide and 6 high.
 * The collector is on top, the emitter at the bottom, and the gate is a control input on the left.
 * Symbol points are written in grid units and divided by the width and height, so the constructor
 * must set those dimensions before computing any point. The Collector, Emitter and Gate accessors
 * read Pins by index and depend on the list order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using Renbevia.Drawing;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Data.Thermal;

namespace Renbevia.Data.Model.Electrical.Semiconductors;

public class IdealIGBT_Deprecated : ThermalDevice
{
    /// <summary>
    /// Fixed label with a no-op setter, so renaming the library item from outside has no effect.
    /// </summary>
    public override string LibraryItemName
    {
        get => "IGBT";
        set { }
    }

    #region Properties

    public override string Prefix { get; set; } = "IGBT";
    public override ModelType ModelType => ModelType.IdealIGBTType;
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    /// <summary>
    /// Starts as an empty list, and the constructor here does not replace it.
    /// </summary>
    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    /// <summary>
    /// On-Resistance value, in Ohm
    /// </summary>
    [Category("Resistance")]
    [DisplayName("Ron [Ohm]")]
    [Description("On-Resistance value, in Ohm")]
    [PropertyOrder(0)]
    [NotMapped]
    public DoubleParameter Ron { get; set; } = 0.0;

    /// <summary>
    /// Forward voltage, in V
    /// </summary>
    [Category("Voltage")]
    [DisplayName("Forward Voltage [V]")]
    [Description("Forward Voltage, in V")]
    [PropertyOrder(1)]
    [NotMapped]
    public DoubleParameter Vf { get; set; } = 0.0;

    /// <summary>
    /// Grid coordinates on the 4-by-6 body. Both locations sit on the right edge, x 4, at rows 4
    /// and 5. The first faces north and the second faces east.
    /// </summary>
    protected override PointI JunctionTemperaturePinLocation => (4, 4);
    protected override Direction JunctionTemperaturePinDirection => Direction.North;
    protected override PointI LossesPinLocation => (4, 5);
    protected override Direction LossesPinDirection => Direction.East;

    /// <summary>
    /// Index 0 is the collector at (2, 0), index 1 is the emitter at (2, 6) and index 2 is the gate
    /// at (0, 3), as built in the constructor.
    /// </summary>
    public DevicePin Collector => Pins[0];
    public DevicePin Emitter => Pins[1];
    public DevicePin Gate => Pins[2];

    #endregion

    #region Constructors

    public IdealIGBT_Deprecated()
    {
        SubcircuitInSolver = true;
        Deprecated = true;
        UnrotatedHeight = 6;
        UnrotatedWidth = 4;
        // Each value is a grid position divided by the box size to give a 0–1 fraction. For
        // example, X 0.75 / 4 = 0.1875 and Y 1.5 / 6 = 0.25. These lines rely on UnrotatedWidth
        // and UnrotatedHeight being set just above.
        var topLineA = new PointF() { X = 0.75f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
        var bottomLineA = new PointF() { X = 0.75f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };
        var topLineB = new PointF() { X = 1f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
        var bottomLineB = new PointF() { X = 1f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };
        var topLineCCenter = new PointF() { X = 1f / UnrotatedWidth, Y = 2.25f / UnrotatedHeight };
        var topLineCTop = new PointF() { X = 2f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
        var bottomLineCCenter = new PointF() { X = 1f / UnrotatedWidth, Y = 3.75f / UnrotatedHeight };
        var bottomLineCBottom = new PointF() { X = 2f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };
        var backLineCGateCenter = new PointF() { X = 0.75f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
        var backLineCGateBack = new PointF() { X = 0f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
        // The extended points at x 2 reach y 0 and y 6, the top and bottom edges, where the
        // collector and emitter pins sit.
        var topLineCTopExtended = new PointF() { X = 2f / UnrotatedWidth, Y = 0f / UnrotatedHeight };
        var bottomLineCBottomExtended = new PointF() { X = 2f / UnrotatedWidth, Y = 6f / UnrotatedHeight };
        // A small triangle drawn on the lower diagonal, which runs from (1, 3.75) to (2, 4.5) in
        // grid units.
        var triangleStart = new PointF() { X = 1.35f / UnrotatedWidth, Y = 3.9f / UnrotatedHeight };
        var triangleTop = new PointF() { X = 1.275f / UnrotatedWidth, Y = 4.1f / UnrotatedHeight };
        var triangleBottom = new PointF() { X = 1.5f / UnrotatedWidth, Y = 4.125f / UnrotatedHeight };

        // The first segment is the gate lead from x 0 to 0.75 at row 3, ending where the gate pin
        // sits. Two vertical lines at x 0.75 and 1 span rows 1.5 to 4.5. The two diagonals run out
        // to x 2 and then straight to the edges.
        Shapes = new List<IDeviceShape>
        {
            new DeviceSegmentShape(backLineCGateBack, backLineCGateCenter, this),
            new DeviceSegmentShape(topLineA, bottomLineA, this),
            new DeviceSegmentShape(topLineB, bottomLineB, this),
            new DeviceSegmentShape(topLineCCenter, topLineCTop, this),
            new DeviceSegmentShape(topLineCTop, topLineCTopExtended, this),
            new DeviceSegmentShape(bottomLineCCenter, bottomLineCBottom, this),
            new DeviceSegmentShape(bottomLineCBottom, bottomLineCBottomExtended, this),
            new DeviceTriangleShape(triangleStart, triangleTop, triangleBottom, this),
            new DeviceTextShape(new PointF() { X = 0.8f, Y = 0.5f }, 3, () => Name, this, 0.65f)
        };
        // UnrotatedWidth / 2 is 2 and UnrotatedHeight / 2 is 3. The gate is typed ControlIn while
        // collector and emitter are electrical.
        Pins = new List<DevicePin>
        {
            new DevicePin(UnrotatedWidth / 2, 0, SignalType.Electrical, "Collector", Direction.North, this),
            new DevicePin(UnrotatedWidth/2, UnrotatedHeight, SignalType.Electrical, "Emitter", Direction.South, this),
            new DevicePin(0, UnrotatedHeight / 2, SignalType.ControlIn, "Gate", Direction.West, this)
        };
        // The list above already holds a triangle with the same points. This separate instance is
        // kept in a variable so its fill can be set after colouring.
        var triangleShape = new DeviceTriangleShape(triangleStart, triangleTop, triangleBottom, this);
        Shapes.Add(triangleShape);
        // The fill below copies StrokeColor as it stands after this call. Moving that assignment
        // above SetColors would copy an earlier stroke value instead.
        SetColors(SignalType.Electrical);

        // The triangle is always filled
        triangleShape.FillColor = triangleShape.StrokeColor;
    }
    #endregion
}
