/*
 * A four-pin voltage source whose only parameter is Gain. The Gain property wraps a
 * DoubleParameter field so that a change to that parameter's UserValue raises a Gain change on the
 * device itself. The handler is attached lazily on the first read, or whenever a new parameter
 * object is assigned, and a flag records whether the current object is hooked. The constructor
 * draws a diamond with two short left-hand stubs on a 4-by-8 grid, places the pins, sets display
 * attributes and defines three scopes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Text.Json.Serialization;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Electrical.Sources;

/// <summary>
/// VoltageControlledVoltageSource - a voltage source whose voltage depends on another voltage in the circuit
/// </summary>
public class VoltageControlledVoltageSource : Device
{
    /// <summary>
    /// The field initializer bypasses the Gain setter, so this object is not hooked until Gain is
    /// first read.
    /// </summary>
    [ObservableParameter]
    private DoubleParameter gain = 1.0;

    /// <summary>
    /// Fixed label. The setter ignores any value.
    /// </summary>
    public override string LibraryItemName
    {
        get => "Voltage Controlled Voltage Source";
        set { }
    }

    #region Properties
      
    public override string Prefix { get; set; } = "VCVS";
    public override ModelType ModelType => ModelType.VoltageControlledVoltageSourceType;  
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    public override List<Scope> Scopes { get; set; } = new List<Scope>();
      
    /// <summary>
    /// Gain is read through its getter, so building this list also attaches the change handler if
    /// that has not happened yet.
    /// </summary>
    protected override List<ParameterBase> GetParameters()
    {
        return new List<ParameterBase>
            {
                Gain
            };
    }

    /// <summary>
    /// Controlling voltage
    /// </summary>
    public DevicePin CP => Pins[1];
    /// <summary>
    /// The accessor names differ from the pin labels. CN is index 3 ("L", lower left), P is index 0
    /// ("M", top) and N is index 2 ("N", bottom). CP is index 1 ("K", upper left).
    /// </summary>
    public DevicePin CN => Pins[3];
    public DevicePin P => Pins[0];
    public DevicePin N => Pins[2];
    /// <summary>
    /// Voltage Gain
    /// </summary>
    [Category("General")]
    [DisplayName("Gain")]
    [Description("Gain")]
    public DoubleParameter Gain
    {
        get
        {
            // The flag stops repeated reads from attaching the handler more than once. A null
            // field is returned as is, without subscribing.
            if (!__observableParameter_GainSubscribed && gain is not null)
            {
                gain.PropertyChanged += OnGainParameterChanged;
                __observableParameter_GainSubscribed = true;
            }
            return gain;
        }
        set
        {
            // Assigning a value equal to the current one, under DoubleParameter's default
            // equality, leaves the subscription unchanged and raises nothing.
            if (!EqualityComparer<DoubleParameter>.Default.Equals(gain, value))
            {
            if (gain is not null)
            {
                // The old object is unhooked first, so its later edits no longer raise Gain on
                // this device.
                gain.PropertyChanged -= OnGainParameterChanged;
                __observableParameter_GainSubscribed = false;
            }
            
            gain = value;
            
            // Assigning null leaves the flag false. A later non-null value is hooked here, or on a
            // later read if the field is set some other way.
            if (value is not null)
            {
                value.PropertyChanged += OnGainParameterChanged;
                __observableParameter_GainSubscribed = true;
            }
            
                OnPropertyChanged(nameof(Gain));
            }
        }
    }

    /// <summary>
    /// True only while OnGainParameterChanged is attached to the object currently held in gain.
    /// </summary>
    private bool __observableParameter_GainSubscribed;

    /// <summary>
    /// Only UserValue changes are forwarded as a Gain change. Any other property change on the
    /// parameter is ignored.
    /// </summary>
    private void OnGainParameterChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            var __ = gain;
            OnPropertyChanged(nameof(Gain));
        }
    }
    #endregion


    public VoltageControlledVoltageSource()
    {
        // The box is 4 grid units wide and 8 high. The diamond's corners are at fractions (0.5,
        // 0.125), (1, 0.5), (0.5, 0.875) and (0, 0.5), which is grid rows 1 and 7 at top and
        // bottom.
        UnrotatedHeight = 8;
        UnrotatedWidth = 4;
        var dependentSource = new PointF(0.5f, 1.0f / 8.0f);
        var dependentSourceRight = new PointF(1.0f, 4.0f / 8.0f);
        var dependentSourceBottom = new PointF(0.5f, 7.0f / 8.0f);
        var dependentSourceLeft = new PointF(0.0f, 4.0f / 8.0f);
        var topPinLine = new PointF(0.5f, 0.0f);
        var bottomPinLine = new PointF(0.5f, 1.0f);
        // The stubs run from x 0 to 1/3, about 1.33 grid units, at y 2/8 and 6/8. That matches
        // grid rows 2 and 6, where the K and L pins sit.
        var leftTopPinStart = new PointF(0.0f, 2f / 8.0f);
        var leftTopPinEnd = new PointF(1.0f / 3.0f, 2f / 8.0f);
        var leftBottomPinStart = new PointF(0.0f, 6f / 8.0f);
        var leftBottomPinEnd = new PointF(1.0f / 3.0f, 6f / 8.0f);


        // The first four segments close the diamond. The next two connect its top and bottom
        // corners to the box edges at x 0.5, where the M and N pins are.
        Shapes = new List<IDeviceShape>
            {
                new DeviceSegmentShape(dependentSource, dependentSourceRight, this),
                new DeviceSegmentShape(dependentSourceRight, dependentSourceBottom, this),
                new DeviceSegmentShape(dependentSourceBottom, dependentSourceLeft, this),
                new DeviceSegmentShape(dependentSourceLeft, dependentSource, this),
                new DeviceSegmentShape(dependentSource, topPinLine, this),
                new DeviceSegmentShape(dependentSourceBottom, bottomPinLine, this),
                new DeviceSegmentShape(leftTopPinStart, leftTopPinEnd, this),
                new DeviceSegmentShape(leftBottomPinStart, leftBottomPinEnd, this),
            };

        // With width 4 and height 8, the pins land at (2, 0), (0, 2), (2, 8) and (0, 6). These
        // coordinates line up with the lead and stub ends drawn above.
        Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth/2, 0, SignalType.Electrical, "M", Direction.North, this), 
                new DevicePin(0, UnrotatedHeight/4, SignalType.Electrical, "K", Direction.West, this),
                new DevicePin(UnrotatedWidth/2, UnrotatedHeight, SignalType.Electrical, "N", Direction.South, this),
                new DevicePin(0, 3*UnrotatedHeight/4, SignalType.Electrical, "L", Direction.West, this)
                
            };
        
        Name.set_display_attributes(true, 1, 3, 2, 2, "");
        // Display Gain
        Gain.set_display_attributes(false, 2, 2, 2, 1, "");
        // Set the colors 
        SetColors(SignalType.Electrical);
        
        // These three scopes replace the empty list from the property initializer.
        Scopes = new List<Scope>
        {
            new Scope("Controlling Voltage", ScopeType.BranchVoltage, false, 0),
            new Scope("Source Voltage", ScopeType.BranchVoltage, false, 1),
            new Scope("Source Current", ScopeType.BranchCurrent, false, 1)
        };
    }
}
