/*
 * Models a single-phase PLL block with one control input and three control outputs (frequency,
 * angle and magnitude) on a fixed 8 by 8 symbol, along with nine editable parameters. Each
 * parameter sits behind a property that attaches a change handler on first read and moves that
 * handler whenever the parameter object is replaced. A UserValue change on any parameter re-raises
 * that property's own notification. For Mode and ControllerDesign it also recomputes which other
 * parameters are editable. The constructor runs those two updates itself, so the defaults take
 * effect without any change event.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Drawing;
using System;

namespace Renbevia.Data.Model.Control.Math
{
    public class SinglePhasePLL : ControlDevice
    {
        /// <summary>
        /// Assignments to LibraryItemName are accepted and dropped, so the library name stays
        /// fixed.
        /// </summary>
        public override string LibraryItemName { get => "Single-Phase PLL"; set { } }
        public override ModelType ModelType => ModelType.ControlPLLType;

        /// <summary>
        /// Reading each parameter through its property here attaches its change handler if it is
        /// not attached yet. This list order is separate from the PropertyOrder values, which run
        /// InitFreq, InitMag, InitAngle, Mode, ControllerDesign, Kp_lf, Ki_lf, Ki_pd and
        /// DisableAntiWindup.
        /// </summary>
        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase>
            {
                Mode,
                ControllerDesign,
                DisableAntiWindup,
                Ki_pd,
                Kp_lf,
                Ki_lf,
                InitFreq,
                InitAngle,
                InitMag
            };
        }

        #region Pins
        /// <summary>
        /// These accessors index the Pins list built in the constructor: In is 0, then Freq, Angle
        /// and Mag are 1 to 3. Reordering that list breaks them.
        /// </summary>
        public DevicePin In => Pins[0];
        public DevicePin Freq => Pins[1];
        public DevicePin Angle => Pins[2];
        public DevicePin Mag => Pins[3];
        #endregion Pins

        #region Device Properties
        public override string Prefix { get; set; } = "PLL";
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
        public override List<Scope> Scopes { get; set; } = new List<Scope>();
        #endregion Device Properties

        #region Observable Parameters
        /// <summary>
        /// The defaults are 50 for the initial frequency and zero for the initial magnitude and
        /// angle. These public fields hold the parameter objects, and the properties below wrap
        /// them and keep the handlers attached.
        /// </summary>
        [ObservableParameter]
        public DoubleParameter initFreq = (DoubleParameter)50.0;
        [ObservableParameter]
        public DoubleParameter initMag = (DoubleParameter)0.0;
        [ObservableParameter]
        public DoubleParameter initAngle = (DoubleParameter)0.0;
        /// <summary>
        /// Enhanced mode and Auto design are the defaults, so after construction the three gains
        /// are read-only and DisableAntiWindup is not editable.
        /// </summary>
        [ObservableParameter]
        public PLLModeParameter mode = (PLLModeParameter)PLLModeType.Enhanced;
        [ObservableParameter]
        public PLLControllerDesignParameter controllerDesign = (PLLControllerDesignParameter)PLLControllerDesignType.PLLControllerDesign_Auto;
        /// <summary>
        /// The gain defaults are 400 and 20000 for the loop filter and 1000 for Ki_pd. They are
        /// editable only under the Advanced design.
        /// </summary>
        [ObservableParameter]
        public DoubleParameter kp_lf = (DoubleParameter)400.0;
        [ObservableParameter]
        public DoubleParameter ki_lf = (DoubleParameter)20000.0;
        [ObservableParameter]
        public DoubleParameter ki_pd = (DoubleParameter)1000.0;
        /// <summary>
        /// False by default, and editable only when Mode is SOGI.
        /// </summary>
        [ObservableParameter]
        public BoolParameter disableAntiWindup = (BoolParameter)false;

        /// <summary>
        /// There is one flag per wrapped parameter, true while this device's handler is attached to
        /// the object now in the matching field. The getter uses it to attach only once, and the
        /// setter clears it when detaching from the old object.
        /// </summary>
        private bool controllerDesignSubscribed;
        private bool disableAntiWindupSubscribed;
        private bool initAngleSubscribed;
        private bool initFreqSubscribed;
        private bool initMagSubscribed;
        private bool ki_lfSubscribed;
        private bool ki_pdSubscribed;
        private bool kp_lfSubscribed;
        private bool modeSubscribed;
        #endregion Observable Parameters

        #region Ctor
        public SinglePhasePLL()
        {
            // The 8 by 8 size fixes the pin coordinates: outputs at y 2, 4 and 6 match the stub
            // lines at 0.25, 0.50 and 0.75 of the height, and In at y 4 matches the input stub at
            // 0.5.
            UnrotatedHeight = 8;
            UnrotatedWidth = 8;

            #region Symbol
            Shapes = new List<IDeviceShape>
            {
                new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
                new DeviceSegmentShape(0.9, 1, 0.25, 0.25, this),
                new DeviceSegmentShape(0.9, 1, 0.50, 0.50, this),
                new DeviceSegmentShape(0.9, 1, 0.75, 0.75, this),
                new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
                new DeviceTextShape((0.5, 0.50), 2, "PLL", this),
                new DeviceTextShape((0.15, 0.50), 0.5f, "in", this),
                new DeviceTextShape((0.85, 0.25), 0.5f, "f", this),
                new DeviceTextShape((0.85, 0.50), 0.5f, "θ", this),
                new DeviceTextShape((0.85, 0.75), 0.5f, "|u|", this)
            };

            // Pins
            Pins = new List<DevicePin>
            {
                // IN is pin 0
                new DevicePin(0, 4, SignalType.ControlIn, "In", Direction.West, this),
                // Freq is pin 1
                new DevicePin(UnrotatedWidth, 2, SignalType.ControlOut, "Freq", Direction.East, this),
                // Angle is pin 2
                new DevicePin(UnrotatedWidth, 4, SignalType.ControlOut, "Angle", Direction.East, this),
                // Mag is pin 3
                new DevicePin(UnrotatedWidth, 6, SignalType.ControlOut, "Mag", Direction.East, this)
            };
            #endregion // Symbol

            #region XMLParametersCreation
            // The third arguments 8 to 13 run in sequence over the six numeric parameters, and
            // InitFreq and InitAngle also pass unit text. DisableAntiWindup gets its attributes
            // later, from UpdateModeDisplayAttributes.
            Name.set_display_attributes(true, 1, -1);
            InitFreq.set_display_attributes(false, 1, 8, 2, 1, "Hz");
            InitMag.set_display_attributes(false, 1, 9);
            InitAngle.set_display_attributes(false, 1, 10, 2, 1, "°");
            Kp_lf.set_display_attributes(false, 1, 11);
            Ki_lf.set_display_attributes(false, 1, 12);
            Ki_pd.set_display_attributes(false, 1, 13);
            SetColors(SignalType.ControlOut);
            #endregion XMLParametersCreation

            #region Scopes
            // Only the three outputs get scopes, numbered 0 to 2 among the outputs. The input has
            // no scope.
            Scopes = new List<Scope>
            {
                new Scope("Freq", ScopeType.ControlOutValue, false, 0),
                new Scope("Angle", ScopeType.ControlOutValue, false, 1),
                new Scope("Mag", ScopeType.ControlOutValue, false, 2)
            };
            #endregion // Scopes

            // Applies editability for the starting Mode and ControllerDesign, because no change
            // event fires for the initial values. Reading those two through their properties here
            // also attaches their handlers.
            UpdateControllerDesignEditable();
            UpdateModeDisplayAttributes();
        }
        #endregion Ctor

        #region Events

        /// <summary>
        /// The three gains are editable only when the design is Advanced and become read-only under
        /// Auto; their stored values are not changed. Each one is null-checked because its setter
        /// accepts null.
        /// </summary>
        private void UpdateControllerDesignEditable()
        {
            var isAdvanced = (PLLControllerDesignType)ControllerDesign == PLLControllerDesignType.PLLControllerDesign_Advanced;
            if (Ki_pd is not null)
            {
                Ki_pd.Editable = isAdvanced;
            }

            if (Kp_lf is not null)
            {
                Kp_lf.Editable = isAdvanced;
            }

            if (Ki_lf is not null)
            {
                Ki_lf.Editable = isAdvanced;
            }
        }

        /// <summary>
        /// DisableAntiWindup is editable only in SOGI mode, and the same flag is passed as its
        /// first display argument. In Enhanced mode both are false, and its third display argument
        /// is always 6.
        /// </summary>
        private void UpdateModeDisplayAttributes()
        {
            var isSogi = (PLLModeType)Mode == PLLModeType.SOGI;
            if (DisableAntiWindup is not null)
            {
                DisableAntiWindup.Editable = isSogi;
                DisableAntiWindup.set_display_attributes(isSogi, 1, 6);
            }
        }

        /// <summary>
        /// Replacing the object moves the handler to the new one and updates the gains' editability
        /// at once. A replacement that the default comparer counts as equal changes nothing and
        /// raises no notification.
        /// </summary>
        [DisplayName("Controller Design")]
        [Description("Choose Auto to compute gains from the nominal frequency or Advanced to edit gains manually.")]
        [PropertyOrder(4)]
        public PLLControllerDesignParameter ControllerDesign
        {
            get
            {
                // The first read attaches the handler, and the flag skips that step afterwards, so
                // repeated reads never stack duplicate handlers.
                if (!controllerDesignSubscribed && controllerDesign is not null)
                {
                    controllerDesign.PropertyChanged += OnControllerDesignParameterChanged;
                    controllerDesignSubscribed = true;
                }
                return controllerDesign;
            }
            set 
            {
                if (!EqualityComparer<PLLControllerDesignParameter>.Default.Equals(controllerDesign, value))
                {
                    if (controllerDesign is not null)
                    {
                        // Detaching from the outgoing object stops its later edits from reaching
                        // this device.
                        controllerDesign.PropertyChanged -= OnControllerDesignParameterChanged;
                        controllerDesignSubscribed = false;
                    }
                    controllerDesign = value;
                    if (value is not null)
                    {
                        value.PropertyChanged += OnControllerDesignParameterChanged;
                        controllerDesignSubscribed = true;
                    }
                    // This runs after the field is assigned, so UpdateControllerDesignEditable
                    // reads the new object's value through the property.
                    if (value is not null)
                    {
                        OnControllerDesignParameterChanged(value);
                    }
                    OnPropertyChanged(nameof(ControllerDesign));
                }
            }
        }

        /// <summary>
        /// Only a UserValue change updates the gains' editability and re-raises ControllerDesign.
        /// It reads the field rather than sender.
        /// </summary>
        private void OnControllerDesignParameterChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ParameterBase.UserValue))
            {
                return;
            }
            if (controllerDesign is not null)
            {
                OnControllerDesignParameterChanged(controllerDesign);
            }
            OnPropertyChanged(nameof(ControllerDesign));
        }

        /// <summary>
        /// The setter and the event path share this overload, so both apply the same update.
        /// </summary>
        private void OnControllerDesignParameterChanged(
            PLLControllerDesignParameter value)
        {
            UpdateControllerDesignEditable();
        }

        /// <summary>
        /// Unlike Mode and ControllerDesign, replacing this object updates nothing else. Whether it
        /// can be edited is decided by Mode alone.
        /// </summary>
        [DisplayName("Disable Anti-Windup")]
        [Description("Disable the low-frequency saturation and anti-windup correction in SOGI mode. The default is disabled, so anti-windup remains active for compatibility with existing models.")]
        [PropertyOrder(8)]
        public BoolParameter DisableAntiWindup
        {
            get
            {
                if (!disableAntiWindupSubscribed && disableAntiWindup is not null)
                {
                    disableAntiWindup.PropertyChanged += OnDisableAntiWindupParameterChanged;
                    disableAntiWindupSubscribed = true;
                }
                return disableAntiWindup;
            }
            set 
            {
                if (!EqualityComparer<BoolParameter>.Default.Equals(disableAntiWindup, value))
                {
                    if (disableAntiWindup is not null)
                    {
                        disableAntiWindup.PropertyChanged -= OnDisableAntiWindupParameterChanged;
                        disableAntiWindupSubscribed = false;
                    }
                    disableAntiWindup = value;
                    if (value is not null)
                    {
                        value.PropertyChanged += OnDisableAntiWindupParameterChanged;
                        disableAntiWindupSubscribed = true;
                    }
                    OnPropertyChanged(nameof(DisableAntiWindup));
                }
            }
        }

        /// <summary>
        /// Forwards only UserValue changes as a DisableAntiWindup notification; nothing else in
        /// this class reacts to the value.
        /// </summary>
        private void OnDisableAntiWindupParameterChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ParameterBase.UserValue))
            {
                return;
            }
            OnPropertyChanged(nameof(DisableAntiWindup));
        }

        /// <summary>
        /// Uses the same attach-on-read and move-on-replace handling as the other wrappers, with no
        /// side effect beyond the InitAngle notification.
        /// </summary>
        [DisplayName("Initial Angle [deg]")]
        [Description("Initial phase angle in degrees.")]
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

        private void OnInitAngleParameterChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ParameterBase.UserValue))
            {
                return;
            }
            OnPropertyChanged(nameof(InitAngle));
        }

        /// <summary>
        /// Holds 50 by default. A change raises only the InitFreq notification; nothing in this
        /// class recomputes the gains from it, even under Auto design.
        /// </summary>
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

        private void OnInitFreqParameterChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ParameterBase.UserValue))
            {
                return;
            }
            OnPropertyChanged(nameof(InitFreq));
        }

        /// <summary>
        /// Starts at zero, and a change raises only the InitMag notification.
        /// </summary>
        [DisplayName("Initial Magnitude")]
        [Description("Initial estimate for the signal magnitude.")]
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

        private void OnInitMagParameterChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ParameterBase.UserValue))
            {
                return;
            }
            OnPropertyChanged(nameof(InitMag));
        }

        /// <summary>
        /// Ki_lf keeps its value when the design switches to Auto; only its Editable flag changes.
        /// </summary>
        [DisplayName("Loop Filter Integral Gain (Ki_lf)")]
        [Description("Integral gain for the phase-locked loop filter.")]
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

        private void OnKi_lfParameterChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ParameterBase.UserValue))
            {
                return;
            }
            OnPropertyChanged(nameof(Ki_lf));
        }

        /// <summary>
        /// Ki_pd follows the design, not the mode: it is editable under Advanced in both Enhanced
        /// and SOGI mode.
        /// </summary>
        [DisplayName("Amplitude Integral Gain (Ki_pd)")]
        [Description("Enhanced mode: integral gain for the amplitude estimation loop. SOGI mode: quadrature signal generator gain.")]
        [PropertyOrder(7)]
        public DoubleParameter Ki_pd
        {
            get
            {
                if (!ki_pdSubscribed && ki_pd is not null)
                {
                    ki_pd.PropertyChanged += OnKi_pdParameterChanged;
                    ki_pdSubscribed = true;
                }
                return ki_pd;
            }
            set 
            {
                if (!EqualityComparer<DoubleParameter>.Default.Equals(ki_pd, value))
                {
                    if (ki_pd is not null)
                    {
                        ki_pd.PropertyChanged -= OnKi_pdParameterChanged;
                        ki_pdSubscribed = false;
                    }
                    ki_pd = value;
                    if (value is not null)
                    {
                        value.PropertyChanged += OnKi_pdParameterChanged;
                        ki_pdSubscribed = true;
                    }
                    OnPropertyChanged(nameof(Ki_pd));
                }
            }
        }

        private void OnKi_pdParameterChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ParameterBase.UserValue))
            {
                return;
            }
            OnPropertyChanged(nameof(Ki_pd));
        }

        /// <summary>
        /// Like the other gains, Kp_lf keeps its stored value through every design or mode switch
        /// in this class.
        /// </summary>
        [DisplayName("Loop Filter Proportional Gain (Kp_lf)")]
        [Description("Proportional gain for the phase-locked loop filter.")]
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

        private void OnKp_lfParameterChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ParameterBase.UserValue))
            {
                return;
            }
            OnPropertyChanged(nameof(Kp_lf));
        }

        /// <summary>
        /// Replacing the object calls UpdateModeDisplayAttributes at once, so DisableAntiWindup
        /// follows the new object's mode straight away.
        /// </summary>
        [DisplayName("PLL Mode")]
        [Description("Choose Enhanced for the adaptive noise canceling PLL or SOGI for the second order generalized integrator PLL.")]
        [PropertyOrder(3)]
        public PLLModeParameter Mode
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
                if (!EqualityComparer<PLLModeParameter>.Default.Equals(mode, value))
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
                    }
                    // This runs after the field is assigned, so UpdateModeDisplayAttributes reads
                    // the new mode through the property.
                    if (value is not null)
                    {
                        OnModeParameterChanged(value);
                    }
                    OnPropertyChanged(nameof(Mode));
                }
            }
        }

        /// <summary>
        /// Only a UserValue change re-evaluates DisableAntiWindup and re-raises Mode; the
        /// parameter's other notifications are ignored.
        /// </summary>
        private void OnModeParameterChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ParameterBase.UserValue))
            {
                return;
            }
            if (mode is not null)
            {
                OnModeParameterChanged(mode);
            }
            OnPropertyChanged(nameof(Mode));
        }

        /// <summary>
        /// The setter and the event path share this overload.
        /// </summary>
        private void OnModeParameterChanged(
            PLLModeParameter value)
        {
            UpdateModeDisplayAttributes();
        }
        #endregion // Events
    }
}
