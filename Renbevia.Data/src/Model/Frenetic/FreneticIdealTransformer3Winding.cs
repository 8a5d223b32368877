/*
 * Defines a three-winding ideal transformer device whose constructor builds its symbol, six pins
 * and six scopes, with V2/V1 and V3/V1 ratios as editable properties. The body is 4 units wide and
 * 12 high. Shapes use fractions of that box while pins use whole units, so pin y values 4 and 8
 * meet the primary leads at 1/3 and 2/3, and 1, 5, 7 and 11 meet the secondary and tertiary leads
 * at matching twelfths. The primary sits on the west edge and both other windings on the east,
 * each coil stacked vertically. The W1P to W3N accessors depend on the pin list order.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Renbevia.Data.Model.Frenetic;

public class FreneticIdealTransformer3Winding : FreneticDevice
{
    /// <summary>
    /// The setter discards any value, so the library name always reads this text.
    /// </summary>
    public override string LibraryItemName { get => "Frenetic Ideal Transformer, 3 Winding"; set { } }

    public override ModelType ModelType => ModelType.ThreeWindingIdealTransformerType;
    public override IList<DevicePin> Pins { get; protected set; }
    public override IList<IDeviceShape> Shapes { get; protected set; }
    /// <summary>
    /// Indexes 0 to 5 follow the order of the pin list built in the constructor; keep the two in
    /// step.
    /// </summary>
    public DevicePin W1P { get => Pins[0]; }
    public DevicePin W1N { get => Pins[1]; }
    public DevicePin W2P { get => Pins[2]; }
    public DevicePin W2N { get => Pins[3]; }
    public DevicePin W3P { get => Pins[4]; }
    public DevicePin W3N { get => Pins[5]; }

    public override string Prefix { get; set; } = "TX";

    /// <summary>
    /// Both ratios default to 10, are shown under General in the property grid and are kept out of
    /// database mapping; neither appears in the body label, which shows only the name.
    /// </summary>
    [Category("General")]
    [DisplayName("V2/V1")]
    [Description("V2/V1")]
    [Browsable(true)]
    [NotMapped]
    public DoubleParameter Ratio21 { get; set; } = 10e0;

    [Category("General")]
    [DisplayName("V3/V1")]
    [Description("V3/V1")]
    [Browsable(true)]
    [NotMapped]
    public DoubleParameter Ratio31 { get; set; } = 10e0;

    /// <summary>
    /// Empty before the constructor body runs, which the scope loop relies on.
    /// </summary>
    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    public FreneticIdealTransformer3Winding()
    {
        // Both sizes must be set before Shapes is built, because the arc radii and the logo size
        // read them.
        UnrotatedHeight = 12;
        UnrotatedWidth = 4;

        // (float)1/3 casts 1 before dividing, giving 0.333f rather than the integer result 0. The
        // arc x radius 0.075 of width 4 is 0.3 units and the y radius 0.075 * 4 / 12 = 0.025 of
        // height 12 is also 0.3 units, so turns stay round. Each coil has four turns one twelfth
        // tall; primary arcs run counterclockwise and the other two clockwise. The name label at y
        // -0.05 sits above the body, and the core bars run vertically at x 0.45 and 0.55.
        Shapes = new List<IDeviceShape>
        {
            //Primary winding
            new DeviceSegmentShape(0,0.25f, (float)1/3, (float)1/3, this),
            new DeviceSegmentShape(0,0.25f, (float)2/3, (float)2/3, this),
            new DeviceArcShape(0.25,(float)1/3, 0.25,(float)5/12, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.CounterClockWise,  ArcSegmentShape.Size.Small,this),   
            new DeviceArcShape(0.25,(float)5/12,0.25,0.5,   0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.CounterClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.25,0.5,0.25,(float)7/12,   0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.CounterClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.25,(float)7/12,0.25, (float)8/12,0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.CounterClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceTextShape(new PointF(){X=0.1f,Y=(float)3.5/12},3 , "1", this,0.5f),
            //---------
            //Secondary winding
            new DeviceSegmentShape(0.75f,1, (float)1/12, (float)1/12, this),
            new DeviceSegmentShape(0.75f,1, (float)5/12, (float)5/12, this),
            new DeviceArcShape(0.75,(float)1/12, 0.75,(float)2/12, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.75,(float)2/12,  0.75,(float)3/12, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.75,(float)3/12,  0.75,(float)4/12, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.75,(float)4/12, 0.75,(float)5/12, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceTextShape(new PointF(){X=0.9f,Y=(float)1/24},3 , "2", this,0.5f),
            //---------
            //Tertiary winding
            new DeviceSegmentShape(0.75f,1, (float)7/12, (float)7/12, this),
            new DeviceSegmentShape(0.75f,1, (float)11/12, (float)11/12, this),
            new DeviceArcShape(0.75,(float)7/12, 0.75,(float)8/12, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),   
            new DeviceArcShape(0.75,(float)8/12,  0.75,(float)9/12, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.75,(float)9/12,  0.75,(float)10/12, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.75,(float)10/12, 0.75,(float)11/12, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceTextShape(new PointF(){X=0.9f,Y=(float)6.5/ 12},3 , "3", this,0.5f),
            new DeviceTextShape(new PointF(){X=0.5f,Y=-0.05f},3,
                ()=> Name, this,0.65f),
            // IDeal transformer symbol lines
            new DeviceSegmentShape(0.45,0.45, (float)1/12, (float)11/12, this){Width = 0.06f},
            new DeviceSegmentShape(0.55,0.55, (float)1/12, (float)11/12, this){Width = 0.06f}
        };

        // Each pin sits where its lead ends: W1P at y 4 of 12 matches the lead at 1/3, W2N at y 5
        // matches 5/12, and W3N at y 11 matches 11/12.
        Pins = new List<DevicePin>()
        {
            new DevicePin(0,4,SignalType.Electrical,"W1P",Direction.West,this),
            new DevicePin(0,8,SignalType.Electrical,"W1N",Direction.West,this),
            new DevicePin(UnrotatedWidth,1,SignalType.Electrical,"W2P",Direction.East,this),
            new DevicePin(UnrotatedWidth,5,SignalType.Electrical,"W2N",Direction.East,this),
            new DevicePin(UnrotatedWidth,7,SignalType.Electrical,"W3P",Direction.East,this),
            new DevicePin(UnrotatedWidth,11,SignalType.Electrical,"W3N",Direction.East,this),
        };

        SetColors(SignalType.Electrical);

        // add voltage and current scopes for each winding

        for (int i = Scopes.Count / 2; i < 3; i++) // 3 windings
        {
            string windingName = $"W{i + 1}";
            string voltageScopeName = windingName + " - Voltage";
            string currentScopeName = windingName + " - Current";

            Scopes.Add(new Scope(voltageScopeName, ScopeType.BranchVoltage, false, i));
            Scopes.Add(new Scope(currentScopeName, ScopeType.BranchCurrent, false, i));
        }

        foreach (var scope in Scopes)
            scope.Enabled = true; // default enable all scopes

        // Logo
        var svg_texture_height_ratio = (0.15f * UnrotatedWidth) / (float)UnrotatedHeight;
        // The logo is 0.15 of width 4, which is 0.6 units, and 0.15 * 4 / 12 = 0.05 of height 12,
        // also 0.6 units. The 0.08 added to both y values moves it down to span 0.08 to 0.13
        // without changing its height.
        Shapes.Add(new DeviceSVGShape(0.2f, 0+ 0.08f, 0.2f + 0.15f, 0 + svg_texture_height_ratio + 0.08f, FreneticDevice.svg_size, FreneticDevice.svg_size, FreneticDevice.svg_d, this) { FillColor = FreneticDevice.svg_fill_color });
    }
    /// <summary>
    /// Returns 3, matching the three pin pairs and three scope pairs built in the constructor.
    /// </summary>
    public override int GetNumberOfWindings()
    {
        return 3;
    }
}
