/*
 * Defines a deprecated thermal MOSFET-with-diode library device that has three parameters, three
 * pins and a schematic symbol. The constructor sets the 4 x 6 grid size first, because every
 * MOSFET shape point is divided by UnrotatedWidth and UnrotatedHeight to become a 0..1 fraction of
 * the body. The diode points are written directly as fractions. Pins are created in Drain, Source,
 * Gate order, and the named pin accessors rely on that order. SetColors runs before the gate
 * triangle copies its stroke colour into its fill, and Scopes is filled from
 * Scope.BranchDeviceScopes().
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using Renbevia.Data.Thermal;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Electrical.Semiconductors;
/// <summary>
/// Deriving from ThermalDevice is what lets this class override the junction-temperature and losses
/// pin locations. Both use x = 4, which equals UnrotatedWidth, so those pins sit on the right edge
/// at rows 4 and 5.
/// </summary>
public class MosfetWithDiode_Deprecated : ThermalDevice
{
    public override string Prefix { get; set; } = "T";

    /// <inheritdoc />
    public override string LibraryItemName { get => "MOSFET with Diode"; set { } }

    /// <inheritdoc />
    public override ModelType ModelType { get => ModelType.MosfetWithDiodeType; }

    /// <inheritdoc />
    public override IList<DevicePin> Pins  { get; protected set; } = new List<DevicePin>();

    /// <inheritdoc />
    public override IList<IDeviceShape> Shapes  { get; protected set; } = new List<IDeviceShape>();


    /// <inheritdoc cref="Device.Scopes" />
    public override List<Scope> Scopes { get; set; }



    #region Parameters

    /// <summary>
    /// Gets or sets the MOSFET On-Resistance value.
    /// </summary>
    [Category("Resistance")]
    [DisplayName("Ron [Ohm]")]
    [Description("MOSFET On-Resistance value, in Ohm")]
    [PropertyOrder(0)]
    [NotMapped]
    public DoubleParameter Ron { get; set; } = 0;

    /// <summary>
    /// Gets or sets the diode Resistance value.
    /// </summary>
    [Category("Resistance")]
    [DisplayName("Rd [Ohm]")]
    [Description("Diode Resistance value, in Ohm")]
    [PropertyOrder(1)]
    [NotMapped]
    public DoubleParameter Rdon { get; set; } = 0;

    /// <summary>
    /// Gets or sets the diode Forward Voltage value.
    /// </summary>
    [Category("Voltage")]
    [DisplayName("Forward Voltage [V]")]
    [Description("Diode Forward Voltage, in V")]
    [PropertyOrder(2)]
    [NotMapped]
    public DoubleParameter Vdf { get; set; }= 0;

    #endregion

    /// <inheritdoc />
    protected override PointI JunctionTemperaturePinLocation => (4, 4);

    /// <inheritdoc />
    protected override Direction JunctionTemperaturePinDirection => Direction.North;

    /// <inheritdoc />
    protected override PointI LossesPinLocation => (4, 5);

    /// <inheritdoc />
    protected override Direction LossesPinDirection => Direction.East;

    #region Named Pins

    /// <summary>
    /// Drain is index 0 of Pins, and it is correct only because the constructor adds the Drain pin
    /// first. Reordering that list silently changes what Drain, Source and Gate return.
    /// </summary>
    public DevicePin Drain => Pins[0];

    public DevicePin Source => Pins[1];

    public DevicePin Gate => Pins[2];

    #endregion


    /// <summary>
    /// Initializes a new instance of the <see cref="MosfetWithDiode_Deprecated"/> class.
    /// </summary>
    public MosfetWithDiode_Deprecated()
    {
        SubcircuitInSolver = true;
        Deprecated = true;
        // The size must be set before the points below are built, since every MOSFET point divides
        // by these two values.
        UnrotatedHeight = 6;
        UnrotatedWidth = 4;

        // Each point is given in grid units and scaled to a fraction. For example, p1 = (0.75 / 4,
        // 1.5 / 6) = (0.1875, 0.25), the top of the gate plate that runs down to p2 at y = 4.5
        // units.
        PointF p1 = new() { X = (float)0.75 / UnrotatedWidth, Y = (float)1.5 / UnrotatedHeight };
        PointF p2 = new() { X = (float)0.75 / UnrotatedWidth, Y = (float)4.5 / UnrotatedHeight };
        // p3 to p8 lie on x = 1 and form three channel pieces: 1.5 to 2.25, 2.625 to 3.375 and
        // 3.75 to 4.5 units. Each gap is 3/8 = 0.375.
        PointF p3 = new() { X = (float)1 / UnrotatedWidth, Y = (float)1.5 / UnrotatedHeight };
        PointF p4 = new() { X = (float)1 / UnrotatedWidth, Y = (float)2.25 / UnrotatedHeight };
        PointF p5 = new() { X = (float)1 / UnrotatedWidth, Y = ((float)2.25 + (float)3.0 / 8) / UnrotatedHeight };
        PointF p6 = new() { X = (float)1 / UnrotatedWidth, Y = (float)3.375 / UnrotatedHeight };
        PointF p7 = new() { X = (float)1 / UnrotatedWidth, Y = ((float)3.375 + (float)3.0 / 8) / UnrotatedHeight };
        PointF p8 = new() { X = (float)1 / UnrotatedWidth, Y = (float)4.5 / UnrotatedHeight };
        // p9 is the middle of the gate plate, where the gate lead from p16 ends.
        PointF p9 = new() { X = (float)0.75 / UnrotatedWidth, Y = (float)3.0 / UnrotatedHeight };
        PointF p10 = new() { X = (float)1 / UnrotatedWidth, Y = ((float)1.5 + (float)3.0 / 8) / UnrotatedHeight };
        // p10 to p11 is the drain stub at y = 1.5 + 0.375 = 1.875 units. It runs from the channel
        // out to the x = 2 column, which then rises to p17.
        PointF p11 = new() { X = (float)2 / UnrotatedWidth, Y = ((float)1.5 + (float)3.0 / 8) / UnrotatedHeight };
        PointF p12 = new() { X = (float)1 / UnrotatedWidth, Y = (float)3.0 / UnrotatedHeight };
        PointF p13 = new() { X = (float)2 / UnrotatedWidth, Y = (float)3.0 / UnrotatedHeight };
        PointF p14 = new() { X = (float)2 / UnrotatedWidth, Y = ((float)4.5 - (float)3.0 / 8) / UnrotatedHeight };
        PointF p15 = new() { X = (float)1 / UnrotatedWidth, Y = ((float)4.5 - (float)3.0 / 8) / UnrotatedHeight };
        // These three points coincide with the pins after scaling. p16 = (0, 0.5) matches Gate at
        // (0, 3), p17 = (2/4, 0) = (0.5, 0) matches Drain at (2, 0), and p18 = (0.5, 1) matches
        // Source at (2, 6).
        PointF p16 = new() { X = (float)0 / UnrotatedWidth, Y = (float)3.0 / UnrotatedHeight }; //  G
        PointF p17 = new() { X = (float)2 / UnrotatedWidth, Y = (float)0 / UnrotatedHeight }; //  D
        PointF p18 = new() { X = (float)2 / UnrotatedWidth, Y = (float)6 / UnrotatedHeight }; //  S
        // The triangle's tip is at x = 1.1, just right of the channel at x = 1, and its base at x
        // = 1.4 spans y 2.8 to 3.2. That centres it on the source stub at y = 3.
        PointF iv1 = new() { X = (float)1.1 / UnrotatedWidth, Y = (float)3 / UnrotatedHeight }; //  gate triangle I
        PointF iv2 = new() { X = (float)1.4 / UnrotatedWidth, Y = (float)2.8 / UnrotatedHeight }; //  gate triangle II
        PointF iv3 = new() { X = (float)1.4 / UnrotatedWidth, Y = (float)3.2 / UnrotatedHeight }; //  gate triangle III

        // The diode values below are already fractions of the size and are not divided again. Only
        // Y = diodeBarYPosition holds the diode bar at a height of 0.6.
        float diodeTriangleYPosition = (float)0.4;
        float diodeSideSize = (float)0.3;
        float diodeBarYPosition = (float)0.6;
        // An x of 0.75 of the width is 3 grid units. This places the diode to the right of the
        // drain-source column at 0.5, so it is drawn in parallel with the transistor.
        float referenceArrowX = (float)0.75;
        float referenceArrowHeight = (float)0.22;
        // The two referenceArrow points form a horizontal link at y = 0.78, about 4.68 units, from
        // the diode column back to the x = 0.5 column. The referenceVerticalArrow points do the
        // same at y = 0.22 on the drain side.
        PointF referenceArrow1 = new PointF(){Y = 1 - referenceArrowHeight, X = referenceArrowX };
        PointF referenceArrow2 = new() { Y = 1 - referenceArrowHeight, X = 0.5f };
        PointF diodeArrow1 = new() { Y = diodeBarYPosition, X = referenceArrowX };
        PointF diodeArrow2 = new() { Y = diodeBarYPosition, X = referenceArrowX + diodeSideSize/2 };
        // diodeArrow2 and diodeArrow3 span x 0.6 to 0.9 at y = 0.6 and form the triangle's base.
        // The apex diodeTriangleP1 is at y = 0.4, where the P2-P3 line crosses it, so the triangle
        // points up toward the drain link.
        PointF diodeArrow3 = new() { Y = diodeBarYPosition, X = referenceArrowX - diodeSideSize / 2 };
        PointF diodeTriangleP1 = new() { Y = diodeTriangleYPosition, X = referenceArrowX };
        PointF diodeTriangleP2 = new() { Y = diodeTriangleYPosition, X = referenceArrowX + diodeSideSize / 2 };
        PointF diodeTriangleP3 = new() { Y = diodeTriangleYPosition, X = referenceArrowX - diodeSideSize / 2 };
        PointF referenceVerticalArrowP2 = new() { Y = referenceArrowHeight, X = referenceArrowX };
        PointF referenceVerticalArrowP1 = new() { Y = referenceArrowHeight, X = 0.5f };

        // This replaces the empty default list. It is built as a List so that the gate triangle
        // can still be appended with Add further down.
        Shapes = new List<IDeviceShape>
        {
            //gate line
            new DeviceSegmentShape(p16, p9, this),

            //mosfet
            //gate
            new DeviceSegmentShape(p1, p2, this),
            new DeviceSegmentShape(p3, p4, this),
            new DeviceSegmentShape(p5, p6, this),
            new DeviceSegmentShape(p7, p8, this),
            //drain
            new DeviceSegmentShape(p10, p11, this),
            new DeviceSegmentShape(p11, p17, this),
            //source
            new DeviceSegmentShape(p12, p13, this),
            new DeviceSegmentShape(p13, p14, this),
            new DeviceSegmentShape(p15, p14, this),
            new DeviceSegmentShape(p18, p14, this),

            //diode
            //base
            new DeviceSegmentShape(referenceArrow1, diodeArrow1, this),
            new DeviceSegmentShape(diodeArrow2, diodeArrow3, this),
            //arrow
            new DeviceSegmentShape(diodeArrow3, diodeTriangleP1, this),
            new DeviceSegmentShape(diodeArrow2, diodeTriangleP1, this),
            new DeviceSegmentShape(diodeTriangleP3, diodeTriangleP2, this),

            //arrow connector 
            new DeviceSegmentShape(diodeTriangleP1, referenceVerticalArrowP2, this),
            new DeviceSegmentShape(referenceArrow1, referenceArrow2, this),
            new DeviceSegmentShape(referenceVerticalArrowP2, referenceVerticalArrowP1, this),

            //name
            new DeviceTextShape(new PointF { X = 1f, Y = 0.5f }, 3f, () => Name, this)

        };

        // Pins use grid units, not fractions: Drain at (2, 0) facing north, Source at (2, 6)
        // facing south, and Gate at (0, 3) facing west. Gate is typed ControlIn, while Drain and
        // Source are Electrical.
        Pins = new List<DevicePin>
        {
            new(UnrotatedWidth / 2, 0, SignalType.Electrical, "Drain", Direction.North, this),
            new(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "Source", Direction.South, this),
            new(0, UnrotatedHeight / 2, SignalType.ControlIn, "Gate", Direction.West, this)
        };

        // The triangle is added after the pins, so it is the last entry in Shapes.
        DeviceTriangleShape deviceShape = new DeviceTriangleShape(iv1, iv2, iv3, this);
        Shapes.Add(deviceShape);

        SetColors(SignalType.Electrical);
        // The fill copies the stroke colour, so this line must come after SetColors. Otherwise the
        // fill would take whatever stroke colour the triangle had before colouring.
        deviceShape.FillColor = deviceShape.StrokeColor;

        // Unlike the other semiconductor models here, this one gets the branch device scope set
        // rather than an empty list.
        Scopes = Scope.BranchDeviceScopes();
    }


}
