/*
 * Describes a three-phase phase-locked loop block for the control library. It takes three control
 * inputs on its west edge and gives frequency, angle and magnitude outputs on its east edge, drawn
 * on an 8 by 8 grid. Each of the eight parameters is exposed through a property. The getter
 * subscribes to the parameter's PropertyChanged the first time it is read, and the setter moves
 * that subscription from the old object to the new one. A "UserValue" change inside a parameter is
 * then raised again as a change of the owning property. Mode and ControllerDesign also rerun
 * UpdateParameterAvailability, which decides which loop-filter settings can be edited.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Control.Math;
public class ThreePhasePLL : ControlDevice
{
    /// <summary>
    /// Each flag records whether its handler is attached to the object now held in the matching
    /// field. It keeps repeated getter calls from adding the handler twice, and the setter clears
    /// it when it detaches from the old object.
    /// </summary>
    private bool controllerDesignSubscribed;
    private bool initAngleSubscribed;
    private bool initFreqSubscribed;
    private bool initMagSubscribed;
    private bool ki_lfSubscribed;
    private bool kp_lfSubscribed;
    private bool modeSubscribed;
    private bool wfSubscribed;

    /// <summary>
    /// The fields are initialised from plain literals through implicit conversion. Their handlers
    /// are attached only once the matching property is read or assigned.
    /// </summary>
    [ObservableParameter]
    public DoubleParameter initFreq = 50d;

    [ObservableParameter]
    public DoubleParameter initMag = 0.0;

    [ObservableParameter]
    public DoubleParameter initAngle = 0.0;

    /// <summary>
    /// With the defaults SRF and Auto, UpdateParameterAvailability makes Kp_lf, Ki_lf and Wf all
    /// read-only.
    /// </summary>
    [ObservableParameter]
    public ThreePhasePLLModeParameter mode = ThreePhasePLLModeType.SRF;

    [ObservableParameter]
    public PLLControllerDesignParameter controllerDesign = PLLControllerDesignType.PLLControllerDesign_Auto;

    /// <summary>
    /// Kp_lf and Ki_lf can be edited only while ControllerDesign is Advanced.
    /// </summary>
    [ObservableParameter]
    public DoubleParameter kp_lf = 157.08;

    [ObservableParameter]
    public DoubleParameter ki_lf = 42742.0;

    /// <summary>
    /// Wf can be edited only when ControllerDesign is Advanced and Mode is DDSRF at the same time.
    /// </summary>
    [ObservableParameter]
    public DoubleParameter wf = 222.14;

    /// <summary>
    /// The empty setter drops any assigned value, so the name always reads "Three-Phase PLL".
    /// </summary>
    public override string LibraryItemName { get => "Three-Phase PLL"; set { } }

    public override ModelType ModelType => ModelType.ControlThreePhasePLLType;

    public override string Prefix { get; set; } = "PLL";

    /// <summary>
    /// The list order differs from the PropertyOrder values on the properties. Because each entry
    /// is read through its property, building the list also attaches any handler not yet attached.
    /// </summary>
    protected override List<ParameterBase> GetParameters()
    {
        return new List<ParameterBase>
        {
            Mode,
            ControllerDesign,
            Kp_lf,
            Ki_lf,
            Wf,
            InitFreq,
            InitMag,
            InitAngle
        };
    }

    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    /// <summary>
    /// These accessors index into Pins by position, so they depend on the order in which the
    /// constructor builds the list. Reordering that list would silently swap inputs and outputs.
    /// </summary>
    public DevicePin A => Pins[0];
    public DevicePin B => Pins[1];
    public DevicePin C => Pins[2];
    public DevicePin Freq => Pins[3];
    public DevicePin Angle => Pins[4];
    public DevicePin Mag => Pins[5];

    public ThreePhasePLL()
    {
        // These must be set before Pins is built, because the output pins take UnrotatedWidth as
        // their x coordinate.
        UnrotatedWidth = 8;
        UnrotatedHeight = 8;

        // Shape coordinates are fractions of the block size. The stubs at heights 0.25, 0.5 and
        // 0.75 line up with pin rows 2, 4 and 6 of the 8-unit height; for example, 2 / 8 = 0.25.
        Shapes = new List<IDeviceShape>
        {
            new DeviceSegmentShape(0.0, 0.1, 0.25, 0.25, this),
            new DeviceSegmentShape(0.0, 0.1, 0.5, 0.5, this),
            new DeviceSegmentShape(0.0, 0.1, 0.75, 0.75, this),
            new DeviceSegmentShape(0.9, 1, 0.25, 0.25, this),
            new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),
            new DeviceSegmentShape(0.9, 1, 0.75, 0.75, this),
            new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
            new DeviceTextShape((0.5, 0.5), 1.5f, "PLL", this),
            new DeviceTextShape((0.15, 0.25), 0.50f, "a", this),
            new DeviceTextShape((0.15, 0.5), 0.50f, "b", this),
            new DeviceTextShape((0.15, 0.75), 0.50f, "c", this),
            new DeviceTextShape((0.85, 0.25), 0.50f, "f", this),
            new DeviceTextShape((0.85, 0.5), 0.50f, "θ", this),
            new DeviceTextShape((0.85, 0.75), 0.50f, "|u|", this)
        };

        // The inputs sit at x = 0 and the outputs at x = UnrotatedWidth (8), on rows 2, 4 and 6,
        // matching the a/b/c and f/θ/|u| labels above.
        Pins = new List<DevicePin>
        {
            new DevicePin(0, 2, SignalType.ControlIn, "A", Direction.West, this, 1),
            new DevicePin(0, 4, SignalType.ControlIn, "B", Direction.West, this, 1),
            new DevicePin(0, 6, SignalType.ControlIn, "C", Direction.West, this, 1),
            new DevicePin(UnrotatedWidth, 2, SignalType.ControlOut, "Freq", Direction.East, this, 1),
            new DevicePin(UnrotatedWidth, 4, SignalType.ControlOut, "Angle", Direction.East, this, 1),
            new DevicePin(UnrotatedWidth, 6, SignalType.ControlOut, "Mag", Direction.East, this, 1)
        };

        Name.set_display_attributes(true, 1, -1, 2, 1, "");
        InitFreq.set_display_attributes(false, 1, 8, 2, 1, "Hz");
        initMag.set_display_attributes(false, 1, 9, 2, 1, "");
        InitAngle.set_display_attributes(false, 1, 10, 2, 1, "°");
        Kp_lf.set_display_attributes(false, 1, 11, 2, 1, "");
        Ki_lf.set_display_attributes(false, 1, 12, 2, 1, "");
        Wf.set_display_attributes(false, 1, 13, 2, 1, "rad/s");

        SetColors(SignalType.ControlOut);

        // The trailing indices 0, 1 and 2 follow the same order as the Freq, Angle and Mag output
        // pins.
        Scopes = new List<Scope>
        {
            new Scope("Freq", ScopeType.ControlOutValue, false, 0),
            new Scope("Angle", ScopeType.ControlOutValue, false, 1),
            new Scope("Mag", ScopeType.ControlOutValue, false, 2)
        };

        // Runs last so that the Editable flags match the default selections. Reading Mode and
        // ControllerDesign here also attaches their handlers.
        UpdateParameterAvailability();
    }

    private void UpdateParameterAvailability()
    {
        // For example, Advanced with SRF leaves Kp_lf and Ki_lf editable and Wf read-only.
        // Advanced with DDSRF makes all three editable, and Auto makes all three read-only
        // whatever the mode.
        bool isAdvancedCtrlDesign = ControllerDesign == PLLControllerDesignType.PLLControllerDesign_Advanced;
        bool isDDSRF = Mode == ThreePhasePLLModeType.DDSRF;

        Kp_lf.Editable = isAdvancedCtrlDesign;
        Ki_lf.Editable = isAdvancedCtrlDesign;
        Wf.Editable = isAdvancedCtrlDesign && isDDSRF;
    }

    [DisplayName("Controller Design")]
    [Description("Choose Auto to calculate gains from the initial frequency or Advanced to edit gains manually.")]
    [PropertyOrder(4)]
    public PLLControllerDesignParameter ControllerDesign
    {
        get
        {
            // Subscribes lazily on first read, and only while the field is not null.
            if (!controllerDesignSubscribed && controllerDesign is not null)
            {
                controllerDesign.PropertyChanged += OnControllerDesignParameterChanged;
                controllerDesignSubscribed = true;
            }
            return controllerDesign;
        }
        set
        {
            // When the comparer finds the new value equal to the current one, the setter does
            // nothing: no handler moves and no notification is raised.
            if (!EqualityComparer<PLLControllerDesignParameter>.Default.Equals(controllerDesign, value))
            {
                if (controllerDesign is not null)
                {
                    // Detaching first means that later edits to the replaced parameter no longer
                    // reach this device.
                    controllerDesign.PropertyChanged -= OnControllerDesignParameterChanged;
                    controllerDesignSubscribed = false;
                }
                controllerDesign = value;
                if (value is not null)
                {
                    value.PropertyChanged += OnControllerDesignParameterChanged;
                    controllerDesignSubscribed = true;
                    // Editability is recomputed at once, because the new parameter may hold a
                    // different selection from the old one.
                    OnControllerDesignParameterChanged(value);
                }
                // This notification is raised even when the new value is null; in that case the
                // editable flags keep their previous state.
                OnPropertyChanged(nameof(ControllerDesign));
            }
        }
    }

    /// <summary>
    /// Only "UserValue" changes are acted on; every other property name from the parameter is
    /// ignored.
    /// </summary>
    private void OnControllerDesignParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            if (controllerDesign is not null)
            {
                // Uses the current field rather than the sender, so the recomputation always
                // reflects whatever object the device now holds.
                OnControllerDesignParameterChanged(controllerDesign);
            }
            OnPropertyChanged(nameof(ControllerDesign));
        }
    }

    /// <summary>
    /// The argument is not used; UpdateParameterAvailability reads both selections through their
    /// properties.
    /// </summary>
    private void OnControllerDesignParameterChanged(PLLControllerDesignParameter value)
    {
        UpdateParameterAvailability();
    }

    [DisplayName("Initial Angle [deg]")]
    [Description("Fallback electrical angle in degrees when the input voltage is zero at initialization.")]
    [PropertyOrder(2)]
    public DoubleParameter InitAngle
    {
        get
        {
            if (!initAngleSubscribed && initAngle is not null)
            {
                initAngle.PropertyChanged += OnInitAngleParameterChanged;
                initAngleSubscribed = true;
            }
            return initAngle;
        }
        set
        {
            // Follows the same replace-and-resubscribe pattern as ControllerDesign, but without
            // any effect on editability.
            if (!EqualityComparer<DoubleParameter>.Default.Equals(initAngle, value))
            {
                if (initAngle is not null)
                {
                    initAngle.PropertyChanged -= OnInitAngleParameterChanged;
                    initAngleSubscribed = false;
                }
                initAngle = value;
                if (value is not null)
                {
                    value.PropertyChanged += OnInitAngleParameterChanged;
                    initAngleSubscribed = true;
                }
                OnPropertyChanged(nameof(InitAngle));
            }
        }
    }

    private void OnInitAngleParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            // Passes the inner value change on as a change of InitAngle, so listeners bound to the
            // property see the edit.
            OnPropertyChanged(nameof(InitAngle));
        }
    }

    [DisplayName("Initial Frequency [Hz]")]
    [Description("Feed-forward frequency and initial condition for frequency.")]
    [PropertyOrder(0)]
    public DoubleParameter InitFreq
    {
        get
        {
            if (!initFreqSubscribed && initFreq is not null)
            {
                initFreq.PropertyChanged += OnInitFreqParameterChanged;
                initFreqSubscribed = true;
            }
            return initFreq;
        }
        set
        {
            // When the same object is assigned again, the comparer treats it as equal and this
            // block is skipped.
            if (!EqualityComparer<DoubleParameter>.Default.Equals(initFreq, value))
            {
                if (initFreq is not null)
                {
                    initFreq.PropertyChanged -= OnInitFreqParameterChanged;
                    initFreqSubscribed = false;
                }
                initFreq = value;
                if (value is not null)
                {
                    value.PropertyChanged += OnInitFreqParameterChanged;
                    initFreqSubscribed = true;
                }
                OnPropertyChanged(nameof(InitFreq));
            }
        }
    }

    private void OnInitFreqParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            // Passes the inner value change on as a change of InitFreq.
            OnPropertyChanged(nameof(InitFreq));
        }
    }

    [DisplayName("Initial Magnitude")]
    [Description("Fallback magnitude when the input voltage is zero at initialization.")]
    [PropertyOrder(1)]
    public DoubleParameter InitMag
    {
        get
        {
            if (!initMagSubscribed && initMag is not null)
            {
                initMag.PropertyChanged += OnInitMagParameterChanged;
                initMagSubscribed = true;
            }
            return initMag;
        }
        set
        {
            // A null value leaves initMag null with its flag false, and the getter then returns
            // null without subscribing.
            if (!EqualityComparer<DoubleParameter>.Default.Equals(initMag, value))
            {
                if (initMag is not null)
                {
                    initMag.PropertyChanged -= OnInitMagParameterChanged;
                    initMagSubscribed = false;
                }
                initMag = value;
                if (value is not null)
                {
                    value.PropertyChanged += OnInitMagParameterChanged;
                    initMagSubscribed = true;
                }
                OnPropertyChanged(nameof(InitMag));
            }
        }
    }

    private void OnInitMagParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            // Passes the inner value change on as a change of InitMag.
            OnPropertyChanged(nameof(InitMag));
        }
    }

    [DisplayName("Loop Filter Integral Gain (Ki_lf)")]
    [Description("Integral gain of the phase-locked loop filter.")]
    [PropertyOrder(6)]
    public DoubleParameter Ki_lf
    {
        get
        {
            if (!ki_lfSubscribed && ki_lf is not null)
            {
                ki_lf.PropertyChanged += OnKi_lfParameterChanged;
                ki_lfSubscribed = true;
            }
            return ki_lf;
        }
        set
        {
            // Only the handler is moved here; editability is governed by ControllerDesign, not by
            // Ki_lf itself.
            if (!EqualityComparer<DoubleParameter>.Default.Equals(ki_lf, value))
            {
                if (ki_lf is not null)
                {
                    ki_lf.PropertyChanged -= OnKi_lfParameterChanged;
                    ki_lfSubscribed = false;
                }
                ki_lf = value;
                if (value is not null)
                {
                    value.PropertyChanged += OnKi_lfParameterChanged;
                    ki_lfSubscribed = true;
                }
                OnPropertyChanged(nameof(Ki_lf));
            }
        }
    }

    private void OnKi_lfParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            // Passes the inner value change on as a change of Ki_lf.
            OnPropertyChanged(nameof(Ki_lf));
        }
    }

    [DisplayName("Loop Filter Proportional Gain (Kp_lf)")]
    [Description("Proportional gain of the phase-locked loop filter.")]
    [PropertyOrder(5)]
    public DoubleParameter Kp_lf
    {
        get
        {
            if (!kp_lfSubscribed && kp_lf is not null)
            {
                kp_lf.PropertyChanged += OnKp_lfParameterChanged;
                kp_lfSubscribed = true;
            }
            return kp_lf;
        }
        set
        {
            // Only the handler is moved here; editability is governed by ControllerDesign, not by
            // Kp_lf itself.
            if (!EqualityComparer<DoubleParameter>.Default.Equals(kp_lf, value))
            {
                if (kp_lf is not null)
                {
                    kp_lf.PropertyChanged -= OnKp_lfParameterChanged;
                    kp_lfSubscribed = false;
                }
                kp_lf = value;
                if (value is not null)
                {
                    value.PropertyChanged += OnKp_lfParameterChanged;
                    kp_lfSubscribed = true;
                }
                OnPropertyChanged(nameof(Kp_lf));
            }
        }
    }

    private void OnKp_lfParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            // Passes the inner value change on as a change of Kp_lf.
            OnPropertyChanged(nameof(Kp_lf));
        }
    }

    [DisplayName("PLL Mode")]
    [Description("Choose SRF for balanced systems or DDSRF to decouple negative-sequence components.")]
    [PropertyOrder(3)]
    public ThreePhasePLLModeParameter Mode
    {
        get
        {
            if (!modeSubscribed && mode is not null)
            {
                mode.PropertyChanged += OnModeParameterChanged;
                modeSubscribed = true;
            }
            return mode;
        }
        set
        {
            // Like ControllerDesign, this setter also refreshes editability once the new object is
            // attached.
            if (!EqualityComparer<ThreePhasePLLModeParameter>.Default.Equals(mode, value))
            {
                if (mode is not null)
                {
                    mode.PropertyChanged -= OnModeParameterChanged;
                    modeSubscribed = false;
                }
                mode = value;
                if (value is not null)
                {
                    value.PropertyChanged += OnModeParameterChanged;
                    modeSubscribed = true;
                    // Needed because Wf's editability depends on whether the new mode is DDSRF.
                    OnModeParameterChanged(value);
                }
                OnPropertyChanged(nameof(Mode));
            }
        }
    }

    /// <summary>
    /// A "UserValue" edit of the mode refreshes editability before the Mode notification goes out,
    /// so listeners see the updated Editable flags.
    /// </summary>
    private void OnModeParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            if (mode is not null)
            {
                OnModeParameterChanged(mode);
            }
            OnPropertyChanged(nameof(Mode));
        }
    }

    /// <summary>
    /// The argument is not used; both selections are read again through their properties.
    /// </summary>
    private void OnModeParameterChanged(ThreePhasePLLModeParameter value)
    {
        UpdateParameterAvailability();
    }

    [DisplayName("Decoupling Filter Pulsation (Wf)")]
    [Description("DDSRF low-pass decoupling filter pulsation in rad/s.")]
    [PropertyOrder(7)]
    public DoubleParameter Wf
    {
        get
        {
            if (!wfSubscribed && wf is not null)
            {
                wf.PropertyChanged += OnWfParameterChanged;
                wfSubscribed = true;
            }
            return wf;
        }
        set
        {
            // Wf's own changes never alter editability; only Mode and ControllerDesign do.
            if (!EqualityComparer<DoubleParameter>.Default.Equals(wf, value))
            {
                if (wf is not null)
                {
                    wf.PropertyChanged -= OnWfParameterChanged;
                    wfSubscribed = false;
                }
                wf = value;
                if (value is not null)
                {
                    value.PropertyChanged += OnWfParameterChanged;
                    wfSubscribed = true;
                }
                OnPropertyChanged(nameof(Wf));
            }
        }
    }

    /// <summary>
    /// Passes the inner value change on as a change of Wf.
    /// </summary>
    private void OnWfParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(Wf));
        }
    }
}
