/*
 * Defines a deprecated MOSFET library device set by a gate threshold, K and Lambda, drawn with the
 * same 4 x 6 body and point layout as the MOSFET-with-diode model but without the diode. The
 * constructor fixes the size before building points, because each point is divided by it to become
 * a fraction. Pins are added in D, S, G order, which the Drain, Source and Gate accessors depend
 * on. The gate triangle is appended last and filled with its stroke colour after SetColors, and
 * Scopes is left as an empty list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Electrical.Semiconductors;
/// <summary>
/// It derives directly from Device, so unlike the thermal MOSFET model it has no
/// junction-temperature or losses pin overrides.
/// </summary>
public class PiecewiseLinearInternalMosfet : Device
{
    public override string Prefix { get; set; } = "T";

    /// <inheritdoc />
    public override string LibraryItemName { get => "Piecewise Linear MOSFET (Internal)"; set { } }

    /// <inheritdoc />
    public override ModelType ModelType { get => ModelType.PiecewiseLinearInternalMosfetType; }

    /// <inheritdoc />
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

    /// <inheritdoc />
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();


    /// <inheritdoc cref="Device.Scopes" />
    public override List<Scope> Scopes { get; set; }



    #region Parameters

    /// <summary>
    /// Gets or sets the Gate threshold voltage, in Volts.
    /// </summary>
    [Category("General")]
    [DisplayName("Vgs threshold")]
    [Description("Vgs Threshold")]
    [PropertyOrder(1)]
    [NotMapped]
    public DoubleParameter Vgs_threshold { get; set; } = 3.8;

    /// <summary>
    /// Gets or sets K, that is, Kn' * (W / L).
    /// </summary>
    [Category("General")]
    [DisplayName("K")]
    [Description("K")]
    [PropertyOrder(2)]
    [NotMapped]
    public DoubleParameter K { get; set; } = 35.8;

    /// <summary>
    /// Gets or sets Lambda.
    /// </summary>
    [Category("General")]
    [DisplayName("Lambda")]
    [Description("Lambda")]
    [PropertyOrder(3)]
    [NotMapped]
    public DoubleParameter Lambda { get; set; } = 0.05;
    #endregion


    #region Named Pins

    /// <summary>
    /// Each accessor reads a fixed index, so any change to the constructor's pin order changes
    /// which pin it returns.
    /// </summary>
    public DevicePin Drain => Pins[0];

    public DevicePin Source => Pins[1];

    public DevicePin Gate => Pins[2];

    #endregion


    /// <summary>
    /// Initializes a new instance of the <see cref="PiecewiseLinearInternalMosfet"/> class.
    /// </summary>
    public PiecewiseLinearInternalMosfet()
    {
        // Only Deprecated is set here. SubcircuitInSolver is not assigned, so it keeps whatever
        // the base class gives it.
        Deprecated = true;
        UnrotatedHeight = 6;
        // The size is set before the points, because every point below divides by these two
        // values.
        UnrotatedWidth = 4;

        // The grid units are scaled to fractions. For example, p1 = (0.75 / 4, 1.5 / 6) = (0.1875,
        // 0.25), and the gate plate runs from there down to p2 at 4.5 / 6 = 0.75.
        PointF p1 = new() { X = (float)0.75 / UnrotatedWidth, Y = (float)1.5 / UnrotatedHeight };
        PointF p2 = new() { X = (float)0.75 / UnrotatedWidth, Y = (float)4.5 / UnrotatedHeight };
        // p3 to p8 on x = 1 give three channel pieces separated by gaps of 3/8 = 0.375 unit: 1.5
        // to 2.25, 2.625 to 3.375 and 3.75 to 4.5.
        PointF p3 = new() { X = (float)1 / UnrotatedWidth, Y = (float)1.5 / UnrotatedHeight };
        PointF p4 = new() { X = (float)1 / UnrotatedWidth, Y = (float)2.25 / UnrotatedHeight };
        PointF p5 = new() { X = (float)1 / UnrotatedWidth, Y = ((float)2.25 + (float)3.0 / 8) / UnrotatedHeight };
        PointF p6 = new() { X = (float)1 / UnrotatedWidth, Y = (float)3.375 / UnrotatedHeight };
        PointF p7 = new() { X = (float)1 / UnrotatedWidth, Y = ((float)3.375 + (float)3.0 / 8) / UnrotatedHeight };
        PointF p8 = new() { X = (float)1 / UnrotatedWidth, Y = (float)4.5 / UnrotatedHeight };
        PointF p9 = new() { X = (float)0.75 / UnrotatedWidth, Y = (float)3.0 / UnrotatedHeight };
        // p10 and p11 form the drain stub at y = 1.875 units. The source stub runs along y = 3
        // from p12 to p13, then down to p14 at 4.125, where the p15 leg and the lead from p18
        // meet.
        PointF p10 = new() { X = (float)1 / UnrotatedWidth, Y = ((float)1.5 + (float)3.0 / 8) / UnrotatedHeight };
        PointF p11 = new() { X = (float)2 / UnrotatedWidth, Y = ((float)1.5 + (float)3.0 / 8) / UnrotatedHeight };
        PointF p12 = new() { X = (float)1 / UnrotatedWidth, Y = (float)3.0 / UnrotatedHeight };
        PointF p13 = new() { X = (float)2 / UnrotatedWidth, Y = (float)3.0 / UnrotatedHeight };
        PointF p14 = new() { X = (float)2 / UnrotatedWidth, Y = ((float)4.5 - (float)3.0 / 8) / UnrotatedHeight };
        PointF p15 = new() { X = (float)1 / UnrotatedWidth, Y = ((float)4.5 - (float)3.0 / 8) / UnrotatedHeight };
        // After scaling, p16 = (0, 0.5), p17 = (0.5, 0) and p18 = (0.5, 1). These fall exactly on
        // the G, D and S pins at (0, 3), (2, 0) and (2, 6) in grid units.
        PointF p16 = new() { X = (float)0 / UnrotatedWidth, Y = (float)3.0 / UnrotatedHeight }; //  G
        PointF p17 = new() { X = (float)2 / UnrotatedWidth, Y = (float)0 / UnrotatedHeight }; //  D
        PointF p18 = new() { X = (float)2 / UnrotatedWidth, Y = (float)6 / UnrotatedHeight }; //  S
        // The triangle's tip at x = 1.1 sits just right of the channel at x = 1. Its base at x =
        // 1.4 spans y 2.8 to 3.2 around the y = 3 source stub.
        PointF iv1 = new() { X = (float)1.1 / UnrotatedWidth, Y = (float)3 / UnrotatedHeight }; //  gate triangle I
        PointF iv2 = new() { X = (float)1.4 / UnrotatedWidth, Y = (float)2.8 / UnrotatedHeight }; //  gate triangle II
        PointF iv3 = new() { X = (float)1.4 / UnrotatedWidth, Y = (float)3.2 / UnrotatedHeight }; //  gate triangle III

        // Shapes is rebuilt as a List, so the triangle can still be appended after the pins are
        // created.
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

            //name
            new DeviceTextShape(new PointF { X = 1f, Y = 0.5f }, 3f, () => Name, this)

        };

        // All three pins are Electrical, including G, whose counterpart in the MOSFET-with-diode
        // model is ControlIn. Positions are in grid units: D at (2, 0), S at (2, 6) and G at (0,
        // 3).
        Pins = new List<DevicePin>
        {
            new(UnrotatedWidth / 2, 0, SignalType.Electrical, "D", Direction.North, this),
            new(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "S", Direction.South, this),
            new(0, UnrotatedHeight / 2, SignalType.Electrical, "G", Direction.West, this)
        };

        DeviceTriangleShape deviceShape = new DeviceTriangleShape(iv1, iv2, iv3, this);
        Shapes.Add(deviceShape);

        SetColors(SignalType.Electrical);
        // The fill is copied from the stroke only after SetColors has run, so both end up with the
        // same colour.
        deviceShape.FillColor = deviceShape.StrokeColor;
        // The scope list is set to empty, so this device exposes no scopes.
        Scopes = new();
    }
}
