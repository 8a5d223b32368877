/*
 * Defines a two-terminal inductor device with an inductance value and an initial current; its
 * constructor builds the coil symbol, the P and N pins and the scope list. The body is 6 units
 * wide and 2 high, so the pins at y 1 meet the leads drawn at half height.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Renbevia.Data.Model.Frenetic;

public class FreneticInductor : FreneticDevice
{
    /// <summary>
    /// The setter discards any value, so the library name always reads this text.
    /// </summary>
    public override string LibraryItemName { get => "Frenetic Inductor"; set { } }

    public override ModelType ModelType { get => ModelType.InductorType; }

    public override IList<DevicePin> Pins { get; protected set; }
    public override string Prefix { get; set; } = "L";

    /// <summary>
    /// Defaults to 1000e-6 H, which is 1 mH; the label prints it followed by "H".
    /// </summary>
    [Category("Inductance")]
    [DisplayName("Value [H]")]
    [Description("Inductance value, in H")]
    [Browsable(true)]
    [NotMapped]
    public DoubleParameter Value { get; set; } = 1000e-6;

    [Category("Initial Conditions")]
    [DisplayName("Initial current [A]")]
    [Description("Inductor current, in A")]
    [NotMapped]
    public DoubleParameter Iinit { get; set; } = 0e0;

    /// <summary>
    /// Has no initializer, so it stays null until the constructor assigns it near its end.
    /// </summary>
    public override List<Scope> Scopes { get; set; }
    public override IList<IDeviceShape> Shapes { get; protected set; }

    public DevicePin P { get => Pins[0]; }
    public DevicePin N { get => Pins[1]; }

    public FreneticInductor()
    {
        // Set height and width
        UnrotatedHeight = 2;
        // Both sizes must be set before Shapes is built, because the arc radii and the logo size
        // read them.
        UnrotatedWidth = 6;

        // The arc y radius is 0.075 * 6 / 2 = 0.225 of height 2, which is 0.45 units, matching the
        // x radius 0.075 of width 6, so the four turns stay round. The label at y 1.5 sits below
        // the body, and its lambda reads Name and Value each time it is invoked.
        Shapes = new List<IDeviceShape>
        {
            new DeviceSegmentShape(0,0.2, 0.5,0.5, this),new DeviceSegmentShape(0.8,1.0, 0.5,0.5, this),
            new DeviceArcShape(0.2,0.5, 0.35,0.5, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0, ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.35,0.5, 0.5,0.5, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0, ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.5,0.5, 0.65,0.5, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0, ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceArcShape(0.65,0.5, 0.8,0.5, 0.075,0.075 * UnrotatedWidth / UnrotatedHeight,0, ArcSegmentShape.Direction.ClockWise,  ArcSegmentShape.Size.Small,this),
            new DeviceTextShape(new PointF(){X=0.5f,Y=1.5f},3,
                ()=> Name + "\n" + Value.ToString() + "H",
                    this,0.65f),
        };


        // Pins
        Pins = new List<DevicePin>()
        {
            new DevicePin(0,1,SignalType.Electrical,"P",Direction.West,this),
            new DevicePin(UnrotatedWidth,1,SignalType.Electrical ,"N",Direction.East,this),
        };

        SetColors(SignalType.Electrical);

        // Logo
        var svg_texture_height_ratio = (0.15f * UnrotatedWidth) / (float)UnrotatedHeight;
        // The logo is 0.15 of width 6 and 0.15 * 6 / 2 = 0.45 of height 2, both 0.9 units, placing
        // a square in the top left corner.
        Shapes.Add(new DeviceSVGShape(0, 0, 0.15f, 0 + svg_texture_height_ratio, FreneticDevice.svg_size, FreneticDevice.svg_size, FreneticDevice.svg_d, this) { FillColor = FreneticDevice.svg_fill_color });

        // Takes its scopes from Scope.BranchDeviceScopes instead of a per-winding loop as in the
        // transformers.
        Scopes = Scope.BranchDeviceScopes();
        // by default all scopes are enabled
        foreach (var scope in Scopes)
        {
            scope.Enabled = true;
        }
    }

    /// <summary>
    /// Returns 1 for the single coil.
    /// </summary>
    public override int GetNumberOfWindings()
    {
        return 1;
    }
}
