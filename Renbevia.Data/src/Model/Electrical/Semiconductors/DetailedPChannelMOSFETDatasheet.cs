/*
 * Describes a P-channel MOSFET device built from datasheet-style tables: a transfer curve, an
 * output curve, three voltage-dependent capacitances, a body-diode curve, a gate resistance and
 * two initial voltages. The constructor draws the symbol from line segments and one filled
 * triangle, in coordinates scaled to the unrotated size. It then creates the drain, source and
 * gate pins and sets display attributes on each parameter. Each parameter lives in a private field
 * behind a property. The getter attaches a change handler the first time it is read, and the
 * setter moves that handler to the new object. The GetParameters override returns the same twelve
 * parameters.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Semiconductors;

public class DetailedPChannelMOSFETDatasheet : Device
{
    /// <summary>
    /// The getter always returns the same text and the setter ignores what is assigned, so this
    /// property cannot change the library name.
    /// </summary>
    public override string LibraryItemName { get => "Detailed P-Channel MOSFET (Datasheet)"; set { } }
    public override ModelType ModelType => ModelType.PiecewiseLinearMosfetType;

    /// <summary>
    /// Returns twelve parameters in the order listed; Name is not among them. Building the list
    /// reads every property getter, which also attaches any change handler not yet attached.
    /// </summary>
    protected override List<ParameterBase> GetParameters()
    {
        return new List<ParameterBase>
        {
            ChannelType, Rg, VgsIdMatrix, VgsIdMatrix_Vds, VdsIdMatrix, VdsIdMatrix_Vgs,
            Ciss, Coss, Crss, VgsInit, VdsInit, Vsd_Is_BodyDiodeMatrix
        };
    }

    /// <summary>
    /// Drain, Source and Gate read Pins by position, so the constructor must add the pins in the
    /// order drain, source, gate. Reordering that list would change which pin each accessor
    /// returns.
    /// </summary>
    public DevicePin Drain => this.Pins[0];
    public DevicePin Source => this.Pins[1];
    public DevicePin Gate => this.Pins[2];

    public override string Prefix { get; set; } = "T";
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    /// <summary>
    /// Defaults are written as literals and become parameter objects through the parameter types'
    /// implicit conversions; numbers appear both as doubles (2.5) and as text ("20"). Field
    /// initializers bypass the property setters, so no change handler is attached until a getter
    /// runs.
    /// </summary>
    [ObservableParameter] private StringParameter channelType = "P";
    [ObservableParameter] private DoubleParameter rg = 2.5;
    /// <summary>
    /// Rows pair |Vgs| with |Id| at the |Vds| held in vgsIdMatrix_Vds (20 by default). With these
    /// defaults the current is 0 up to 2.00 V, 9.30 A at 4.00 V and 110.30 A at 6.00 V.
    /// </summary>
    [ObservableParameter] private DoubleMatrixParameter vgsIdMatrix = "[0.00 0; 2.00 0; 3.08 0.60; 4.00 9.30; 4.80 26.50; 5.40 57.10; 6.00 110.30; 6.40 170.80]";
    [ObservableParameter] private DoubleParameter vgsIdMatrix_Vds = "20";
    /// <summary>
    /// Rows pair |Vds| with |Id| at the |Vgs| held in vdsIdMatrix_Vgs (10 by default). For example,
    /// 0.30 V gives 85.00 A and 2.40 V gives 520.00 A.
    /// </summary>
    [ObservableParameter] private DoubleMatrixParameter vdsIdMatrix = "[0.00 0; 0.30 85.00; 0.55 145.00; 0.85 215.00; 1.35 320.00; 1.95 430.00; 2.40 520.00]";
    [ObservableParameter] private DoubleParameter vdsIdMatrix_Vgs = "10";
    /// <summary>
    /// Each capacitance table uses |Vds| in its first column. Every default falls as |Vds| rises,
    /// e.g. ciss goes from 3.4n at 0 V to 1.3n at 60 V, and all three tables share the points 0,
    /// 10, 30 and 60 V.
    /// </summary>
    [ObservableParameter] private DoubleMatrixParameter ciss = "[0 3.4n; 10 2.8n; 30 1.9n; 60 1.3n]";
    [ObservableParameter] private DoubleMatrixParameter coss = "[0 1.8n; 10 1.2n; 30 0.6n; 60 0.3n]";
    [ObservableParameter] private DoubleMatrixParameter crss = "[0 210p; 10 140p; 30 70p; 60 35p]";
    [ObservableParameter] private DoubleParameter vgsInit = "0";
    [ObservableParameter] private DoubleParameter vdsInit = "0";
    /// <summary>
    /// Rows run from -1 V to 2.00 V, and 0 V maps to 0. The first row holds a small negative
    /// current, so the table also covers a negative voltage.
    /// </summary>
    [ObservableParameter] private DoubleMatrixParameter vsd_Is_BodyDiodeMatrix = "[-1 -1E-5; 0 0; 0.10 0.02; 0.30 0.06; 0.60 0.15; 0.90 0.40; 1.20 0.95; 1.60 1.80; 2.00 3.30]";
    public DetailedPChannelMOSFETDatasheet()
    {
        SubcircuitInSolver = true;
        // The size must be set before the points below, because each point in the first group
        // divides its offset by UnrotatedWidth (4) or UnrotatedHeight (6) to get a fraction of the
        // body. For example, d1p1 becomes (0.75/4, 1.5/6) = (0.1875, 0.25).
        UnrotatedHeight = 6;
        UnrotatedWidth = 4;
        var d1p1 = new PointF()
        {
            X = 0.75f / UnrotatedWidth,
            Y = 1.5f / UnrotatedHeight
        };
        var d1p2 = new PointF()
        {
            X = 0.75f / UnrotatedWidth,
            Y = 4.5f / UnrotatedHeight
        };
        // The three channel pieces at x 0.25 span y 0.25–0.375, 0.4375–0.5625 and 0.625–0.75. The
        // two gaps between them make the channel a line of three dashes.
        var channel1_p1 = new PointF()
        {
            X = 1f / UnrotatedWidth,
            Y = 1.5f / UnrotatedHeight
        };
        var channel2_p1 = new PointF()
        {
            X = 1f / UnrotatedWidth,
            Y = 2.25f / UnrotatedHeight
        };
        var channel3_p1 = new PointF()
        {
            X = 1f / UnrotatedWidth,
            Y = 2.625f / UnrotatedHeight
        };
        var channel3_p2 = new PointF()
        {
            X = 1f / UnrotatedWidth,
            Y = 3.375f / UnrotatedHeight
        };
        var channel2_p2 = new PointF()
        {
            X = 1f / UnrotatedWidth,
            Y = 3.75f / UnrotatedHeight
        };
        var channel1_p2 = new PointF()
        {
            X = 1f / UnrotatedWidth,
            Y = 4.5f / UnrotatedHeight
        };
        // dp3 at (0.1875, 0.5) is where the lead from rg_p1 at (0, 0.5) meets the vertical line
        // from d1p1 to d1p2.
        var dp3 = new PointF()
        {
            X = 0.75f / UnrotatedWidth,
            Y = 3f / UnrotatedHeight
        };
        // bodyDiode1, 2 and 3 are horizontal stubs at y 0.3125, 0.5 and 0.6875, running from the
        // channel at x 0.25 to x 0.5. The top stub rises to rg_p2 at (0.5, 0), the bottom one
        // drops to rg_p3 at (0.5, 1), and the middle one joins the bottom stub through a vertical
        // piece.
        var bodyDiode1_p1 = new PointF()
        {
            X = 1f / UnrotatedWidth,
            Y = 1.875f / UnrotatedHeight
        };
        var bodyDiode1_p2 = new PointF()
        {
            X = 2f / UnrotatedWidth,
            Y = 1.875f / UnrotatedHeight
        };
        var bodyDiode2_p1 = new PointF()
        {
            X = 1f / UnrotatedWidth,
            Y = 3f / UnrotatedHeight
        };
        var bodyDiode2_p2 = new PointF()
        {
            X = 2f / UnrotatedWidth,
            Y = 3f / UnrotatedHeight
        };
        var bodyDiode3_p1 = new PointF()
        {
            X = 1f / UnrotatedWidth,
            Y = 4.125f / UnrotatedHeight
        };
        var bodyDiode3_p2 = new PointF()
        {
            X = 2f / UnrotatedWidth,
            Y = 4.125f / UnrotatedHeight
        };
        var rg_p1 = new PointF()
        {
            X = 0f / UnrotatedWidth,
            Y = 3f / UnrotatedHeight
        };
        var rg_p2 = new PointF()
        {
            X = 2f / UnrotatedWidth,
            Y = 0f / UnrotatedHeight
        };
        var rg_p3 = new PointF()
        {
            X = 2f / UnrotatedWidth,
            Y = 6f / UnrotatedHeight
        };
        // arrow1_p1 at (0.425, 0.5) and the arrow2 points at (0.35, about 0.467 and 0.533) form a
        // small triangle on the middle stub, with its apex pointing right, away from the channel
        // dashes.
        var arrow1_p1 = new PointF()
        {
            X = 1.7f / UnrotatedWidth,
            Y = 3f / UnrotatedHeight
        };
        var arrow2_p1 = new PointF()
        {
            X = 1.4f / UnrotatedWidth,
            Y = 2.8f / UnrotatedHeight
        };
        var arrow2_p2 = new PointF()
        {
            X = 1.4f / UnrotatedWidth,
            Y = 3.2f / UnrotatedHeight
        };
        // The points from here on are already fractions and are not divided by the size. This
        // branch is drawn at x 0.75, to the right of the x 0.5 line between drain and source.
        var arrowHeight_M1 = 0.6f;
        var arrowWidth_M1 = 0.3f;
        var mosfetBranchTop_PY = 0.4f;
        var mosfetBranchRight_PX = 0.75f;
        var headToBodyVerticalGapPX = 0.22f;
        // Both values are 1 - 0.22 = 0.78. The branch's lower link therefore sits as far from the
        // bottom as the upper link at y 0.22 sits from the top.
        var bodyDiodeArrowTopPY = 1f - headToBodyVerticalGapPX;
        var bodyDiodeLeadBottomPY = 1f - headToBodyVerticalGapPX;
        var bodyDiodeArrow_p2 = new PointF()
        {
            Y = bodyDiodeArrowTopPY,
            X = mosfetBranchRight_PX
        };
        var bodyDiodeBottom_p1 = new PointF()
        {
            Y = bodyDiodeLeadBottomPY,
            X = 0.5f
        };
        // m1_p2 and m1_p3 lie 0.15 either side of x 0.75 at y 0.4, at x 0.9 and 0.6. Joined to
        // arrow1End_p1 at (0.75, 0.6), they outline a triangle whose apex points toward the source
        // end. arrow5End and arrow4End draw a bar across that apex at y 0.6.
        var m1_p1 = new PointF()
        {
            Y = mosfetBranchTop_PY,
            X = mosfetBranchRight_PX
        };
        var m1_p2 = new PointF()
        {
            Y = mosfetBranchTop_PY,
            X = mosfetBranchRight_PX + arrowWidth_M1 / 2f
        };
        var m1_p3 = new PointF()
        {
            Y = mosfetBranchTop_PY,
            X = mosfetBranchRight_PX - arrowWidth_M1 / 2f
        };
        var arrow1End_p1 = new PointF()
        {
            Y = arrowHeight_M1,
            X = mosfetBranchRight_PX
        };
        var arrow4End_p1 = new PointF()
        {
            Y = arrowHeight_M1,
            X = mosfetBranchRight_PX + arrowWidth_M1 / 2f
        };
        var arrow5End_p1 = new PointF()
        {
            Y = arrowHeight_M1,
            X = mosfetBranchRight_PX - arrowWidth_M1 / 2f
        };
        // draingate1 links the branch at y 0.22 back to the x 0.5 line, matching the link from
        // bodyDiodeArrow_p2 to bodyDiodeBottom_p1 at y 0.78.
        var draingate1_p1 = new PointF()
        {
            Y = headToBodyVerticalGapPX,
            X = mosfetBranchRight_PX
        };
        var draingate1_p2 = new PointF()
        {
            Y = headToBodyVerticalGapPX,
            X = 0.5f
        };
        // Nineteen segments, each owned by this device. The first eleven draw the gate lead, the
        // gate line, the three channel dashes, and the stubs with their leads. The last eight draw
        // the x 0.75 branch: its vertical runs, the outlined triangle, its bar and the two
        // horizontal links.
        Shapes = new List<IDeviceShape>
        {
            new DeviceSegmentShape(rg_p1, dp3, this),
            new DeviceSegmentShape(d1p1, d1p2, this),
            new DeviceSegmentShape(channel1_p1, channel2_p1, this),
            new DeviceSegmentShape(channel3_p1, channel3_p2, this),
            new DeviceSegmentShape(channel2_p2, channel1_p2, this),
            new DeviceSegmentShape(bodyDiode1_p1, bodyDiode1_p2, this),
            new DeviceSegmentShape(bodyDiode1_p2, rg_p2, this),
            new DeviceSegmentShape(bodyDiode2_p1, bodyDiode2_p2, this),
            new DeviceSegmentShape(bodyDiode2_p2, bodyDiode3_p2, this),
            new DeviceSegmentShape(bodyDiode3_p1, bodyDiode3_p2, this),
            new DeviceSegmentShape(rg_p3, bodyDiode3_p2, this),
            new DeviceSegmentShape(bodyDiodeArrow_p2, arrow1End_p1, this),
            new DeviceSegmentShape(m1_p2, m1_p3, this),
            new DeviceSegmentShape(m1_p3, arrow1End_p1, this),
            new DeviceSegmentShape(m1_p2, arrow1End_p1, this),
            new DeviceSegmentShape(arrow5End_p1, arrow4End_p1, this),
            new DeviceSegmentShape(m1_p1, draingate1_p1, this),
            new DeviceSegmentShape(bodyDiodeArrow_p2, bodyDiodeBottom_p1, this),
            new DeviceSegmentShape(draingate1_p1, draingate1_p2, this)
        };
        // Pin positions are in unrotated units, not fractions: drain at (2, 0), source at (2, 6)
        // and gate at (0, 3). These coincide with the drawing's end points rg_p2 (0.5, 0), rg_p3
        // (0.5, 1) and rg_p1 (0, 0.5) once the fractions are scaled back.
        this.Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth / 2, 0, SignalType.Electrical, "Drain", Direction.North, this, 1),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "Source", Direction.South, this, 1),
                new DevicePin(0, UnrotatedHeight / 2, SignalType.Electrical, "Gate", Direction.West, this, 1),
            };
        // The triangle is added to the list assigned above, so it is drawn along with the nineteen
        // segments rather than replacing them.
        var m1arrow1 = new DeviceTriangleShape(arrow1_p1, arrow2_p1, arrow2_p2, this);
        this.Shapes.Add(m1arrow1);
        SetColors(SignalType.Electrical);
        // Runs after SetColors, so the fill takes the stroke color as it stands after that call
        // and the triangle is drawn solid in that color.
        m1arrow1.FillColor = m1arrow1.StrokeColor;
        Scopes = new List<Scope>();
        Name.set_display_attributes(true, 3, 2, 3, 2, "");
        // Reading each property here runs its getter, so by the end of the constructor all twelve
        // parameters have their change handlers attached.
        ChannelType.set_display_attributes(false, 1, 0, 2, 1, "");
        Rg.set_display_attributes(false, 1, 1, 2, 1, "");
        VgsIdMatrix.set_display_attributes(false, 1, 2, 2, 1, "");
        VgsIdMatrix_Vds.set_display_attributes(false, 1, 3, 2, 1, "");
        VdsIdMatrix.set_display_attributes(false, 1, 4, 2, 1, "");
        VdsIdMatrix_Vgs.set_display_attributes(false, 1, 5, 2, 1, "");
        Ciss.set_display_attributes(false, 1, 6, 2, 1, "");
        Coss.set_display_attributes(false, 1, 7, 2, 1, "");
        Crss.set_display_attributes(false, 1, 8, 2, 1, "");
        VgsInit.set_display_attributes(false, 1, 9, 2, 1, "");
        VdsInit.set_display_attributes(false, 1, 10, 2, 1, "");
        Vsd_Is_BodyDiodeMatrix.set_display_attributes(false, 1, 11, 2, 1, "");
        // ChannelType has already been read through its getter, so its handler is attached before
        // Set runs. Any UserValue change raised by Set is therefore forwarded as a ChannelType
        // change.
        ChannelType.Set("P");
    }

    /// <summary>
    /// Browsable(false) hides this parameter from property browsing; the other parameters carry
    /// Category, DisplayName and Description attributes instead.
    /// </summary>
    [Browsable(false)]
    public StringParameter ChannelType
    {
        get
        {
            // Attaches the handler on first read, because the field initializer set channelType
            // without going through the setter. The flag stops later reads from adding the handler
            // a second time, and a null field is returned without subscribing.
            if (!__observableParameter_ChannelTypeSubscribed && channelType is not null) { channelType.PropertyChanged += OnChannelTypeParameterChanged; __observableParameter_ChannelTypeSubscribed = true; }
            return channelType;
        }
        set
        {
            // Assigning an object equal to the current one does nothing: no handler moves and no
            // notification is raised. Otherwise the handler is detached from the old object before
            // the field changes, so the old object no longer notifies this device. After a null
            // assignment the flag stays false, so a later non-null assignment subscribes again.
            if (!EqualityComparer<StringParameter>.Default.Equals(channelType, value))
            {
                if (channelType is not null) { channelType.PropertyChanged -= OnChannelTypeParameterChanged; __observableParameter_ChannelTypeSubscribed = false; }
                channelType = value;
                if (value is not null) { value.PropertyChanged += OnChannelTypeParameterChanged; __observableParameter_ChannelTypeSubscribed = true; }
                OnPropertyChanged();
            }
        }
    }
    /// <summary>
    /// True while OnChannelTypeParameterChanged is attached to the object in channelType; both the
    /// getter and the setter keep it in step.
    /// </summary>
    private bool __observableParameter_ChannelTypeSubscribed;

    /// <summary>
    /// Forwards only changes whose property name is UserValue, reporting them as a change of
    /// ChannelType on this device. Any other property change on the parameter object is ignored.
    /// </summary>
    private void OnChannelTypeParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            _ = channelType;
            OnPropertyChanged(nameof(ChannelType));
        }
    }

    /// <summary>
    /// Follows the same subscribe-on-read, move-on-assign scheme as ChannelType, with
    /// OnCissParameterChanged as its handler and __observableParameter_CissSubscribed as its flag.
    /// </summary>
    [Category("Capacitance")]
    [DisplayName("Input Capacitance Ciss[F] vs |Vds|[V]")]
    [Description("Input capacitance Ciss[F] vs |Vds|[V]. Use either a matrix or a single constant value.")]
    public DoubleMatrixParameter Ciss
    {
        get
        {
            if (!__observableParameter_CissSubscribed && ciss is not null) { ciss.PropertyChanged += OnCissParameterChanged; __observableParameter_CissSubscribed = true; }
            return ciss;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(ciss, value))
            {
                if (ciss is not null) { ciss.PropertyChanged -= OnCissParameterChanged; __observableParameter_CissSubscribed = false; }
                ciss = value;
                if (value is not null) { value.PropertyChanged += OnCissParameterChanged; __observableParameter_CissSubscribed = true; }
                OnPropertyChanged();
            }
        }
    }
    private bool __observableParameter_CissSubscribed;

    /// <summary>
    /// Only UserValue changes on the Ciss object reach this device's listeners, reported under the
    /// name Ciss.
    /// </summary>
    private void OnCissParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            _ = ciss;
            OnPropertyChanged(nameof(Ciss));
        }
    }

    /// <summary>
    /// Same scheme as Ciss. Its default table uses the same |Vds| points, so the two curves can be
    /// compared row by row.
    /// </summary>
    [Category("Capacitance")]
    [DisplayName("Output Capacitance Coss[F] vs |Vds|[V]")]
    [Description("Output capacitance Coss[F] vs |Vds|[V].")]
    public DoubleMatrixParameter Coss
    {
        get
        {
            if (!__observableParameter_CossSubscribed && coss is not null) { coss.PropertyChanged += OnCossParameterChanged; __observableParameter_CossSubscribed = true; }
            return coss;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(coss, value))
            {
                if (coss is not null) { coss.PropertyChanged -= OnCossParameterChanged; __observableParameter_CossSubscribed = false; }
                coss = value;
                if (value is not null) { value.PropertyChanged += OnCossParameterChanged; __observableParameter_CossSubscribed = true; }
                OnPropertyChanged();
            }
        }
    }
    private bool __observableParameter_CossSubscribed;

    private void OnCossParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            _ = coss;
            OnPropertyChanged(nameof(Coss));
        }
    }

    /// <summary>
    /// Same scheme again. The default crss values are an order of magnitude below coss, e.g. 210p
    /// against 1.8n at 0 V.
    /// </summary>
    [Category("Capacitance")]
    [DisplayName("Reverse Transfer Capacitance Crss[F] vs |Vds|[V]")]
    [Description("Reverse transfer capacitance Crss[F] vs |Vds|[V].")]
    public DoubleMatrixParameter Crss
    {
        get
        {
            if (!__observableParameter_CrssSubscribed && crss is not null) { crss.PropertyChanged += OnCrssParameterChanged; __observableParameter_CrssSubscribed = true; }
            return crss;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(crss, value))
            {
                if (crss is not null) { crss.PropertyChanged -= OnCrssParameterChanged; __observableParameter_CrssSubscribed = false; }
                crss = value;
                if (value is not null) { value.PropertyChanged += OnCrssParameterChanged; __observableParameter_CrssSubscribed = true; }
                OnPropertyChanged();
            }
        }
    }
    private bool __observableParameter_CrssSubscribed;

    private void OnCrssParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            _ = crss;
            OnPropertyChanged(nameof(Crss));
        }
    }

    /// <summary>
    /// Same scheme. The default 2.5 comes from a double literal, unlike the text defaults used for
    /// the other scalar parameters.
    /// </summary>
    [Category("Gate Internal Resistance")]
    [DisplayName("Rg [Ohm]")]
    [Description("Gate internal resistance value, in Ohm")]
    public DoubleParameter Rg
    {
        get
        {
            if (!__observableParameter_RgSubscribed && rg is not null) { rg.PropertyChanged += OnRgParameterChanged; __observableParameter_RgSubscribed = true; }
            return rg;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(rg, value))
            {
                if (rg is not null) { rg.PropertyChanged -= OnRgParameterChanged; __observableParameter_RgSubscribed = false; }
                rg = value;
                if (value is not null) { value.PropertyChanged += OnRgParameterChanged; __observableParameter_RgSubscribed = true; }
                OnPropertyChanged();
            }
        }
    }
    private bool __observableParameter_RgSubscribed;

    /// <summary>
    /// Forwards UserValue changes of the rg object as a change of Rg; a whole new object assigned
    /// through the setter is reported by the setter instead.
    /// </summary>
    private void OnRgParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            _ = rg;
            OnPropertyChanged(nameof(Rg));
        }
    }

    /// <summary>
    /// Same scheme. This table and VdsIdMatrix_Vgs are separate parameters, so editing one raises
    /// no notification for the other.
    /// </summary>
    [Category("Output Characteristics")]
    [DisplayName("Output Characteristics |Id|[A] vs |Vds|[V]")]
    [Description("Drain-source current magnitude [A] vs drain-source voltage magnitude [V] at a fixed |Vgs|.")]
    public DoubleMatrixParameter VdsIdMatrix
    {
        get
        {
            if (!__observableParameter_VdsIdMatrixSubscribed && vdsIdMatrix is not null) { vdsIdMatrix.PropertyChanged += OnVdsIdMatrixParameterChanged; __observableParameter_VdsIdMatrixSubscribed = true; }
            return vdsIdMatrix;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(vdsIdMatrix, value))
            {
                if (vdsIdMatrix is not null) { vdsIdMatrix.PropertyChanged -= OnVdsIdMatrixParameterChanged; __observableParameter_VdsIdMatrixSubscribed = false; }
                vdsIdMatrix = value;
                if (value is not null) { value.PropertyChanged += OnVdsIdMatrixParameterChanged; __observableParameter_VdsIdMatrixSubscribed = true; }
                OnPropertyChanged();
            }
        }
    }
    private bool __observableParameter_VdsIdMatrixSubscribed;

    private void OnVdsIdMatrixParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            _ = vdsIdMatrix;
            OnPropertyChanged(nameof(VdsIdMatrix));
        }
    }

    /// <summary>
    /// Same scheme. Holds the single |Vgs| (10 by default) at which the VdsIdMatrix rows apply.
    /// </summary>
    [Category("Output Characteristics")]
    [DisplayName("Output Characteristics |Vgs| [V]")]
    [Description("Magnitude of Vgs corresponding to the Id vs Vds data.")]
    public DoubleParameter VdsIdMatrix_Vgs
    {
        get
        {
            if (!__observableParameter_VdsIdMatrix_VgsSubscribed && vdsIdMatrix_Vgs is not null) { vdsIdMatrix_Vgs.PropertyChanged += OnVdsIdMatrix_VgsParameterChanged; __observableParameter_VdsIdMatrix_VgsSubscribed = true; }
            return vdsIdMatrix_Vgs;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(vdsIdMatrix_Vgs, value))
            {
                if (vdsIdMatrix_Vgs is not null) { vdsIdMatrix_Vgs.PropertyChanged -= OnVdsIdMatrix_VgsParameterChanged; __observableParameter_VdsIdMatrix_VgsSubscribed = false; }
                vdsIdMatrix_Vgs = value;
                if (value is not null) { value.PropertyChanged += OnVdsIdMatrix_VgsParameterChanged; __observableParameter_VdsIdMatrix_VgsSubscribed = true; }
                OnPropertyChanged();
            }
        }
    }
    private bool __observableParameter_VdsIdMatrix_VgsSubscribed;

    private void OnVdsIdMatrix_VgsParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            _ = vdsIdMatrix_Vgs;
            OnPropertyChanged(nameof(VdsIdMatrix_Vgs));
        }
    }

    /// <summary>
    /// Same scheme. Starts at 0, the same as VgsInit.
    /// </summary>
    [Category("Initial Conditions")]
    [DisplayName("Initial Vds Voltage [V]")]
    [Description("Initial drain-source capacitor voltage, in V.")]
    public DoubleParameter VdsInit
    {
        get
        {
            if (!__observableParameter_VdsInitSubscribed && vdsInit is not null) { vdsInit.PropertyChanged += OnVdsInitParameterChanged; __observableParameter_VdsInitSubscribed = true; }
            return vdsInit;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(vdsInit, value))
            {
                if (vdsInit is not null) { vdsInit.PropertyChanged -= OnVdsInitParameterChanged; __observableParameter_VdsInitSubscribed = false; }
                vdsInit = value;
                if (value is not null) { value.PropertyChanged += OnVdsInitParameterChanged; __observableParameter_VdsInitSubscribed = true; }
                OnPropertyChanged();
            }
        }
    }
    private bool __observableParameter_VdsInitSubscribed;

    private void OnVdsInitParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            _ = vdsInit;
            OnPropertyChanged(nameof(VdsInit));
        }
    }

    /// <summary>
    /// Same scheme. Pairs with VgsIdMatrix_Vds, which holds the |Vds| (20 by default) for these
    /// rows; each raises its own notification.
    /// </summary>
    [Category("Transfer Characteristic")]
    [DisplayName("Transfer Characteristic |Id|[A] vs |Vgs|[V]")]
    [Description("Drain-source current magnitude [A] vs gate-source voltage magnitude [V] used for the internal P-channel piecewise-linear map.")]
    public DoubleMatrixParameter VgsIdMatrix
    {
        get
        {
            if (!__observableParameter_VgsIdMatrixSubscribed && vgsIdMatrix is not null) { vgsIdMatrix.PropertyChanged += OnVgsIdMatrixParameterChanged; __observableParameter_VgsIdMatrixSubscribed = true; }
            return vgsIdMatrix;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(vgsIdMatrix, value))
            {
                if (vgsIdMatrix is not null) { vgsIdMatrix.PropertyChanged -= OnVgsIdMatrixParameterChanged; __observableParameter_VgsIdMatrixSubscribed = false; }
                vgsIdMatrix = value;
                if (value is not null) { value.PropertyChanged += OnVgsIdMatrixParameterChanged; __observableParameter_VgsIdMatrixSubscribed = true; }
                OnPropertyChanged();
            }
        }
    }
    private bool __observableParameter_VgsIdMatrixSubscribed;

    /// <summary>
    /// Only UserValue changes pass through this handler, reported as VgsIdMatrix.
    /// </summary>
    private void OnVgsIdMatrixParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            _ = vgsIdMatrix;
            OnPropertyChanged(nameof(VgsIdMatrix));
        }
    }

    /// <summary>
    /// Same scheme. Its Category text differs from the one on VgsIdMatrix, so a property grid
    /// groups the two under different headings.
    /// </summary>
    [Category("Transfer Characteristics")]
    [DisplayName("Transfer Characteristics |Vds| [V]")]
    [Description("Magnitude of Vds corresponding to the Id vs Vds transfer data.")]
    public DoubleParameter VgsIdMatrix_Vds
    {
        get
        {
            if (!__observableParameter_VgsIdMatrix_VdsSubscribed && vgsIdMatrix_Vds is not null) { vgsIdMatrix_Vds.PropertyChanged += OnVgsIdMatrix_VdsParameterChanged; __observableParameter_VgsIdMatrix_VdsSubscribed = true; }
            return vgsIdMatrix_Vds;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(vgsIdMatrix_Vds, value))
            {
                if (vgsIdMatrix_Vds is not null) { vgsIdMatrix_Vds.PropertyChanged -= OnVgsIdMatrix_VdsParameterChanged; __observableParameter_VgsIdMatrix_VdsSubscribed = false; }
                vgsIdMatrix_Vds = value;
                if (value is not null) { value.PropertyChanged += OnVgsIdMatrix_VdsParameterChanged; __observableParameter_VgsIdMatrix_VdsSubscribed = true; }
                OnPropertyChanged();
            }
        }
    }
    private bool __observableParameter_VgsIdMatrix_VdsSubscribed;

    private void OnVgsIdMatrix_VdsParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            _ = vgsIdMatrix_Vds;
            OnPropertyChanged(nameof(VgsIdMatrix_Vds));
        }
    }

    /// <summary>
    /// Same scheme. The default is 0, written as text.
    /// </summary>
    [Category("Initial Conditions")]
    [DisplayName("Initial Vgs Voltage [V]")]
    [Description("Initial gate-source capacitor voltage, in V. Use negative values to hold the P-channel MOSFET off.")]
    public DoubleParameter VgsInit
    {
        get
        {
            if (!__observableParameter_VgsInitSubscribed && vgsInit is not null) { vgsInit.PropertyChanged += OnVgsInitParameterChanged; __observableParameter_VgsInitSubscribed = true; }
            return vgsInit;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(vgsInit, value))
            {
                if (vgsInit is not null) { vgsInit.PropertyChanged -= OnVgsInitParameterChanged; __observableParameter_VgsInitSubscribed = false; }
                vgsInit = value;
                if (value is not null) { value.PropertyChanged += OnVgsInitParameterChanged; __observableParameter_VgsInitSubscribed = true; }
                OnPropertyChanged();
            }
        }
    }
    private bool __observableParameter_VgsInitSubscribed;

    private void OnVgsInitParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            _ = vgsInit;
            OnPropertyChanged(nameof(VgsInit));
        }
    }

    /// <summary>
    /// Same scheme. Holds the table from vsd_Is_BodyDiodeMatrix, whose first row covers -1 V.
    /// </summary>
    [Category("Body Diode")]
    [DisplayName("Body Diode |Isd|[A] vs |Vsd|[V]")]
    [Description("Source-drain current magnitude vs source-drain voltage magnitude for the intrinsic body diode.")]
    public DoubleMatrixParameter Vsd_Is_BodyDiodeMatrix
    {
        get
        {
            if (!__observableParameter_Vsd_Is_BodyDiodeMatrixSubscribed && vsd_Is_BodyDiodeMatrix is not null) { vsd_Is_BodyDiodeMatrix.PropertyChanged += OnVsd_Is_BodyDiodeMatrixParameterChanged; __observableParameter_Vsd_Is_BodyDiodeMatrixSubscribed = true; }
            return vsd_Is_BodyDiodeMatrix;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(vsd_Is_BodyDiodeMatrix, value))
            {
                if (vsd_Is_BodyDiodeMatrix is not null) { vsd_Is_BodyDiodeMatrix.PropertyChanged -= OnVsd_Is_BodyDiodeMatrixParameterChanged; __observableParameter_Vsd_Is_BodyDiodeMatrixSubscribed = false; }
                vsd_Is_BodyDiodeMatrix = value;
                if (value is not null) { value.PropertyChanged += OnVsd_Is_BodyDiodeMatrixParameterChanged; __observableParameter_Vsd_Is_BodyDiodeMatrixSubscribed = true; }
                OnPropertyChanged();
            }
        }
    }
    private bool __observableParameter_Vsd_Is_BodyDiodeMatrixSubscribed;

    /// <summary>
    /// As with the other handlers, only UserValue changes are forwarded, and the notification names
    /// the property Vsd_Is_BodyDiodeMatrix rather than the field.
    /// </summary>
    private void OnVsd_Is_BodyDiodeMatrixParameterChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            _ = vsd_Is_BodyDiodeMatrix;
            OnPropertyChanged(nameof(Vsd_Is_BodyDiodeMatrix));
        }
    }
}
