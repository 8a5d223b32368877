/*
 * Builds a rotational mechanical load whose torque follows a control input, on the controlled
 * current source model type, drawn as a box labelled Torque. It has no editable parameters, since
 * GetParameters returns an empty list. The mechanical pin P and the control pin In are reached by
 * list position, and one scope tracks the input value.
 */
using Renbevia.Drawing;

namespace Renbevia.Data.Model.RotationalMechanical.Loads;

public class ControlledTorque : Device
{
    public override string LibraryItemName
    {
        get => "Controlled Torque"; set { }
    }

    public override ModelType ModelType => ModelType.ControlledCurrentSourceType;

    ///<inheritdoc/>
    protected override List<ParameterBase> GetParameters() => [];
    /// <summary>
    /// Rotational mechanical Pin
    /// </summary>
    public DevicePin P => Pins[0];
    /// <summary>
    /// Control input
    /// </summary>
    public Pin In => Pins[1];
    ///<inheritdoc/>
    public override string Prefix { get; set; } = "T";

    ///<inheritdoc/>
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    ///<inheritdoc/>
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    ///<inheritdoc/>
    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    public ControlledTorque() : base()
    {
        #region Dimensions

        UnrotatedHeight = 2;
        UnrotatedWidth = 4;

        #endregion
        #region Shapes and pins

        // Shapes use fractions of the 4 by 2 body, so the label at (0.5,0.5) lands at the centre,
        // (2,1), and the lead spans the first 0.4 units on the left.
        Shapes = new List<IDeviceShape>() {
            new DeviceSegmentShape(0,0.1,0.5,0.5,this),
            new DeviceRectangleShape(0.1,0.1,0.9,0.9,this),
            new DeviceTextShape((0.5,0.5),3,"Torque",this,0.65f),
        };
        // Order matters, because P reads Pins[0] and In reads Pins[1].
        Pins = new List<DevicePin>()
        {
            new DevicePin(0,UnrotatedHeight/2,SignalType.RotationalMechanical, "P",Direction.West,this,1),
            new DevicePin(UnrotatedWidth,UnrotatedHeight/2,SignalType.ControlIn,"In",Direction.East,this,1),
        };
        #endregion

        Name.set_display_attributes(true, 1, -1, 2);
        SetColors(SignalType.RotationalMechanical);

        #region Scopes

        // Replaces the empty list from the initializer with one scope named In, of the control
        // input value type.
        Scopes = new List<Scope>() { new Scope("In", ScopeType.ControlInValue, false) };

        #endregion
    }
}
