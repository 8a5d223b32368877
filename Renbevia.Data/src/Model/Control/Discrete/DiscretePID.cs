/*
 * Sets up how the discrete PID block looks and connects on the diagram. The constructor sets a 6
 * by 4 body, draws the outline and labels, adds one input pin and one output pin at mid-height,
 * places the parameter labels, registers the scopes and gives a default sampling time. Kb's
 * editability comes from UpdateKbEditable, which runs once in the constructor and again from the
 * IntegrationMethod change hook. GetParameters hands the block's settings out as a flat list.
 */
using System.Collections.Generic;
using System.Numerics;
using Renbevia.Helper;

namespace Renbevia.Data.Model.Control.Discrete;

public partial class DiscretePID:ControlDevice
{
    #region Display

    /// <summary>
    /// The setter discards assignments, so the library name always stays "Discrete PID".
    /// </summary>
    public override string LibraryItemName { get => "Discrete PID"; set { } }
    public override string Prefix { get; set; } = "PID";
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    public override IList<IDeviceShape> Shapes{ get; protected set; } = new List<IDeviceShape>();

    #endregion
    
    #region Constructor
    public DiscretePID()
    {
        UnrotatedHeight = 4;
        UnrotatedWidth = 6;
        
        // Shape coordinates are fractions between 0 and 1, while the pins below use the grid units
        // set by UnrotatedWidth and UnrotatedHeight.
        Shapes = new List<IDeviceShape>()
        {
            new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
            new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),
            new DeviceRectangleShape(
                (0.1, 0.1), 
                (0.9, 0.9),
                this),
            new DeviceTextShape(
                new System.Drawing.PointF(){X = 0.5f, Y = 0.5f},
                7,
                "PID",
                this, 1.2f),
            new DeviceTextShape(
                new System.Drawing.PointF(){X = 0.8f, Y = 0.3f},
                3,
                "z",
                this, 0.8f)
        };

        // Pins read the size set above, so they must be built after it: with a height of 4, both
        // sit at y = 2, at x = 0 and x = 6.
        Pins = new List<DevicePin>()
        {
            new DevicePin( 0, UnrotatedHeight / 2, SignalType.ControlIn, "In", Direction.West, this, 1), 
            new DevicePin( UnrotatedWidth, UnrotatedHeight / 2, SignalType.ControlOut, "Out", Direction.East, this, 1),
        };
        
        // The third argument goes up by one for each parameter, from 4 for Kp to 12 for
        // SamplingTime, while Name gets -1. IntegrationMethod gets no call.
        Name.set_display_attributes(true, 2, -1, 2, 1, "");
        Kp.set_display_attributes(false, 2, 4, 2, 1, "");
        Kd.set_display_attributes(false, 2, 5, 2, 1, "");
        Kf.set_display_attributes(false, 2, 6, 2, 1, "");
        Ki.set_display_attributes(false, 2, 7, 2, 1, "");
        Iinit.set_display_attributes(false, 2, 8, 2, 1, "");
        Umin.set_display_attributes(false, 2, 9, 2, 1, "");
        Umax.set_display_attributes(false, 2, 10, 2, 1, "");
        Kb.set_display_attributes(false, 2, 11, 2, 1, "");
        SamplingTime.set_display_attributes(false, 2, 12, 2, 1, "");
        
        SetColors(SignalType.ControlOut);
        
        // In and Out share the last argument 0, and the four internal signals take 1 through 4.
        Scopes = new List<Scope>()
        {
            new ("In", ScopeType.ControlInValue, false, 0),
            new ("Out", ScopeType.ControlOutValue, false, 0),
            new ("Proportional contribution", ScopeType.ControlOutValue, false, 1),
            new ("Integrale contribution", ScopeType.ControlOutValue, false, 2),
            new ("Derivative contribution", ScopeType.ControlOutValue, false, 3),
            new("Output before saturation", ScopeType.ControlOutValue, false, 4)
        };
        
        // This must run after the fields are set up, and with the default NoAntiWindup it keeps Kb
        // locked.
        UpdateKbEditable();
        
        SamplingTime.UserValue = "100u";
    }
    #endregion
    
    #region Pins
    
    /// <summary>
    /// These accessors depend on the order of the Pins list: input first, output second.
    /// </summary>
    public DevicePin In => Pins[0];
    public DevicePin Out => Pins[1];

    #endregion

    #region Parameters

    private void UpdateKbEditable()
    {
        Kb.Editable = IntegrationMethod == PIDIntegrationMethodType.BackCalculation;
    }
    
    partial void OnIntegrationMethodParameterChanged(PIDIntegrationMethodParameter value)
    {
        UpdateKbEditable();
    }

    #endregion
    public override ModelType ModelType => ModelType.ControlDiscretePIDType;
    
    public override List<Scope> Scopes { get; set; }
    /// <summary>
    /// A new list is built on each call, and Name is not part of it.
    /// </summary>
    protected override List<ParameterBase> GetParameters()
    {
        return new List<ParameterBase>()
        {
            Kp, Ki, Kd, Umin, Umax, Kb, SamplingTime, Iinit, IntegrationMethod, Kf
        };
    }
}
