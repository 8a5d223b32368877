/*
 * Builds a rotational mechanical load whose speed follows a control input, on the controlled
 * voltage source model type. It has a mechanical pin P on the left, a control pin In on the right,
 * and a single scope on the input value. The constructor sets the sizes before building the shapes
 * and pins that read them.
 */
using Renbevia.Drawing;
using System.Collections.Generic;

namespace Renbevia.Data.Model.RotationalMechanical.Loads;

public class ControlledSpeed : Device
{
    public override string LibraryItemName { get => "Controlled Speed"; set { } }
    public override ModelType ModelType => ModelType.ControlledVoltageSourceType;

    /// <summary>
    /// Rotational mechanical Pin
    /// </summary>
    public DevicePin P => Pins[0];
    /// <summary>
    /// Control input
    /// </summary>
    public Pin In => Pins[1];
    ///<inheritdoc/>
    public override string Prefix { get; set; } = "W";

    ///<inheritdoc/>
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    ///<inheritdoc/>
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    ///<inheritdoc/>
    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    public ControlledSpeed() : base()
    {
        #region Dimensions

        UnrotatedHeight = 2;
        UnrotatedWidth = 4;

        #endregion
        #region Shapes and pins

        Shapes = new List<IDeviceShape>() {
            new DeviceSegmentShape(0,0.1,0.5,0.5,this),
            new DeviceRectangleShape(0.1,0.1,0.9,0.9,this),
        };
        // List order fixes the accessors: P is Pins[0] at (0,1) and In is Pins[1] at (4,1), both
        // at mid height of the 4 by 2 body.
        Pins = new List<DevicePin>()
        {
            new DevicePin(0,UnrotatedHeight/2,SignalType.RotationalMechanical,"P",Direction.West,this,1),
            new DevicePin(UnrotatedWidth,UnrotatedHeight/2,SignalType.ControlIn,"In",Direction.East,this,1),
        };
        #endregion

        SetColors(SignalType.RotationalMechanical);

        Name.set_display_attributes(true, 1, -1, 2);

        #region Scopes

        // Replaces the empty list from the initializer with one scope named In, of the control
        // input value type.
        Scopes = new List<Scope>()  { new Scope("In", ScopeType.ControlInValue, false) };

        #endregion
    }
}
