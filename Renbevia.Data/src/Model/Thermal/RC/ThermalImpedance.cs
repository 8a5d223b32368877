/*
 * Defines a two-pin thermal device whose parameters are an initial temperature and a two-column
 * R/C table. The constructor draws the symbol in fractions of an 8 by 4 box, places P on the left
 * edge and N on the right edge, sets up how the matrix editor shows the table, and adds one
 * temperature scope. GetParameters returns the generated InitialTemperature and Impedance
 * properties, in that order, to the base Device.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Thermal.RC;

public partial class ThermalImpedance : Device
{
    /// <summary>
    /// ObservableParameter generates the InitialTemperature property from this field, and the
    /// default of 25 converts implicitly into a DoubleParameter.
    /// </summary>
    [ObservableParameter]
    [Category("Thermal Impedance")]
    [property: DisplayName("Init temp [°]")]
    [Description("Initial temperature applied to the first capacitor of the Cauer network.")]
    [PropertyOrder(1)]
    private DoubleParameter initialTemperature = 25;

    /// <summary>
    /// The default string holds one row: an R of 0.1 K/W and a C of 0.05 J/K.
    /// </summary>
    [ObservableParameter]
    [Category("Thermal Impedance")]
    [property: DisplayName("Impedance [R C]")]
    [Description("Thermal impedance table with two columns: R [K/W] and C [J/K].")]
    [PropertyOrder(2)]
    private DoubleMatrixParameter impedance = "[0.1 0.05]";

    public override string LibraryItemName
    {
        get => "Thermal Impedance";
        // Assignments are ignored, so the library name always stays the fixed text above.
        set { }
    }

    public override ModelType ModelType => ModelType.ThermalImpedanceType;
    public override List<Scope> Scopes { get; set; }

    protected override List<ParameterBase> GetParameters()
    {
        return
        [
            InitialTemperature,
            Impedance
        ];
    }

    /// <summary>
    /// P and N index into Pins, so they work only after the constructor fills that list, where P is
    /// the first entry and N the second.
    /// </summary>
    public DevicePin P => Pins[0];
    public DevicePin N => Pins[1];

    public override string Prefix { get; set; } = "Zth";

    public override IList<DevicePin> Pins { get; protected set; } = [];
    public override IList<IDeviceShape> Shapes { get; protected set; } = [];

    public ThermalImpedance()
    {
        // Shape coordinates are fractions of this 8 by 4 box: the lead segments run from x 0 to
        // 0.15 and from 0.85 to 1 at mid-height, meeting the rectangle body at its left and right
        // edges.
        UnrotatedHeight = 4;
        UnrotatedWidth = 8;
        Shapes =
        [
            // Chip body
            new DeviceRectangleShape(0.15, 0.08, 0.85, 0.92, this),
            new DeviceSegmentShape(0, 0.15, 0.5, 0.5, this),
            new DeviceSegmentShape(0.85, 1, 0.5, 0.5, this),

            // First row
            new DeviceRectangleShape(0.3, 0.3, 0.4, 0.4, this),
            new DeviceRectangleShape(0.6, 0.3, 0.7, 0.4, this),
            new DeviceSegmentShape(0.19, 0.26, 0.5, 0.5, this),
            new DeviceSegmentShape(0.19, 0.26, 0.55, 0.55, this),
            new DeviceSegmentShape(0.49, 0.56, 0.5, 0.5, this),
            new DeviceSegmentShape(0.49, 0.56, 0.55, 0.55, this),
            new DeviceSegmentShape(0.2, 0.3, 0.35, 0.35, this),
            new DeviceSegmentShape(0.225, 0.225, 0.35, 0.5, this),
            new DeviceSegmentShape(0.225, 0.225, 0.55, 0.65, this),
            new DeviceSegmentShape(0.4, 0.6, 0.35, 0.35, this),
            new DeviceSegmentShape(0.7, 0.8, 0.35, 0.35, this),
            new DeviceSegmentShape(0.525, 0.525, 0.35, 0.5, this),
            new DeviceSegmentShape(0.525, 0.525, 0.55, 0.65, this),

            // Second row
            new DeviceSegmentShape(0.2, 0.25, 0.65, 0.65, this),
            new DeviceSegmentShape(0.21, 0.24, 0.7, 0.7, this),
            new DeviceSegmentShape(0.5, 0.55, 0.65, 0.65, this),
            new DeviceSegmentShape(0.51, 0.54, 0.7, 0.7, this)
        ];
        // With UnrotatedHeight 4, both pins sit at y 2: P at x 0 facing west and N at x 8 facing
        // east, at the outer ends of the leads.
        Pins =
        [
            new(0, UnrotatedHeight / 2, SignalType.Thermal, "P", Direction.West, this),
            new(UnrotatedWidth, UnrotatedHeight / 2, SignalType.Thermal, "N", Direction.East, this)
        ];
        Name.set_display_attributes(true, UnrotatedWidth / 4, -1, 2, 1, "");
        InitialTemperature.set_display_attributes(false, UnrotatedWidth / 4, 3, 2, 1, "°");
        Impedance.set_display_attributes(false, UnrotatedWidth / 4, 4, 2, 1, "");
        // The two fixed columns match the two labels and the R-then-C order of the default value.
        Impedance.FixedColumnCount = 2;
        Impedance.ColumnLabels = ["R [K/W]", "C [J/K]"];
        Impedance.ShowChartInMatrixEditor = false;
        Impedance.AllowCurveCapture = false;
        Impedance.MatrixEditorMinWidth = 420;
        Impedance.MatrixEditorColumnWidth = 160;
        SetColors(SignalType.Thermal);
        AddPositivePinFlag(new PointF(0.05f, 0.25f), SignalType.Thermal);
        // Temperature is probed as a branch voltage across the device.
        Scopes =
        [
            new Scope("Temperature", ScopeType.BranchVoltage)
        ];
    }
}
