/*
 * Describes a three-pin MOSFET device whose behaviour comes from datasheet data: gate resistance,
 * a current-versus-gate-voltage table at one drain voltage, a current-versus-drain-voltage table
 * at one gate voltage, three capacitances, two initial voltages and a body diode table. The
 * constructor sizes the symbol, draws it from line segments plus one filled triangle, creates the
 * pins and gives each parameter a display slot. Each parameter sits in an [ObservableParameter]
 * field behind a property. That property subscribes to the parameter's PropertyChanged and
 * re-raises UserValue changes under its own name, with one flag per parameter recording whether
 * the subscription is in place.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.ComponentModel;
using System.Drawing;
using System.Text.Json.Serialization;


namespace Renbevia.Data.Model.Electrical.Semiconductors;

/// <summary>
/// Overrides Device's name, model type, prefix, pin, shape and scope members; GetParameters and the
/// eleven properties below form the device's editable parameter set.
/// </summary>
public class DetailedMOSFETDatasheet : Device
{
    /// <summary>
    /// One flag per observable parameter, true while this object's handler is attached to the
    /// instance held in the matching field. The getter checks it so repeated reads attach only
    /// once, and the setter clears it when detaching from a replaced instance.
    /// </summary>
    private bool __observableParameter_CissSubscribed;
    private bool __observableParameter_CossSubscribed;
    private bool __observableParameter_CrssSubscribed;
    private bool __observableParameter_RgSubscribed;
    private bool __observableParameter_VdsIdMatrixSubscribed;
    private bool __observableParameter_VdsIdMatrix_VgsSubscribed;
    private bool __observableParameter_VdsInitSubscribed;
    private bool __observableParameter_VgsIdMatrixSubscribed;
    private bool __observableParameter_VgsIdMatrix_VdsSubscribed;
    private bool __observableParameter_VgsInitSubscribed;
    private bool __observableParameter_Vsd_Is_BodyDiodeMatrixSubscribed;

    /// <summary>
    /// Always returns the same fixed text; the empty setter makes any assignment have no effect.
    /// </summary>
    public override string LibraryItemName { get => "Detailed MOSFET (Datasheet)"; set { } }

    /// <summary>
    /// Every instance reports the piecewise-linear MOSFET model type; nothing in this class changes
    /// it.
    /// </summary>
    public override ModelType ModelType => ModelType.PiecewiseLinearMosfetType;



    /// <summary>
    /// Returns the eleven parameters through their properties rather than the fields, so calling it
    /// also attaches any change handler not yet attached. The order here matches the third argument
    /// passed to set_display_attributes in the constructor, 0 for Rg through 10 for
    /// Vsd_Is_BodyDiodeMatrix.
    /// </summary>
    protected override List<ParameterBase> GetParameters()
    {
        return [
            Rg,
            VgsIdMatrix,
            VgsIdMatrix_Vds,
            VdsIdMatrix,
            VdsIdMatrix_Vgs,
            Ciss,
            Coss,
            Crss,
            VgsInit,
            VdsInit,
            Vsd_Is_BodyDiodeMatrix,
        ];
    }

    /// <summary>
    /// These accessors depend on the order in which the constructor fills Pins: index 0 is the
    /// north pin at top centre, 1 the south pin at bottom centre, 2 the west pin at mid-height.
    /// Reordering that list would change what each name returns.
    /// </summary>
    public DevicePin Drain => Pins[0];
    public DevicePin Source => Pins[1];
    public DevicePin Gate => Pins[2];

    public override string Prefix { get; set; } = "T";
    /// <summary>
    /// Both start empty and are replaced in the constructor by the drawn symbol and its three pins.
    /// </summary>
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    public override List<Scope> Scopes { get; set; } = [];

    /// <summary>
    /// Defaults are assigned from a number or from text, so DoubleParameter and
    /// DoubleMatrixParameter convert implicitly from those types; turning the text into values is
    /// left to those classes.
    /// </summary>
    [ObservableParameter]
    private DoubleParameter rg = 2.5;
    /// <summary>
    /// Default transfer table: twelve rows of two numbers, rows separated by semicolons. The first
    /// column rises from 0.00 to 7.92 and the second from 0 to 700.80. The rows at 0.00 and 2.00
    /// both hold 0, so the current stays at zero until the third row (3.08, 0.70).
    /// </summary>
    [ObservableParameter]
    private DoubleMatrixParameter vgsIdMatrix = "[0.00 0; 2.00 0; 3.08 0.70; 4.00 11.48; 4.68 31.69; 5.28 69.02; 5.63 100.28; 6.11 161.77; 6.61 252.46; 7.17 399.57; 7.63 569.83; 7.92 700.80]";
    /// <summary>
    /// Single value that accompanies the transfer table above, given as the text "20".
    /// </summary>
    [ObservableParameter]
    private DoubleParameter vgsIdMatrix_Vds = "20";
    /// <summary>
    /// Default output table: seven rows, the first column rising from 0.00 to 2.31 and the second
    /// from 0 to 900.00. It is paired with vdsIdMatrix_Vgs just below.
    /// </summary>
    [ObservableParameter]
    private DoubleMatrixParameter vdsIdMatrix = "[0.00 0; 0.26 112.04; 0.48 205.61; 0.78 326.27; 1.29 529.41; 1.88 751.03; 2.31 900.00]";
    [ObservableParameter]
    private DoubleParameter vdsIdMatrix_Vgs = "15";
    /// <summary>
    /// The three capacitance defaults are single values written with a letter suffix, not bracketed
    /// tables, although their type also accepts the bracketed form used above.
    /// </summary>
    [ObservableParameter]
    private DoubleMatrixParameter ciss = "38n";
    [ObservableParameter]
    private DoubleMatrixParameter coss = "1.5n";
    [ObservableParameter]
    private DoubleMatrixParameter crss = "90p";
    /// <summary>
    /// Both initial voltages default to zero.
    /// </summary>
    [ObservableParameter]
    private DoubleParameter vgsInit = "0";
    [ObservableParameter]
    private DoubleParameter vdsInit = "0";
    /// <summary>
    /// Default body diode table: nine rows, the first column from -1 to 1.77 and the second from
    /// -1E-5 to 20.03. The first row lies below the (0, 0) point, so the table also covers a small
    /// negative range.
    /// </summary>
    [ObservableParameter]
    private DoubleMatrixParameter vsd_Is_BodyDiodeMatrix = "[-1 -1E-5; 0 0; 0.10 0.03; 0.80 0.04; 0.89 0.18; 0.95 0.59; 1.04 2.19; 1.35 9.24; 1.77 20.03]";

    /// <summary>
    /// Lays out the fixed symbol on a grid 4 wide and 6 high. Shape points are stored as fractions
    /// of that grid, but pins use grid units. So the drain pin at (2, 0) lines up with the shape
    /// point drain at (2/4, 0/6) = (0.5, 0).
    /// </summary>
    public DetailedMOSFETDatasheet()
    {
        SubcircuitInSolver = true;
        // Every point in the first group divides by these two values, so they must be set before
        // the points are built; for example nord_source becomes (0.75f / 4, 1.5f / 6) = (0.1875,
        // 0.25).
        UnrotatedHeight = 6;
        UnrotatedWidth = 4;

        // With sud_source this gives a vertical line at x 0.1875 from y 0.25 to 0.75.
        PointF nord_source = new()
        {
            X = 0.75f / UnrotatedWidth,
            Y = 1.5f / UnrotatedHeight
        };
        PointF sud_source = new()
        {
            X = 0.75f / UnrotatedWidth,
            Y = 4.5f / UnrotatedHeight
        };
        // The next six points all lie on x 0.25 and pair up into three separate vertical pieces
        // with gaps between them: y 0.25 to 0.375, 0.4375 to 0.5625 and 0.625 to 0.75.
        PointF nord_body = new()
        {
            X = 1f / UnrotatedWidth,
            Y = 1.5f / UnrotatedHeight
        };
        PointF bodysource = new()
        {
            X = 1f / UnrotatedWidth,
            Y = 2.25f / UnrotatedHeight
        };
        PointF sourcebulk = new()
        {
            X = 1f / UnrotatedWidth,
            Y = 2.625f / UnrotatedHeight
        };
        PointF bulkdrain = new()
        {
            X = 1f / UnrotatedWidth,
            Y = 3.375f / UnrotatedHeight
        };
        PointF draindrain = new()
        {
            X = 1f / UnrotatedWidth,
            Y = 3.75f / UnrotatedHeight
        };
        PointF sud_body = new()
        {
            X = 1f / UnrotatedWidth,
            Y = 4.5f / UnrotatedHeight
        };
        // Where the horizontal lead from end_source meets the x 0.1875 line, at (0.1875, 0.5).
        PointF body_gate = new()
        {
            X = 0.75f / UnrotatedWidth,
            Y = 3f / UnrotatedHeight
        };

        // Upper connection: from the top piece at y 0.3125 across to x 0.5, then up to drain at
        // (0.5, 0).
        PointF nord_gate1 = new()
        {
            X = 1f / UnrotatedWidth,
            Y = 1.875f / UnrotatedHeight
        };
        PointF nord_gate2 = new()
        {
            X = 2f / UnrotatedWidth,
            Y = 1.875f / UnrotatedHeight
        };
        // Middle connection at y 0.5 from the centre piece across to x 0.5, then down to sud_gate2
        // at (0.5, 0.6875).
        PointF gate_gate1 = new()
        {
            X = 1f / UnrotatedWidth,
            Y = 3f / UnrotatedHeight
        };

        PointF gate_gate2 = new()
        {
            X = 2f / UnrotatedWidth,
            Y = 3f / UnrotatedHeight
        };

        PointF sud_gate2 = new()
        {
            X = 2f / UnrotatedWidth,
            Y = 4.125f / UnrotatedHeight
        };


        // sud_gate2 is the shared corner where the lower piece's horizontal lead, the middle
        // connection and the line down to source all meet.
        PointF sud_source2 = new()
        {
            X = 1f / UnrotatedWidth,
            Y = 4.125f / UnrotatedHeight
        };


        // Sits at (0, 0.5), the same spot as the gate pin at grid position (0, 3).
        PointF end_source = new()
        {
            X = 0f / UnrotatedWidth,
            Y = 3f / UnrotatedHeight
        };

        PointF drain = new()
        {
            X = 2f / UnrotatedWidth,
            Y = 0f / UnrotatedHeight
        };

        PointF source = new()
        {
            X = 2f / UnrotatedWidth,
            Y = 6f / UnrotatedHeight
        };

        // Triangle with its tip at x 0.275, pointing left toward the centre piece at x 0.25. Its
        // base at x 0.35 spans y 0.4667 to 0.5333 on the middle connection.
        PointF arrowTip = new()
        {
            X = 1.1f / UnrotatedWidth,
            Y = 3f / UnrotatedHeight
        };

        PointF arrowTop = new()
        {
            X = 1.4f / UnrotatedWidth,
            Y = 2.8f / UnrotatedHeight
        };

        PointF arrowBottom = new()
        {
            X = 1.4f / UnrotatedWidth,
            Y = 3.2f / UnrotatedHeight
        };




        // The points from here on are written directly as fractions and are not divided by the
        // grid size. With these values green2 and green3 sit at x 0.75 ± 0.15, that is 0.9 and
        // 0.6, forming a base at y 0.6. blue is the apex at (0.75, 0.4), and blue2 and blue3 draw
        // a bar of the same width through it.
        float PositionOnVerticalGate1 = 0.4f;
        float PositionOnVerticalGate2 = 0.3f;
        float PositionHorizontalGate = 0.6f;
        float PositionVerticalLength = 0.75f;
        // pro sets where the side leads attach: y 0.22 and 1 - 0.22 = 0.78, both running to x 0.5.
        // Those lie on the drain line (y 0 to 0.3125) and the source line (y 0.6875 to 1).
        float pro = 0.22f;
        PointF lowerDiodeLeadStart = new()
        {
            Y = 1f - pro,
            X = PositionVerticalLength,
        };
        PointF lowerDiodeLeadEnd = new()
        {
            Y = 1f - pro,
            X = 0.5f,
        };

        PointF green = new()
        {
            Y = PositionHorizontalGate,
            X = PositionVerticalLength,
        };

        PointF green2 = new()
        {
            Y = PositionHorizontalGate,
            X = PositionVerticalLength + PositionOnVerticalGate2 / 2,
        };
        PointF green3 = new()
        {
            Y = PositionHorizontalGate,
            X = PositionVerticalLength - PositionOnVerticalGate2 / 2,
        };

        PointF blue = new()
        {
            Y = PositionOnVerticalGate1,
            X = PositionVerticalLength,
        };

        PointF blue2 = new()
        {
            Y = PositionOnVerticalGate1,
            X = PositionVerticalLength + PositionOnVerticalGate2 / 2,
        };

        PointF blue3 = new()
        {
            Y = PositionOnVerticalGate1,
            X = PositionVerticalLength - PositionOnVerticalGate2 / 2,
        };

        PointF orange = new()
        {
            Y = pro,
            X = PositionVerticalLength,
        };

        PointF orange2 = new()
        {
            Y = pro,
            X = 0.5f,
        };


        // Replaces Shapes wholesale. The list holds the gate lead, the gate line, the three
        // vertical pieces, the upper, middle and lower connections, then the triangle-and-bar
        // figure with its two leads. The arrow is appended after this list.
        Shapes = new List<IDeviceShape>() {
            new DeviceSegmentShape(
                end_source,
                body_gate,
                this),
            new DeviceSegmentShape(
                nord_source,
                sud_source,
                this),
            new DeviceSegmentShape(
                nord_body,
                bodysource,
                this),
            new DeviceSegmentShape(
                sourcebulk,
                bulkdrain,
                this),
            new DeviceSegmentShape(
                draindrain,
                sud_body,
                this),

            new DeviceSegmentShape(
                nord_gate1,
                nord_gate2,
                this),
            new DeviceSegmentShape(
                nord_gate2,
                drain,
                this),
            new DeviceSegmentShape(
                gate_gate1,
                gate_gate2,
                this),
            new DeviceSegmentShape(
                gate_gate2,
                sud_gate2,
                this),
            new DeviceSegmentShape(
                sud_source2,
                sud_gate2,
                this),
            new DeviceSegmentShape(
                source,
                sud_gate2,
                this),

                new DeviceSegmentShape(
                lowerDiodeLeadStart,
                green,
                this),
                new DeviceSegmentShape(
                green2,
                green3,
                this),
            new DeviceSegmentShape(
                green3,
                blue,
                this),
            new DeviceSegmentShape(
                green2,
                blue,
                this),
                new DeviceSegmentShape(
                blue3,
                blue2,
                this),
            new DeviceSegmentShape(
                blue,
                orange,
                this),
                new DeviceSegmentShape(
                lowerDiodeLeadStart,
                lowerDiodeLeadEnd,
                this),
             new DeviceSegmentShape(
                orange,
                orange2,
                this),

        };

        // Pins are created at grid positions in the order drain, source, gate, which the Drain,
        // Source and Gate accessors index by position; each names the side of the symbol it leaves
        // from.
        Pins = new List<DevicePin> {
                new DevicePin(
                    UnrotatedWidth / 2,
                    0,
                    SignalType.Electrical,
                    "Drain",
                    Direction.North,
                    this), // Drain
                 new DevicePin(
                    UnrotatedWidth /2,
                    UnrotatedHeight,
                    SignalType.Electrical,
                    "Source",
                    Direction.South,
                    this), // Source,
                 new DevicePin(
                    0,
                    UnrotatedHeight / 2,
                    SignalType.Electrical,
                    "Gate",
                    Direction.West,
                    this), // Gate
            };


        // Kept in its own variable so its fill can be set after colouring.
        DeviceTriangleShape arrow = new DeviceTriangleShape(
            arrowTip,
            arrowTop,
            arrowBottom,
            this);

        Shapes.Add(arrow);

        // The next line copies the arrow's stroke colour, as it stands after SetColors, into its
        // fill so the arrow is drawn solid; swapping the two lines would copy the colour from
        // before SetColors ran.
        SetColors(Renbevia.Data.SignalType.Electrical);
        arrow.FillColor = arrow.StrokeColor;
        Scopes = new List<Scope>();

        // Name is the only one passed true as first argument. Because each parameter call goes
        // through its property getter, all eleven change handlers are attached by the end of
        // construction.
        Name.set_display_attributes(true, 3, 2, 3, 2, "");
        Rg.set_display_attributes(false, 1, 0, 2, 1, "");
        VgsIdMatrix.set_display_attributes(false, 1, 1, 2, 1, "");
        VgsIdMatrix_Vds.set_display_attributes(false, 1, 2, 2, 1, "");
        VdsIdMatrix.set_display_attributes(false, 1, 3, 2, 1, "");
        VdsIdMatrix_Vgs.set_display_attributes(false, 1, 4, 2, 1, "");
        Ciss.set_display_attributes(false, 1, 5, 2, 1, "");
        Coss.set_display_attributes(false, 1, 6, 2, 1, "");
        Crss.set_display_attributes(false, 1, 7, 2, 1, "");
        VgsInit.set_display_attributes(false, 1, 8, 2, 1, "");
        VdsInit.set_display_attributes(false, 1, 9, 2, 1, "");
        Vsd_Is_BodyDiodeMatrix.set_display_attributes(false, 1, 10, 2, 1, "");

    }



    #region Capacitance
    /// <summary>
    /// Every parameter property below follows this pattern. The getter attaches the handler the
    /// first time it finds a non-null field while unattached, so the field initializer's value is
    /// observed only once something reads the property. A null field is returned without attaching.
    /// </summary>
    [Category("Capacitance")]
    [DisplayName("Input Capacitance Ciss[F] vs Vds[V]")]
    [Description("Input Capacitance Ciss[F] vs Vds[V]F")]
    public DoubleMatrixParameter Ciss
    {
        get
        {
            if (!__observableParameter_CissSubscribed && ciss is not null)
            {
                ciss.PropertyChanged += OnCissParameterChanged;
                __observableParameter_CissSubscribed = true;
            }

            return ciss;
        }
        set
        {
            // EqualityComparer.Default uses the type's Equals, so assigning the same instance, or
            // one that compares equal, changes nothing and raises no notification.
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(ciss, value))
            {
                // Detach from the outgoing instance first so later edits to it no longer raise
                // Ciss on this device.
                var existing = ciss;
                if (existing is not null)
                {
                    existing.PropertyChanged -= OnCissParameterChanged;
                    __observableParameter_CissSubscribed = false;
                }

                ciss = value;

                // Assigning null leaves the flag false; a later non-null assignment, or a read
                // after one, attaches again.
                if (value is not null)
                {
                    value.PropertyChanged += OnCissParameterChanged;
                    __observableParameter_CissSubscribed = true;
                }

                // Raised only after the field and subscription are updated, so listeners reading
                // Ciss see the new instance.
                OnPropertyChanged(nameof(Ciss));
            }
        }
    }

    /// <summary>
    /// Called for any property change on the held Ciss instance; only a UserValue change is
    /// forwarded as a change of Ciss, and every other property name returns early.
    /// </summary>
    private void OnCissParameterChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(ParameterBase.UserValue))
            return;

        _ = ciss;

        OnPropertyChanged(nameof(Ciss));
    }

    /// <summary>
    /// Same attach-on-read and swap-on-write pattern as Ciss, with its own flag and handler so each
    /// parameter is tracked independently.
    /// </summary>
    [Category("Capacitance")]
    [DisplayName("Output Capacitance Coss[F] vs Vds[V]")]
    [Description("Output Capacitance Coss[F] vs Vds[V]")]
    public DoubleMatrixParameter Coss
    {
        get
        {
            if (!__observableParameter_CossSubscribed && coss is not null)
            {
                coss.PropertyChanged += OnCossParameterChanged;
                __observableParameter_CossSubscribed = true;
            }

            return coss;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(coss, value))
            {
                // If the field was never read, its handler was never attached; removing an absent
                // handler from an event does nothing, so this step is harmless in that case.
                var existing = coss;
                if (existing is not null)
                {
                    existing.PropertyChanged -= OnCossParameterChanged;
                    __observableParameter_CossSubscribed = false;
                }

                coss = value;

                if (value is not null)
                {
                    value.PropertyChanged += OnCossParameterChanged;
                    __observableParameter_CossSubscribed = true;
                }

                OnPropertyChanged(nameof(Coss));
            }
        }
    }

    /// <summary>
    /// Forwards only UserValue edits of the held Coss instance as a Coss change.
    /// </summary>
    private void OnCossParameterChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(ParameterBase.UserValue))
            return;

        _ = coss;

        OnPropertyChanged(nameof(Coss));
    }

    /// <summary>
    /// Same pattern. The flag and handler for Crss must stay paired, because the flag alone decides
    /// whether the getter attaches again.
    /// </summary>
    [Category("Capacitance")]
    [DisplayName("Reverse Transfer Capacitance Crss[F] vs Vds[V]")]
    [Description("Reverse Transfer Capacitance Crss[F] vs Vds[V]")]
    public DoubleMatrixParameter Crss
    {
        get
        {
            if (!__observableParameter_CrssSubscribed && crss is not null)
            {
                crss.PropertyChanged += OnCrssParameterChanged;
                __observableParameter_CrssSubscribed = true;
            }

            return crss;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(crss, value))
            {
                var existing = crss;
                if (existing is not null)
                {
                    existing.PropertyChanged -= OnCrssParameterChanged;
                    __observableParameter_CrssSubscribed = false;
                }

                crss = value;

                if (value is not null)
                {
                    value.PropertyChanged += OnCrssParameterChanged;
                    __observableParameter_CrssSubscribed = true;
                }

                OnPropertyChanged(nameof(Crss));
            }
        }
    }

    /// <summary>
    /// Forwards only UserValue edits of the held Crss instance as a Crss change.
    /// </summary>
    private void OnCrssParameterChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(ParameterBase.UserValue))
            return;

        _ = crss;

        OnPropertyChanged(nameof(Crss));
    }
    #endregion

    #region Gate Internal Resistance
    /// <summary>
    /// Defaults to 2.5 from the field initializer. Assigning a new DoubleParameter moves the
    /// handler to that instance.
    /// </summary>
    [Category("Gate Internal Resistance")]
    [DisplayName("Rg [Ohm]")]
    [Description("Gate Internal Resistance value, in Ohm")]
    public DoubleParameter Rg
    {
        get
        {
            if (!__observableParameter_RgSubscribed && rg is not null)
            {
                rg.PropertyChanged += OnRgParameterChanged;
                __observableParameter_RgSubscribed = true;
            }

            return rg;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(rg, value))
            {
                var existing = rg;
                if (existing is not null)
                {
                    existing.PropertyChanged -= OnRgParameterChanged;
                    __observableParameter_RgSubscribed = false;
                }

                rg = value;

                if (value is not null)
                {
                    value.PropertyChanged += OnRgParameterChanged;
                    __observableParameter_RgSubscribed = true;
                }

                OnPropertyChanged(nameof(Rg));
            }
        }
    }

    /// <summary>
    /// Forwards only UserValue edits of the held Rg instance as an Rg change.
    /// </summary>
    private void OnRgParameterChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(ParameterBase.UserValue))
            return;

        _ = rg;

        OnPropertyChanged(nameof(Rg));
    }
    #endregion

    #region Output Characteristics
    /// <summary>
    /// Holds the output table. Its companion VdsIdMatrix_Vgs is a separate property with its own
    /// handler, so editing only one raises only that property's name.
    /// </summary>
    [Category("Output Characteristics")]
    [DisplayName("Output Characteristics Id[A] vs Vds[V]")]
    [Description("Drain-Source Current [A] vs Drain-Source Voltage [V]")]
    public DoubleMatrixParameter VdsIdMatrix
    {
        get
        {
            if (!__observableParameter_VdsIdMatrixSubscribed && vdsIdMatrix is not null)
            {
                vdsIdMatrix.PropertyChanged += OnVdsIdMatrixParameterChanged;
                __observableParameter_VdsIdMatrixSubscribed = true;
            }

            return vdsIdMatrix;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(vdsIdMatrix, value))
            {
                var existing = vdsIdMatrix;
                if (existing is not null)
                {
                    existing.PropertyChanged -= OnVdsIdMatrixParameterChanged;
                    __observableParameter_VdsIdMatrixSubscribed = false;
                }

                vdsIdMatrix = value;

                if (value is not null)
                {
                    value.PropertyChanged += OnVdsIdMatrixParameterChanged;
                    __observableParameter_VdsIdMatrixSubscribed = true;
                }

                OnPropertyChanged(nameof(VdsIdMatrix));
            }
        }
    }

    /// <summary>
    /// Forwards only UserValue edits of the output table as a VdsIdMatrix change.
    /// </summary>
    private void OnVdsIdMatrixParameterChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(ParameterBase.UserValue))
            return;

        _ = vdsIdMatrix;

        OnPropertyChanged(nameof(VdsIdMatrix));
    }

    /// <summary>
    /// Single gate voltage paired with VdsIdMatrix, default "15"; follows the same subscription
    /// pattern.
    /// </summary>
    [Category("Output Characteristics")]
    [DisplayName("Output Characteristics Vgs [V]")]
    [Description("Vgs value corresponding to the Id vs Vds data")]
    public DoubleParameter VdsIdMatrix_Vgs
    {
        get
        {
            if (!__observableParameter_VdsIdMatrix_VgsSubscribed && vdsIdMatrix_Vgs is not null)
            {
                vdsIdMatrix_Vgs.PropertyChanged += OnVdsIdMatrix_VgsParameterChanged;
                __observableParameter_VdsIdMatrix_VgsSubscribed = true;
            }

            return vdsIdMatrix_Vgs;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(vdsIdMatrix_Vgs, value))
            {
                var existing = vdsIdMatrix_Vgs;
                if (existing is not null)
                {
                    existing.PropertyChanged -= OnVdsIdMatrix_VgsParameterChanged;
                    __observableParameter_VdsIdMatrix_VgsSubscribed = false;
                }

                vdsIdMatrix_Vgs = value;

                if (value is not null)
                {
                    value.PropertyChanged += OnVdsIdMatrix_VgsParameterChanged;
                    __observableParameter_VdsIdMatrix_VgsSubscribed = true;
                }

                OnPropertyChanged(nameof(VdsIdMatrix_Vgs));
            }
        }
    }

    /// <summary>
    /// Forwards only UserValue edits as a VdsIdMatrix_Vgs change.
    /// </summary>
    private void OnVdsIdMatrix_VgsParameterChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(ParameterBase.UserValue))
            return;

        _ = vdsIdMatrix_Vgs;

        OnPropertyChanged(nameof(VdsIdMatrix_Vgs));
    }
    #endregion

    #region Initial Conditions
    /// <summary>
    /// Initial drain-source value, default "0", exposed under the Initial Conditions category with
    /// the same subscription pattern.
    /// </summary>
    [Category("Initial Conditions")]
    [DisplayName("Initial Vds Voltage [V]")]
    [Description("Initial Vds Capacitor Voltage, in V")]
    public DoubleParameter VdsInit
    {
        get
        {
            if (!__observableParameter_VdsInitSubscribed && vdsInit is not null)
            {
                vdsInit.PropertyChanged += OnVdsInitParameterChanged;
                __observableParameter_VdsInitSubscribed = true;
            }

            return vdsInit;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(vdsInit, value))
            {
                var existing = vdsInit;
                if (existing is not null)
                {
                    existing.PropertyChanged -= OnVdsInitParameterChanged;
                    __observableParameter_VdsInitSubscribed = false;
                }

                vdsInit = value;

                if (value is not null)
                {
                    value.PropertyChanged += OnVdsInitParameterChanged;
                    __observableParameter_VdsInitSubscribed = true;
                }

                OnPropertyChanged(nameof(VdsInit));
            }
        }
    }

    /// <summary>
    /// Forwards only UserValue edits as a VdsInit change.
    /// </summary>
    private void OnVdsInitParameterChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(ParameterBase.UserValue))
            return;

        _ = vdsInit;

        OnPropertyChanged(nameof(VdsInit));
    }
    #endregion

    #region Transfer Characteristic
    /// <summary>
    /// Holds the twelve-row transfer table; it is paired with VgsIdMatrix_Vds, which is tracked
    /// separately.
    /// </summary>
    [Category("Transfer Characteristic")]
    [DisplayName("Transfer Characteristic Id[A] vs Vgs[V]")]
    [Description("Drain-Source Current [A] vs Gate-Source Voltage [V]")]
    public DoubleMatrixParameter VgsIdMatrix
    {
        get
        {
            if (!__observableParameter_VgsIdMatrixSubscribed && vgsIdMatrix is not null)
            {
                vgsIdMatrix.PropertyChanged += OnVgsIdMatrixParameterChanged;
                __observableParameter_VgsIdMatrixSubscribed = true;
            }

            return vgsIdMatrix;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(vgsIdMatrix, value))
            {
                var existing = vgsIdMatrix;
                if (existing is not null)
                {
                    existing.PropertyChanged -= OnVgsIdMatrixParameterChanged;
                    __observableParameter_VgsIdMatrixSubscribed = false;
                }

                vgsIdMatrix = value;

                if (value is not null)
                {
                    value.PropertyChanged += OnVgsIdMatrixParameterChanged;
                    __observableParameter_VgsIdMatrixSubscribed = true;
                }

                OnPropertyChanged(nameof(VgsIdMatrix));
            }
        }
    }

    /// <summary>
    /// Forwards only UserValue edits of the transfer table as a VgsIdMatrix change.
    /// </summary>
    private void OnVgsIdMatrixParameterChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(ParameterBase.UserValue))
            return;

        _ = vgsIdMatrix;

        OnPropertyChanged(nameof(VgsIdMatrix));
    }
    /// <summary>
    /// Single drain voltage paired with VgsIdMatrix, default "20"; same subscription pattern.
    /// </summary>
    [Category("Transfer Characteristics")]
    [DisplayName("Transfer Characteristics Vds [V]")]
    [Description("Vds value corresponding to the Id vs Vds data")]
    public DoubleParameter VgsIdMatrix_Vds
    {
        get
        {
            if (!__observableParameter_VgsIdMatrix_VdsSubscribed && vgsIdMatrix_Vds is not null)
            {
                vgsIdMatrix_Vds.PropertyChanged += OnVgsIdMatrix_VdsParameterChanged;
                __observableParameter_VgsIdMatrix_VdsSubscribed = true;
            }

            return vgsIdMatrix_Vds;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(vgsIdMatrix_Vds, value))
            {
                var existing = vgsIdMatrix_Vds;
                if (existing is not null)
                {
                    existing.PropertyChanged -= OnVgsIdMatrix_VdsParameterChanged;
                    __observableParameter_VgsIdMatrix_VdsSubscribed = false;
                }

                vgsIdMatrix_Vds = value;

                if (value is not null)
                {
                    value.PropertyChanged += OnVgsIdMatrix_VdsParameterChanged;
                    __observableParameter_VgsIdMatrix_VdsSubscribed = true;
                }

                OnPropertyChanged(nameof(VgsIdMatrix_Vds));
            }
        }
    }

    /// <summary>
    /// Forwards only UserValue edits as a VgsIdMatrix_Vds change.
    /// </summary>
    private void OnVgsIdMatrix_VdsParameterChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(ParameterBase.UserValue))
            return;

        _ = vgsIdMatrix_Vds;

        OnPropertyChanged(nameof(VgsIdMatrix_Vds));
    }

    /// <summary>
    /// Initial gate-source value, default "0"; its Category places it with VdsInit under Initial
    /// Conditions.
    /// </summary>
    [Category("Initial Conditions")]
    [DisplayName("Initial Vgs Capacitor Voltage, in V")]
    [Description("Initial Vgs Capacitor Voltage, in V")]
    public DoubleParameter VgsInit
    {
        get
        {
            if (!__observableParameter_VgsInitSubscribed && vgsInit is not null)
            {
                vgsInit.PropertyChanged += OnVgsInitParameterChanged;
                __observableParameter_VgsInitSubscribed = true;
            }

            return vgsInit;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(vgsInit, value))
            {
                var existing = vgsInit;
                if (existing is not null)
                {
                    existing.PropertyChanged -= OnVgsInitParameterChanged;
                    __observableParameter_VgsInitSubscribed = false;
                }

                vgsInit = value;

                if (value is not null)
                {
                    value.PropertyChanged += OnVgsInitParameterChanged;
                    __observableParameter_VgsInitSubscribed = true;
                }

                OnPropertyChanged(nameof(VgsInit));
            }
        }
    }

    /// <summary>
    /// Forwards only UserValue edits as a VgsInit change.
    /// </summary>
    private void OnVgsInitParameterChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(ParameterBase.UserValue))
            return;

        _ = vgsInit;

        OnPropertyChanged(nameof(VgsInit));
    }
    #endregion
    #region Body Diode
    /// <summary>
    /// Holds the nine-row body diode table that starts at (-1, -1E-5); same attach-on-read and
    /// swap-on-write pattern.
    /// </summary>
    [Category("Body Diode")]
    [DisplayName("Body Diode Characteristics Isd[A] vs Vsd[V]")]
    [Description("Source Drain current vs Source-Drain Voltage (Body Diode)")]
    public DoubleMatrixParameter Vsd_Is_BodyDiodeMatrix
    {
        get
        {
            if (!__observableParameter_Vsd_Is_BodyDiodeMatrixSubscribed && vsd_Is_BodyDiodeMatrix is not null)
            {
                vsd_Is_BodyDiodeMatrix.PropertyChanged += OnVsd_Is_BodyDiodeMatrixParameterChanged;
                __observableParameter_Vsd_Is_BodyDiodeMatrixSubscribed = true;
            }

            return vsd_Is_BodyDiodeMatrix;
        }
        set
        {
            if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(vsd_Is_BodyDiodeMatrix, value))
            {
                var existing = vsd_Is_BodyDiodeMatrix;
                if (existing is not null)
                {
                    existing.PropertyChanged -= OnVsd_Is_BodyDiodeMatrixParameterChanged;
                    __observableParameter_Vsd_Is_BodyDiodeMatrixSubscribed = false;
                }

                vsd_Is_BodyDiodeMatrix = value;

                if (value is not null)
                {
                    value.PropertyChanged += OnVsd_Is_BodyDiodeMatrixParameterChanged;
                    __observableParameter_Vsd_Is_BodyDiodeMatrixSubscribed = true;
                }

                OnPropertyChanged(nameof(Vsd_Is_BodyDiodeMatrix));
            }
        }
    }

    /// <summary>
    /// Forwards only UserValue edits of the body diode table as a Vsd_Is_BodyDiodeMatrix change.
    /// </summary>
    private void OnVsd_Is_BodyDiodeMatrixParameterChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(ParameterBase.UserValue))
            return;

        _ = vsd_Is_BodyDiodeMatrix;

        OnPropertyChanged(nameof(Vsd_Is_BodyDiodeMatrix));
    }
    #endregion
}
