/*
 * Builds a two-shaft gearbox device that couples two rotational mechanical pins through one gear
 * ratio, on the ideal transformer model type. The ratio is kept in an observable field reached
 * through Gear_ratio, with a hidden Ratio alias that reads and writes the same value, and
 * GetParameters returns it. The constructor sets a 2 by 4 body, draws a boxed gear symbol with a
 * lead on each side, and places the pins at the outer ends of the leads.
 */
using Renbevia.Drawing;
using System.ComponentModel;

namespace Renbevia.Data.Model.RotationalMechanical.Other;

public partial class IdealGearbox : Device
{
    public override string LibraryItemName
    {
        get => "Ideal Gearbox";
        set { }
    }

    public override ModelType ModelType => ModelType.IdealTransformerType;

    protected override List<ParameterBase> GetParameters() => [Gear_ratio];

    public DevicePin S1 => Pins[0];
    public DevicePin S2 => Pins[1];
    ///<inheritdoc/>
    public override string Prefix { get; set; } = "GBX";
    ///<inheritdoc/>
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    ///<inheritdoc/>
    public override List<Scope> Scopes { get; set; } = new List<Scope>();
    ///<inheritdoc/>
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

    /// <summary>
    /// Defaults to a ratio of 2.
    /// </summary>
    [ObservableParameter]
    private DoubleParameter gear_ratio = 2d;

    public IdealGearbox() : base()
    {
        UnrotatedHeight = 4;
        UnrotatedWidth = 2;
        //Dimension 2 - 4

        Shapes = new List<IDeviceShape>() {
            new DeviceSegmentShape(0.1, 0.9, 0.9,0.9,this),
            new DeviceSegmentShape(0.9,0.9,0.9,0.1,this),
            new DeviceSegmentShape(0.9,0.1,0.1,0.1,this),
            new DeviceSegmentShape(0.1,0.1,0.1,0.9,this),
            new DeviceSegmentShape(0.5,0.5,0.8,0.2,this),
            new DeviceSegmentShape(0.45,0.55,0.2,0.2,this),
            new DeviceSegmentShape(0.45,0.55,0.8,0.8,this),
            new DeviceSegmentShape(0.45,0.55,0.6,0.6,this),
            new DeviceSegmentShape(0.2,0.5,0.4,0.4,this),
            new DeviceSegmentShape(0.5,0.8,0.7,0.7,this),
            new DeviceSegmentShape(0.0,0.1,0.5,0.5,this),
            new DeviceSegmentShape(1.0,0.9,0.5,0.5,this),
        };

        // The pin height 2 is written as a literal but equals half of UnrotatedHeight 4, which
        // places both pins at 0.5 of the height where the side leads end; changing the height
        // alone moves the pins off the leads. S1 and S2 read this list by position, so W1P must
        // stay first.
        Pins = new List<DevicePin>()
        {
            new DevicePin(0,2,SignalType.RotationalMechanical, "W1P", Direction.West,this,1),
            new DevicePin(UnrotatedWidth,2,SignalType.RotationalMechanical, "W2P",Direction.East,this,1),
        };

        SetColors(SignalType.RotationalMechanical);

        Name.set_display_attributes(true, 0, -1, 2);
        Gear_ratio.set_display_attributes(false, 0, 4, 2);
    }

    /// <summary>
    /// Hidden from the property grid; its setter goes through Gear_ratio, so both names hold the
    /// same value.
    /// </summary>
    [Browsable(false)]
    public DoubleParameter Ratio { get => Gear_ratio; set => Gear_ratio = value; }

    [Category("General"), DisplayName("Gear Ratio")]
    [Description(" T1/T2 = r1/r2 = W2/W1 where T is the torque, r the gear radius and W the speed")]
    public DoubleParameter Gear_ratio { get => gear_ratio; set => Set(ref gear_ratio, value); }
}
