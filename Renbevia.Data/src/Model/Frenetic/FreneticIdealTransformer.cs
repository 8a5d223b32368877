/*
 * Defines a two-winding ideal transformer as a schematic device: the constructor lays out its
 * drawing, pins and scopes, and the properties expose the pins and the V2/V1 ratio. Shape
 * coordinates are fractions of the unrotated body, which is 6 units wide and 4 high. Pin positions
 * are in whole units, so pin y values 1 and 3 land on the winding leads drawn at 0.25 and 0.75.
 * The W1P to W2N accessors read Pins by index, so the order of the pin list must stay as built.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Renbevia.Data.Model.Frenetic;

public class FreneticIdealTransformer : FreneticDevice
{
    /// <summary>
    /// The setter discards any value, so the library name always reads this text.
    /// </summary>
    public override string LibraryItemName { get => "Frenetic Ideal Transformer, 2 Winding"; set { } }

    public override ModelType ModelType => ModelType.IdealTransformerType;
    public override IList<DevicePin> Pins { get; protected set; }
    public override IList<IDeviceShape> Shapes { get; protected set; }
    /// <summary>
    /// Indexes 0 to 3 follow the order of the pin list built in the constructor; reordering that
    /// list remaps these accessors.
    /// </summary>
    public DevicePin W1P { get => Pins[0]; }
    public DevicePin W1N { get => Pins[1]; }
    public DevicePin W2P { get => Pins[2]; }
    public DevicePin W2N { get => Pins[3]; }
    public override string Prefix { get; set; } = "TX";

    /// <summary>
    /// Shown in the property grid under General and excluded from database mapping by NotMapped;
    /// defaults to 10, and the body label prints it under the device name.
    /// </summary>
    [Category("General")]
    [DisplayName("V2/V1")]
    [Description("V2/V1")]
    [Browsable(true)]
    [NotMapped]
    public DoubleParameter Ratio { get; set; } = 10e0;

    /// <summary>
    /// The initializer runs before the constructor body, so the scope loop below starts from an
    /// empty list.
    /// </summary>
    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    public FreneticIdealTransformer()
    {
        // Both sizes must be set before Shapes is built, because the arc radii and the logo size
        // read them.
        UnrotatedHeight = 4;
        UnrotatedWidth = 6;
        // The arc y radius is 0.075 * 6 / 4 = 0.1125, which at height 4 spans 0.45 units, the same
        // as the x radius 0.075 at width 6, so each turn stays round. The multiplication comes
        // first, so the division is not integer division. Primary turns are drawn clockwise and
        // secondary turns counterclockwise. The label lambda reads Name and Ratio each time it is
        // invoked, not once at construction.
        Shapes = new List<IDeviceShape>
        {
            //Primary winding
            new DeviceSegmentShape(0.0,0.2,0.25,0.25, this),
            new DeviceSegmentShape(0.8,1.0,0.25,0.25, this),
            new DeviceArcShape(0.2,0.25,0.35,0.25, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.35,0.25,0.5,0.25, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.5,0.25,0.65,0.25, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.65,0.25,0.8,0.25, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            //Secondary winding
            new DeviceSegmentShape(0.0,0.2,0.75,0.75, this),
            new DeviceSegmentShape(0.8,1.0,0.75,0.75, this),
            new DeviceArcShape(0.2,0.75,0.35,0.75,0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.CounterClockWise,  ArcSegmentShape.Size.Small,this),   
            new DeviceArcShape(0.35,0.75,0.5,0.75, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.CounterClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.5,0.75,0.65,0.75, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.CounterClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.65,0.75,0.8,0.75, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0,  ArcSegmentShape.Direction.CounterClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceTextShape(new PointF(){X=0.5f,Y=1.05f},3,
                ()=> Name + "\n" + Ratio.ToString(),
                    this,0.65f),
            new DeviceTextShape(new PointF(){X=0.95f,Y=0.38f},3, "1", this,0.5f),
            new DeviceTextShape(new PointF(){X=0.95f,Y=0.62f},3, "2", this,0.5f)
        };

        // IDeal transformer symbol lines
        var upper_core_line = new DeviceSegmentShape(0.2, 0.2 + 0.6, 0.25 + 0.2, 0.25 + 0.2, this);
        // The two core bars sit at y 0.45 and 0.55, between the windings at 0.25 and 0.75.
        var lower_core_line = new DeviceSegmentShape(0.2, 0.2 + 0.6, 0.25 + 0.3, 0.25 + 0.3, this);
        upper_core_line.Width = 0.06f;
        // The lower bar copies the upper bar's width, so changing the upper width changes both.
        lower_core_line.Width = upper_core_line.Width;
        Shapes.Add(upper_core_line); Shapes.Add(lower_core_line);

        // Pins
        Pins = new List<DevicePin>()
        {
            new DevicePin(UnrotatedWidth,1,SignalType.Electrical,"W1P",Direction.East,this),
            new DevicePin(0,1,SignalType.Electrical,"W1N",Direction.West,this),
            new DevicePin(UnrotatedWidth,3,SignalType.Electrical,"W2P",Direction.East,this),
            new DevicePin(0,3,SignalType.Electrical,"W2N",Direction.West,this)
        };

        SetColors(SignalType.Electrical);

        // add voltage and current scopes for each winding
        for (int i = Scopes.Count / 2; i < 2; i++) // 2 windings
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
        // The logo is 0.15 of width 6 and 0.15 * 6 / 4 = 0.225 of height 4, both 0.9 units, so it
        // stays square in the top right corner.
        Shapes.Add(new DeviceSVGShape(0.8f, 0, 0.8f + 0.15f, 0 + svg_texture_height_ratio, FreneticDevice.svg_size, FreneticDevice.svg_size, FreneticDevice.svg_d, this) { FillColor = FreneticDevice.svg_fill_color });
    }
    /// <summary>
    /// Returns 2, matching the two pin pairs and two scope pairs built in the constructor.
    /// </summary>
    public override int GetNumberOfWindings()
    {
        return 2;
    }
}
