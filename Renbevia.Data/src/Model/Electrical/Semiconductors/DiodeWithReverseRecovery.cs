/*
 * Defines a two-pin diode device that holds seven reverse-recovery parameters, draws itself as a
 * right-pointing triangle with a bar, and exposes Anode and Cathode pins. The constructor builds
 * the shape and pin lists, then sets display attributes and colors. The Anode and Cathode
 * accessors depend on the pin order the constructor creates. GetParameters hands the seven
 * parameters back as one list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;
using System.Xml.Serialization;

namespace Renbevia.Data.Model.Electrical.Semiconductors;

public partial class DiodeWithReverseRecovery : Device
{
    #region ObservableParameters

    /// <summary>
    /// Each field tagged ObservableParameter is used through a property with the capitalized name,
    /// such as Ron, in the constructor and in GetParameters; PropertyOrder numbers them 1 through
    /// 7.
    /// </summary>
    [ObservableParameter]
    [property: DisplayName("Ron [Ohm]")]
    [property: Description("Diode Resistance value, in Ohm")]
    [property: PropertyOrder(1)]
    private DoubleParameter ron = 0.0;

    [ObservableParameter]
    [property: DisplayName("Forward Voltage [V]")]
    [property: Description("Diode Forward Voltage, in V")]
    [property: PropertyOrder(2)]
    private DoubleParameter vf = 0.0;

    [ObservableParameter]
    [property: DisplayName("Reverse Recovery Peak Current [A]")]
    [property: Description("Diode Reverse Recovery Peak Current, in A")]
    [property: PropertyOrder(3)]
    private DoubleParameter irrm = 5.9;

    /// <summary>
    /// This default and the next two are given as text with a suffix or exponent, while the other
    /// fields use numeric literals.
    /// </summary>
    [ObservableParameter]
    [property: DisplayName("Reverse Recovery Time [s]")]
    [property: Description("Diode Reverse Recovery Time, in s")]
    [property: PropertyOrder(4)]
    private DoubleParameter trr = "80u";

    [ObservableParameter]
    [property: DisplayName("Current slope at turn-off [A/s]")]
    [property: Description("Diode Current slope at turn-off, in A/s")]
    [property: PropertyOrder(5)]
    private DoubleParameter deltaIrOnDeltaT = "175e6";

    [ObservableParameter]
    [property: DisplayName("Reverse Recovery Inductance [H]")]
    [property: Description("Diode Reverse Recovery Inductance, in H, use 10pH by default")]
    [property: PropertyOrder(6)]
    private DoubleParameter lrr = "10p";

    [ObservableParameter]
    [property: DisplayName("Reverse Recovery Charge [C]")]
    [property: Description("Diode Reverse Recovery Charge, in C")]
    [property: PropertyOrder(7)]
    private DoubleParameter qrr = 0.0;

    #endregion

    public override ModelType ModelType => ModelType.DiodeWithReverseRecoveryType;

    public override string Prefix { get; set; } = "D";

    /// <summary>
    /// The setter is empty, so assigning a name has no effect and the getter keeps returning the
    /// fixed text.
    /// </summary>
    public override string LibraryItemName { get => "Diode with Reverse Recovery"; set { } }

    public DiodeWithReverseRecovery()
    {
        SubcircuitInSolver = true;
        UnrotatedHeight = 2;
        UnrotatedWidth = 6;
        const float arrowMargin = 0.35f;
        const float arrowHeight = 0.8f;
        const float arrowWidth = 0.65f;
        // Shape points are fractions of the device box, from 0 to 1 on both axes, so Y 0.5 is the
        // centre line where the pins sit. With arrowHeight 0.8 the triangle spans Y 0.1 to 0.9,
        // with its base at X 0.35 and its tip at X 0.65.
        PointF topStart = new() { X = 0f, Y = 0.5f };
        PointF topEnd = new() { X = arrowMargin, Y = 0.5f };
        PointF bottomTop = new() { X = arrowMargin, Y = 0.5f + arrowHeight / 2 };
        PointF bottomBottom = new() { X = arrowMargin, Y = 0.5f - arrowHeight / 2 };
        PointF mid = new() { X = arrowWidth, Y = 0.5f };
        PointF top = new() { X = arrowWidth, Y = 0.5f + arrowHeight / 2 };
        PointF bottom = new() { X = arrowWidth, Y = 0.5f - arrowHeight / 2 };
        PointF end = new() { X = 1f, Y = 0.5f };

        // The first segment is the anode lead, the next three form the triangle, then come the
        // vertical bar at the tip and the cathode lead out to X 1.
        Shapes = new List<IDeviceShape>
        {
            new DeviceSegmentShape(topStart, topEnd, this),
            new DeviceSegmentShape(bottomTop, bottomBottom, this),
            new DeviceSegmentShape(bottomBottom, mid, this),
            new DeviceSegmentShape(bottomTop, mid, this),
            new DeviceSegmentShape(bottom, top, this),
            new DeviceSegmentShape(mid, end, this),
        };
        // Pins use grid units, not fractions: UnrotatedHeight / 2 is 1, so the anode sits at (0,
        // 1) and the cathode at (6, 1), the two ends of the shape's centre line.
        Pins = new List<DevicePin>
        {
            new DevicePin(0, UnrotatedHeight / 2, SignalType.Electrical, "Anode", Direction.West, this),

            new DevicePin(UnrotatedWidth, UnrotatedHeight / 2, SignalType.Electrical, "Cathode", Direction.East, this)
        };

        // Only Name passes true as the first argument; the parameters pass false and count 2
        // through 8 in the third argument, following their PropertyOrder sequence.
        Name.set_display_attributes(true, 2, -1, 2, 1, "");
        Ron.set_display_attributes(false, 2, 2, 2, 1, "");
        Vf.set_display_attributes(false, 2, 3, 2, 1, "");
        Irrm.set_display_attributes(false, 2, 4, 2, 1, "");
        Trr.set_display_attributes(false, 2, 5, 2, 1, "");
        DeltaIrOnDeltaT.set_display_attributes(false, 2, 6, 2, 1, "");
        Lrr.set_display_attributes(false, 2, 7, 2, 1, "");
        Qrr.set_display_attributes(false, 2, 8, 2, 1, "");

        SetColors(SignalType.Electrical);

        Scopes = Scope.BranchDeviceScopes();
    }

    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

    public override List<Scope> Scopes { get; set; } = new();

    /// <summary>
    /// Builds a new list on every call, holding the seven parameters declared above.
    /// </summary>
    protected override List<ParameterBase> GetParameters()
    {
        return new List<ParameterBase>{
            Ron,
            Vf,
            Irrm,
            Trr,
            Qrr,
            DeltaIrOnDeltaT,
            Lrr,
        };
    }


    /// <summary>
    /// Both accessors index into Pins, so they rely on the constructor adding the anode first and
    /// the cathode second; a shorter replacement list would make these indexes fail.
    /// </summary>
    public DevicePin Anode => Pins[0];

    public DevicePin Cathode => Pins[1];


}
