/*
 * Describes a three-phase wound field synchronous machine as a schematic device with thirteen
 * editable parameters, an 8 by 8 symbol built from shapes, six or seven pins and a torque scope.
 * Every parameter property follows one pattern. Its getter attaches a change handler the first
 * time it is read. Its setter moves that handler from the old parameter object to the new one. The
 * handler turns a "UserValue" change on the parameter into a PropertyChanged for the property
 * itself. The neutral-point flag alone has a side effect: setting it or editing its value runs
 * UpdateShape, which adds or removes the neutral pin and its two shapes after the constructor has
 * built the 15 base shapes and 6 base pins.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Data.Drawing;
using DefaultColors = Renbevia.Data.Drawing.DefaultColors;

namespace Renbevia.Data.Model.Electrical.Motors;

public class WFSM : Device
{
    /// <summary>
    /// The setter discards any assigned value, so the library name always reads as this fixed text.
    /// </summary>
    public override string LibraryItemName { get => "Wound Field Synchronous Machine (WFSM)"; set { } } 
    public override ModelType ModelType => ModelType.WFSMType;

    /// <summary>
    /// Returns the thirteen parameters in an order that differs from their PropertyOrder values;
    /// NPP has order 7 but is listed after InitialCurrent. Building the list reads each getter,
    /// which attaches any handler not yet subscribed.
    /// </summary>
    protected override List<ParameterBase> GetParameters()
    {
        return new List<ParameterBase>
        {
            Rs, Rf, Ld, Lq, J, B, InitialSpeed, InitialCurrent, NPP, ExposeNeutralPoint, Use2DTable, Lf, Mfd
        };
    }

    /// <summary>
    /// One flag per parameter property, true while that property's handler is attached to the
    /// current parameter object. The getter uses it to subscribe at most once, and the setter
    /// clears and sets it as objects are swapped.
    /// </summary>
    private bool rsSubscribed;
    private bool rfSubscribed;
    private bool use2DTableSubscribed;
    private bool ldSubscribed;
    private bool lqSubscribed;
    private bool lfSubscribed;
    private bool mfdSubscribed;
    private bool jSubscribed;
    private bool bSubscribed;
    private bool initialSpeedSubscribed;
    private bool initialCurrentSubscribed;
    private bool nPPSubscribed;
    private bool exposeNeutralPointSubscribed;

    /// <summary>
    /// Field initializers cannot refer to instance methods, so the handler is attached by the
    /// getter on first read rather than here. The constructor reads every parameter property, so
    /// all handlers are attached by the time it returns.
    /// </summary>
    [ObservableParameter] private DoubleParameter rs = (DoubleParameter)0.0075;

    [Category("General")]
    [DisplayName("Rs - Stator Resistance [Ohm]")]
    [Description("Stator Winding Resistance [Ohm]")]
    [PropertyOrderAttribute(0)]
    public DoubleParameter Rs {
        // The flag prevents a second += on later reads. Without it each read would add the handler
        // again, and one UserValue edit would raise PropertyChanged once per read.
        get
        {
            if (!rsSubscribed && rs is not null){
                rs.PropertyChanged += OnRsParameterChanged;
                rsSubscribed = true;
            }
            return rs;
        }
        set
        {
            // Assigning an equal parameter does nothing: no handler moves and no PropertyChanged
            // is raised.
            if (!EqualityComparer<DoubleParameter>.Default.Equals(rs, value))
            {
                // Detach from the old object first, so edits to a parameter this device no longer
                // holds stop reaching it.
                if (rs is not null){
                    rs.PropertyChanged -= OnRsParameterChanged;
                    rsSubscribed = false;
                }

                rs = value;

                // A null value leaves the flag false, and the getter's null check keeps it from
                // subscribing later; the property then simply returns null.
                if (value is not null){
                    value.PropertyChanged += OnRsParameterChanged;
                    rsSubscribed = true;
 }
                // Raised after the new object is subscribed, so a listener that reads Rs in
                // response already gets the object that will report later edits.
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// Only a change of the parameter's UserValue is forwarded, renamed to the property name, so a
    /// listener bound to Rs sees edits made inside the parameter object. Other property names
    /// raised by the parameter are ignored.
    /// </summary>
    private void OnRsParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(Rs));
        }
    }

    /// <summary>
    /// Same subscribe-and-forward pattern as Rs; only the default value and the display attributes
    /// differ.
    /// </summary>
    [ObservableParameter] private DoubleParameter rf = (DoubleParameter)7.5;

    [Category("General")]
    [DisplayName("Rf - Rotor Resistance [Ohm]")]
    [Description("Rotor Winding Resistance [Ohm]")]
    [PropertyOrderAttribute(1)]
    public DoubleParameter Rf {
        get
        {
            if (!rfSubscribed && rf is not null){
                rf.PropertyChanged += OnRfParameterChanged;
                rfSubscribed = true;
            }
            return rf;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(rf, value))
            {
                if (rf is not null){
                    rf.PropertyChanged -= OnRfParameterChanged;
                    rfSubscribed = false;
                }

                rf = value;

                if (value is not null){
                    value.PropertyChanged += OnRfParameterChanged;
                    rfSubscribed = true;
 }
                OnPropertyChanged();
            }
        }
    }

    private void OnRfParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(Rf));
        }
    }

    /// <summary>
    /// Hidden from the property grid by Browsable(false), but still listed by GetParameters and
    /// still forwarding changes like the other parameters.
    /// </summary>
    [ObservableParameter] private BoolParameter use2DTable = (BoolParameter)false;
    /// <summary>
    /// use 2D inductance table
    /// </summary>
    [Category("General")]
    [DisplayName("use 2D inductance table")]
    [Description("use 2D inductance table")]
    [Browsable(false)]
    [PropertyOrderAttribute(2)]
    public BoolParameter Use2DTable {
        get
        {
            if (!use2DTableSubscribed && use2DTable is not null){
                use2DTable.PropertyChanged += OnUse2DTableParameterChanged;
                use2DTableSubscribed = true;
            }
            return use2DTable;
        }
        set
        {
            if (!EqualityComparer<BoolParameter>.Default.Equals(use2DTable, value))
            {
                if (use2DTable is not null){
                    use2DTable.PropertyChanged -= OnUse2DTableParameterChanged;
                    use2DTableSubscribed = false;
                }

                use2DTable = value;

                if (value is not null){
                    value.PropertyChanged += OnUse2DTableParameterChanged;
                    use2DTableSubscribed = true;
 }
                OnPropertyChanged();
            }
        }
    }

    private void OnUse2DTableParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(Use2DTable));
        }
    }

    /// <summary>
    /// The inductance parameters are matrix parameters initialized from text rather than from a
    /// number, unlike Rs and Rf.
    /// </summary>
    [ObservableParameter] private DoubleMatrixParameter ld = (DoubleMatrixParameter)"0.235m";

    [Category("General")]
    [DisplayName("Ld - Direct Axis Inductance [H]")]
    [Description("Stator d-axis inductance")]
    [PropertyOrderAttribute(3)]
    public DoubleMatrixParameter Ld {
        get
        {
            if (!ldSubscribed && ld is not null){
                ld.PropertyChanged += OnLdParameterChanged;
                ldSubscribed = true;
            }
            return ld;
        }
        set
        {
            // As with the scalar parameters, an equal matrix parameter leaves the subscription
            // untouched and raises nothing.
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(ld, value))
            {
                if (ld is not null){
                    ld.PropertyChanged -= OnLdParameterChanged;
                    ldSubscribed = false;
                }

                ld = value;

                if (value is not null){
                    value.PropertyChanged += OnLdParameterChanged;
                    ldSubscribed = true;
 }
                OnPropertyChanged();
            }
        }
    }

    private void OnLdParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(Ld));
        }
    }

    [ObservableParameter] private DoubleMatrixParameter lq = (DoubleMatrixParameter)"0.25m";

    [Category("General")]
    [DisplayName("Lq - Quadratic Axis Inductance [H]")]
    [Description("Stator q-axis inductance")]
    [PropertyOrderAttribute(4)]
    public DoubleMatrixParameter Lq {
        get
        {
            if (!lqSubscribed && lq is not null){
                lq.PropertyChanged += OnLqParameterChanged;
                lqSubscribed = true;
            }
            return lq;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(lq, value))
            {
                if (lq is not null){
                    lq.PropertyChanged -= OnLqParameterChanged;
                    lqSubscribed = false;
                }

                lq = value;

                if (value is not null){
                    value.PropertyChanged += OnLqParameterChanged;
                    lqSubscribed = true;
 }
                OnPropertyChanged();
            }
        }
    }

    private void OnLqParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(Lq));
        }
    }

    [ObservableParameter] private DoubleMatrixParameter lf = (DoubleMatrixParameter)"400m";

    [Category("General")]
    [DisplayName("Lf - Field Circuit Self-Inductance [H]")]
    [Description("Field circuit self-inductance")]
    [PropertyOrderAttribute(5)]
    public DoubleMatrixParameter Lf {
        get
        {
            if (!lfSubscribed && lf is not null){
                lf.PropertyChanged += OnLfParameterChanged;
                lfSubscribed = true;
            }
            return lf;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(lf, value))
            {
                if (lf is not null){
                    lf.PropertyChanged -= OnLfParameterChanged;
                    lfSubscribed = false;
                }

                lf = value;

                if (value is not null){
                    value.PropertyChanged += OnLfParameterChanged;
                    lfSubscribed = true;
 }
                OnPropertyChanged();
            }
        }
    }

    private void OnLfParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(Lf));
        }
    }

    [ObservableParameter] private DoubleMatrixParameter mfd = (DoubleMatrixParameter)"6.25m";

    [Category("General")]
    [DisplayName("Mfd - Field Circuit Mutual-Inductance [H]")]
    [Description("Field circuit mutual-inductance")]
    [PropertyOrderAttribute(6)]
    public DoubleMatrixParameter Mfd {
        get
        {
            if (!mfdSubscribed && mfd is not null){
                mfd.PropertyChanged += OnMfdParameterChanged;
                mfdSubscribed = true;
            }
            return mfd;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(mfd, value))
            {
                if (mfd is not null){
                    mfd.PropertyChanged -= OnMfdParameterChanged;
                    mfdSubscribed = false;
                }

                mfd = value;

                if (value is not null){
                    value.PropertyChanged += OnMfdParameterChanged;
                    mfdSubscribed = true;
 }
                OnPropertyChanged();
            }
        }
    }

    private void OnMfdParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(Mfd));
        }
    }

    /// <summary>
    /// J and B take PropertyOrder 8 and 9 because NPP, declared further down, takes 7.
    /// </summary>
    [ObservableParameter] private DoubleParameter j = (DoubleParameter)0.01;

    [Category("General")]
    [DisplayName("J - Rotor Inertia [kg.m²]")]
    [Description("Rotor Inertia [kg.m²]")]
    [PropertyOrderAttribute(8)]
    public DoubleParameter J {
        get
        {
            if (!jSubscribed && j is not null){
                j.PropertyChanged += OnJParameterChanged;
                jSubscribed = true;
            }
            return j;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(j, value))
            {
                if (j is not null){
                    j.PropertyChanged -= OnJParameterChanged;
                    jSubscribed = false;
                }

                j = value;

                if (value is not null){
                    value.PropertyChanged += OnJParameterChanged;
                    jSubscribed = true;
 }
                OnPropertyChanged();
            }
        }
    }

    private void OnJParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(J));
        }
    }

    [ObservableParameter] private DoubleParameter b = (DoubleParameter)0.01;

    [Category("General")]
    [DisplayName("B - Rotor Friction Coefficient [N.m/(rad/s)]")]
    [Description("Rotor Friction Coefficient [N.m/(rad/s)]")]
    [PropertyOrderAttribute(9)]
    public DoubleParameter B {
        get
        {
            if (!bSubscribed && b is not null){
                b.PropertyChanged += OnBParameterChanged;
                bSubscribed = true;
            }
            return b;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(b, value))
            {
                if (b is not null){
                    b.PropertyChanged -= OnBParameterChanged;
                    bSubscribed = false;
                }

                b = value;

                if (value is not null){
                    value.PropertyChanged += OnBParameterChanged;
                    bSubscribed = true;
 }
                OnPropertyChanged();
            }
        }
    }

    private void OnBParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(B));
        }
    }

    /// <summary>
    /// Starts from a plain number; the getter subscribes to this default object on first read like
    /// every other parameter.
    /// </summary>
    [ObservableParameter] private DoubleParameter initialSpeed = (DoubleParameter)0;

    [Category("General")]
    [DisplayName("Rotor Initial Speed [rad/s]")]
    [Description("Rotor Initial Speed [rad/s]")]
    [PropertyOrderAttribute(10)]
    public DoubleParameter InitialSpeed {
        get
        {
            if (!initialSpeedSubscribed && initialSpeed is not null){
                initialSpeed.PropertyChanged += OnInitialSpeedParameterChanged;
                initialSpeedSubscribed = true;
            }
            return initialSpeed;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(initialSpeed, value))
            {
                if (initialSpeed is not null){
                    initialSpeed.PropertyChanged -= OnInitialSpeedParameterChanged;
                    initialSpeedSubscribed = false;
                }

                initialSpeed = value;

                if (value is not null){
                    value.PropertyChanged += OnInitialSpeedParameterChanged;
                    initialSpeedSubscribed = true;
 }
                OnPropertyChanged();
            }
        }
    }

    private void OnInitialSpeedParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(InitialSpeed));
        }
    }

    /// <summary>
    /// The default holds three zero entries, one per phase in the IA IB IC order given by the
    /// description.
    /// </summary>
    [ObservableParameter] private DoubleArrayParameter initialCurrent = (DoubleArrayParameter)"[0.0 0.0 0.0]";

    [Category("General")]
    [DisplayName("Initial Current [A]")]
    [Description("Initial Current Vector [IA IB IC]")]
    [PropertyOrderAttribute(11)]
    public DoubleArrayParameter InitialCurrent {
        get
        {
            if (!initialCurrentSubscribed && initialCurrent is not null){
                initialCurrent.PropertyChanged += OnInitialCurrentParameterChanged;
                initialCurrentSubscribed = true;
            }
            return initialCurrent;
        }
        set
        {
            if (!EqualityComparer<DoubleArrayParameter>.Default.Equals(initialCurrent, value))
            {
                if (initialCurrent is not null){
                    initialCurrent.PropertyChanged -= OnInitialCurrentParameterChanged;
                    initialCurrentSubscribed = false;
                }

                initialCurrent = value;

                if (value is not null){
                    value.PropertyChanged += OnInitialCurrentParameterChanged;
                    initialCurrentSubscribed = true;
 }
                OnPropertyChanged();
            }
        }
    }

    private void OnInitialCurrentParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(InitialCurrent));
        }
    }

    /// <summary>
    /// Declared after the mechanical parameters but placed between Mfd and J in the grid by its
    /// PropertyOrder of 7.
    /// </summary>
    [ObservableParameter] private IntParameter nPP = (IntParameter)6;

    [Category("General")]
    [DisplayName("NPP - Poles pairs")]
    [Description("Number of pole pairs")]
    [PropertyOrderAttribute(7)]
    public IntParameter NPP {
        get
        {
            if (!nPPSubscribed && nPP is not null){
                nPP.PropertyChanged += OnNPPParameterChanged;
                nPPSubscribed = true;
            }
            return nPP;
        }
        set
        {
            if (!EqualityComparer<IntParameter>.Default.Equals(nPP, value))
            {
                if (nPP is not null){
                    nPP.PropertyChanged -= OnNPPParameterChanged;
                    nPPSubscribed = false;
                }

                nPP = value;

                if (value is not null){
                    value.PropertyChanged += OnNPPParameterChanged;
                    nPPSubscribed = true;
 }
                OnPropertyChanged();
            }
        }
    }

    private void OnNPPParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            OnPropertyChanged(nameof(NPP));
        }
    }

    /// <summary>
    /// Controls whether the neutral pin exists; unlike the other parameters, its changes rebuild
    /// pins and shapes through UpdateShape.
    /// </summary>
    [ObservableParameter] private BoolParameter exposeNeutralPoint = (BoolParameter)false;

    [Category("General")]
    [DisplayName("Neutral Point")]
    [Description("Neutral Point")]
    [PropertyOrderAttribute(12)]
    public BoolParameter ExposeNeutralPoint {
        get
        {
            if (!exposeNeutralPointSubscribed && exposeNeutralPoint is not null){
                exposeNeutralPoint.PropertyChanged += OnExposeNeutralPointParameterChanged;
                exposeNeutralPointSubscribed = true;
            }
            return exposeNeutralPoint;
        }
        set
        {
            if (!EqualityComparer<BoolParameter>.Default.Equals(exposeNeutralPoint, value))
            {
                if (exposeNeutralPoint is not null){
                    exposeNeutralPoint.PropertyChanged -= OnExposeNeutralPointParameterChanged;
                    exposeNeutralPointSubscribed = false;
                }

                exposeNeutralPoint = value;

                if (value is not null){
                    value.PropertyChanged += OnExposeNeutralPointParameterChanged;
                    exposeNeutralPointSubscribed = true;
 }
                // UpdateShape runs before OnPropertyChanged, so listeners told about the new flag
                // already see the neutral pin added or removed. UpdateShape reads the flag back
                // through the getter, which by now returns the new object.
                if (value is not null) OnExposeNeutralPointParameterChanged(value);
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// Handles edits inside the current flag object in the same order as the setter: the pin layout
    /// is updated first, then PropertyChanged is raised for ExposeNeutralPoint.
    /// </summary>
    private void OnExposeNeutralPointParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            if (exposeNeutralPoint is not null) OnExposeNeutralPointParameterChanged(exposeNeutralPoint);
            OnPropertyChanged(nameof(ExposeNeutralPoint));
        }
    }

    /// <summary>
    /// The argument is not read; UpdateShape takes the flag from the property, so both callers
    /// reach the same result whichever object they pass.
    /// </summary>
    private void OnExposeNeutralPointParameterChanged(BoolParameter value)
    {
        UpdateShape();
    }

    public override string Prefix { get; set; } = "WFSM";
    /// <summary>
    /// The constructor fills this with six pins, and UpdateShape appends or removes a seventh (N),
    /// so the count is 6 or 7. Pin_A to Pin_Angle map to indexes 0 to 5 in constructor order, while
    /// Pin_N at index 6 exists only while the neutral point is exposed.
    /// </summary>
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

    /// <summary>
    /// Phase A
    /// </summary>
    public DevicePin Pin_A => Pins[0];

    /// <summary>
    /// Phase B
    /// </summary>
    public DevicePin Pin_B => Pins[1];

    /// <summary>
    /// Phase C
    /// </summary>
    public DevicePin Pin_C => Pins[2];

    /// <summary>
    /// Field Winding
    /// </summary>
    public DevicePin Pin_F => Pins[3];

    /// <summary>
    /// Rotational mechanical from the machine
    /// </summary>
    public DevicePin Pin_R => Pins[4];

    /// <summary>
    /// Mechanical Rotor Angle and Speed
    /// </summary>
    public DevicePin Pin_Angle => Pins[5];

    /// <summary>
    /// Neutral Pin
    /// </summary>
    public DevicePin Pin_N => Pins[6];
    /// <summary>
    /// The constructor adds one torque scope named Te.
    /// </summary>
    public override List<Scope> Scopes { get; set; } = new List<Scope>();
    /// <summary>
    /// Holds 15 shapes after construction and 17 while the neutral point is exposed; UpdateShape
    /// relies on these counts.
    /// </summary>
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

    public WFSM()
    {
        SubcircuitInSolver = true;
        // The body is 8 by 8 units, and shape coordinates below are fractions of this size. For
        // example, a pin at y = 2 lines up with a shape at 2 / 8 = 0.25.
        UnrotatedHeight = 8;
        UnrotatedWidth = 8;

        // Order matters: the recolouring below and UpdateShape address shapes by index and count,
        // so inserting a shape here shifts which one is recoloured and breaks the 15-shape count.
        // Left leads at 0.25, 0.375, 0.5 and 0.75 match pins A, B, C and F at y 2, 3, 4 and 6.
        // Right leads at 0.5 and 0.75 match R and Angle.
        Shapes = new List<IDeviceShape>
        {
            new DeviceSegmentShape(0, 0.1, 0.25, 0.25, this),
            new DeviceSegmentShape(0, 0.1, 0.375, 0.375, this),
            new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
            new DeviceSegmentShape(0, 0.1, 0.75, 0.75, this),
            new DeviceSegmentShape(0.90, 1, 0.5, 0.5, this),
            new DeviceSegmentShape(0.90, 1, 0.75, 0.75, this),
            new DeviceRectangleShape((0.1,0.1), (0.9, 0.9),  this),
            new DeviceEllipseShape(0.5,0.5,0.21,0.21, this),
            new DeviceEllipseShape(0.5,0.5,0.25,0.25, this),
            new DeviceTextShape((0.50,0.50),10 , "WFSM", this,0.65f),
            new DeviceTextShape((0.15,0.25),0.5f , "a", this,0.65f),
            new DeviceTextShape((0.15,0.375),0.5f , "b", this,0.65f),
            new DeviceTextShape((0.15,0.50),0.5f , "c", this,0.65f),
            new DeviceTextShape((0.15,0.75),0.5f , "f", this,0.65f),

            new DeviceTextShape((0.85,0.75),0.5f , "θ", this,0.65f),
        };

        // A, B, C and F sit on the west edge at x = 0; R and Angle sit on the east edge at x =
        // UnrotatedWidth (8) at y 4 and 6. This order fixes the Pin_A to Pin_Angle indexes.
        Pins = new List<DevicePin>()
        {
             new(0, 2, SignalType.Electrical, "A", Direction.West, this, 1),
             new(0, 3, SignalType.Electrical, "B", Direction.West, this, 1),
             new(0, 4, SignalType.Electrical, "C", Direction.West, this, 1),
             new(0, 6, SignalType.Electrical, "F", Direction.West, this, 1),

             new(UnrotatedWidth, 4, SignalType.RotationalMechanical, "R", Direction.East, this, 1),
             new(UnrotatedWidth, 6, SignalType.ControlOut, "Angle", Direction.East, this, 1)
        };

        // Applied to the whole device before the per-shape colours below, which then set the
        // mechanical and control parts apart.
        SetColors(SignalType.Electrical);

        // Shape 4 is the right lead at height 0.5 beside pin R, and shape 5 is the lead at 0.75
        // beside pin Angle.
        if(Shapes[4] is DeviceSegmentShape rotorLead)
        {
            rotorLead.Color = DefaultColors.RotationalMechanicalDevice;
        }

        if(Shapes[5] is DeviceSegmentShape angleLead)
        {
            angleLead.Color = DefaultColors.ControlDevice;
        }

        // Shapes 7 and 8 are the inner and outer circles. Both lose their fill, and only the inner
        // one takes the mechanical stroke colour.
        if(Shapes[7] is DeviceEllipseShape rotorCircle)
        {
            rotorCircle.FillColor = null;
            rotorCircle.StrokeColor = DefaultColors.RotationalMechanicalDevice;
        }

        if(Shapes[8] is DeviceEllipseShape outerCircle)
        {
            outerCircle.FillColor = null;
        }

        if(Shapes[13] is DeviceTextShape shape14)
        {
            shape14.Color = DefaultColors.ControlDevice;
        }

        // The name gets its own display settings, while the parameter calls below all share one
        // identical set.
        Name.set_display_attributes(true, 3, -1, 2, 1, "");

        // These reads go through each getter, so every parameter's change handler is attached here
        // if GetParameters has not done it already.
        Rs.set_display_attributes(false, 0, 0, 1, 1, "");
        Rf.set_display_attributes(false, 0, 0, 1, 1, "");
        Ld.set_display_attributes(false, 0, 0, 1, 1, "");
        Lq.set_display_attributes(false, 0, 0, 1, 1, "");
        Lf.set_display_attributes(false, 0, 0, 1, 1, "");
        Mfd.set_display_attributes(false, 0, 0, 1, 1, "");
        J.set_display_attributes(false, 0, 0, 1, 1, "");
        B.set_display_attributes(false, 0, 0, 1, 1, "");
        InitialSpeed.set_display_attributes(false, 0, 0, 1, 1, "");
        InitialCurrent.set_display_attributes(false, 0, 0, 1, 1, "");
        NPP.set_display_attributes(false, 0, 0, 1, 1, "");
        ExposeNeutralPoint.set_display_attributes(false, 0, 0, 1, 1, "");

        // Added once per device, so the list starts with exactly one entry.
        Scopes.Add(new Scope("Te", ScopeType.RotationalMechanicalTorque, false, 0));
 
        // Runs last, after the base shapes and pins exist. With the false default the counts are
        // exactly 15 and 6, so nothing is removed. A true default would append the neutral pin
        // here.
        UpdateShape();
    }

    /// <summary>
    /// Brings pins and shapes in line with the flag, using list counts as the state: more than 6
    /// pins means the neutral pin exists, and more than 15 shapes means its two shapes exist. A
    /// second call with the same flag changes no pins or shapes.
    /// </summary>
    private void UpdateShape()
    {
        // Requires ExposeNeutralPoint to be non-null, since Get() is called on it directly.
        if (ExposeNeutralPoint.Get())
        {
            // Neutral shapes and pin are already present; nothing to add.
            if (Pins.Count > 6)
            {
                // Returning here also skips the Footprint reset at the end of the method.
                return;
            }

            // Add Neutral Point
            Shapes.Add(new DeviceTextShape((0.85, 0.25), 0.5f, "n", this, 0.65f));
            // The segment at height 0.25 on the right edge lines up with the neutral pin added
            // next at y = 2 (2 / 8 = 0.25).
            Shapes.Add(new DeviceSegmentShape(0.90, 1, 0.25, 0.25, this));

            // Add Neutral pin
            Pins.Add(new DevicePin(UnrotatedWidth, 2, SignalType.Electrical, "N", Direction.East, this, 1));

            // The two shapes just appended are the last two in the list: the text at Count - 2 and
            // the segment at Count - 1. Both are coloured here, since SetColors is not run again.
            if (Shapes[Shapes.Count-2] is DeviceTextShape shape15)
            {
                shape15.Color = DefaultColors.ElectricalDevice;
            }

            if (Shapes[Shapes.Count-1] is DeviceSegmentShape shape16)
            {
                shape16.Color = DefaultColors.ElectricalDevice;
            }

        }
        else
        {
            // Remove neutral point
            if (Shapes.Count > 15)
            {
                // Removes the last two shapes, the neutral label and lead appended above, going
                // from 17 back to 15. This relies on nothing else having been appended after them.
                for (var i = 0; i < 2; i++)
                {
                    Shapes.RemoveAt(Shapes.Count - 1);
                }
            }

            // In this class the neutral pin is the only pin appended after construction, so it is
            // the last one, at index 6.
            if (Pins.Count > 6)
            {
                Pins.RemoveAt(Pins.Count - 1);
            }
        }
        // Reset after each add, and on every false pass even when nothing was removed.
        Footprint = null;
    }
}
