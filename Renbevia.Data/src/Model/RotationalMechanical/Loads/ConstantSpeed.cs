/*
 * Builds a one-pin rotational mechanical load that holds the shaft speed at a set value, on the DC
 * voltage source model type. Speed is kept in one observable field and is exposed through Speed
 * and through a hidden Voltage alias that reads and writes the same value. GetParameters returns
 * only Speed.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;

namespace Renbevia.Data.Model.RotationalMechanical.Loads;

public partial class ConstantSpeed : Device
{
    public override ModelType ModelType => ModelType.DCVoltageSourceType;

    public override string LibraryItemName { get => "Constant Speed"; set { } }

    protected override List<ParameterBase> GetParameters() => [Speed];

    /// <summary>
    /// Rotational mechanical Pin
    /// </summary>
    public DevicePin P => Pins[0];
    ///<inheritdoc/>
    public override string Prefix { get; set; } = "W";

    ///<inheritdoc/>
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    ///<inheritdoc/>
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    ///<inheritdoc/>
    public override List<Scope> Scopes { get; set; } = new List<Scope>();
    /// <summary>
    /// Defaults to 1 rad/sec; Speed, Voltage and GetParameters all reach this one field.
    /// </summary>
    [ObservableParameter]
    private DoubleParameter speed = 1;

    public ConstantSpeed() : base()
    {
        UnrotatedHeight = 2;
        UnrotatedWidth = 4;
        Shapes = new List<IDeviceShape>() {
            new DeviceSegmentShape(0,0.1,0.5,0.5,this),
            new DeviceRectangleShape(0.1,0.1,0.9,0.9,this),

        };
        // The pin at (0,1) is the left edge at mid height of the 4 by 2 body, where the lead
        // running from 0 to 0.1 of the width ends.
        Pins = new List<DevicePin>()
        {
            new DevicePin(0,UnrotatedHeight/2,SignalType.RotationalMechanical, "P",Direction.West,this,1),
        };

        Name.set_display_attributes(true, 1, -1, 2);
        Speed.set_display_attributes(true, 0, 2, 4, 1, "rad/sec");

        SetColors(SignalType.RotationalMechanical);
    }

    /// <summary>
    /// Hidden from the property grid; its getter and setter both go through Speed, so the two names
    /// always hold the same value.
    /// </summary>
    [Browsable(false)]
    public DoubleParameter Voltage { get => Speed; set => Speed = value; }

    [Category("General"), DisplayName("Speed [rad/sec]")]
    [Description("Constant Speed Value, in radian per second")]
    public DoubleParameter Speed
    {
        get => speed; set => Set(ref speed, value);
    }
}
