/*
 * A deprecated ideal diode with an on-resistance Rd and a forward voltage Vf, built on
 * ThermalDevice. Besides the two electrical pins, it places a junction-temperature location and a
 * losses location on the top edge. The constructor marks the device deprecated, uses a 6-by-2
 * grid, and draws the same bar-and-triangle symbol from fractional points before adding the anode
 * and cathode pins. Anode and Cathode read Pins by index, so the pin list order is part of their
 * contract.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using Renbevia.Drawing;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Data.Thermal;

namespace Renbevia.Data.Model.Electrical.Semiconductors;

public class IdealDiode_Deprecated : ThermalDevice
{
    /// <summary>
    /// The label is fixed and the setter does nothing, so assignments from outside have no effect.
    /// </summary>
    public override string LibraryItemName
    {
        get => "Diode";
        set { }
    }

    #region Properties

    public override string Prefix { get; set; } = "D";
    public override ModelType ModelType => ModelType.IdealDiodeType;
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    public override List<Scope> Scopes { get; set; }

    /// <summary>
    /// On-Resistance value, in Ohm
    /// </summary>
    [Category("Resistance")]
    [DisplayName("Rd [Ohm]")]
    [Description("Diode Resistance value, in Ohm")]
    [PropertyOrder(0)]
    [NotMapped]
    public DoubleParameter Rd { get; set; } = 0.0;

    /// <summary>
    /// Forward voltage, in V
    /// </summary>
    [Category("Voltage")]
    [DisplayName("Forward Voltage [V]")]
    [Description("Diode Forward Voltage, in V")]
    [PropertyOrder(1)]
    [NotMapped]
    public DoubleParameter Vf { get; set; } = 0.0;

    /// <summary>
    /// These are grid coordinates on the 6-by-2 body. (4, 0) and (5, 0) lie on the top edge, just
    /// right of the second bar at x 3.9 (0.65 × 6), and both face north, away from the symbol.
    /// </summary>
    protected override PointI JunctionTemperaturePinLocation => (4, 0);
    protected override Direction JunctionTemperaturePinDirection => Direction.North;
    protected override PointI LossesPinLocation => (5, 0);
    protected override Direction LossesPinDirection => Direction.North;

    /// <summary>
    /// Index 0 is the west pin at (0, 1) and index 1 is the east pin at (6, 1), matching the order
    /// of the list built in the constructor.
    /// </summary>
    public DevicePin Anode => Pins[0];
    public DevicePin Cathode => Pins[1];

    #endregion

    #region Constructors

    public IdealDiode_Deprecated()
    {
        Deprecated = true;
        UnrotatedHeight = 2;
        UnrotatedWidth = 6;
        var elbowRatio = 0.35f;
        var arrowRatio = 0.8f;
        var arrowLineRatio = 0.65f;

        // Coordinates are fractions of the device box. The bars are at x 0.35 and 0.65 and span y
        // 0.1 to 0.9, because arrowRatio / 2 is 0.4 on each side of the 0.5 centre line.
        var diodeCenter = new PointF() { X = 0f, Y = 0.5f };
        var diodeCenter1 = new PointF() { X = elbowRatio, Y = 0.5f };
        var diodeTop1 = new PointF() { X = elbowRatio, Y = 0.5f + arrowRatio / 2 };
        var diodeBottom1 = new PointF() { X = elbowRatio, Y = 0.5f - arrowRatio / 2 };
        var diodeCorner = new PointF() { X = arrowLineRatio, Y = 0.5f };
        var diodeBottom2 = new PointF() { X = arrowLineRatio, Y = 0.5f + arrowRatio / 2 };
        var diodeTop2 = new PointF() { X = arrowLineRatio, Y = 0.5f - arrowRatio / 2 };
        var diodeLine = new PointF() { X = 1f, Y = 0.5f };


        // Six segments draw the lead, the first bar, the two converging lines that meet at the
        // corner, the second bar and the outgoing lead. The text shape pulls Name through a lambda
        // each time it is used.
        Shapes = new List<IDeviceShape>
        {
            new DeviceSegmentShape(diodeCenter, diodeCenter1, this),
            new DeviceSegmentShape(diodeTop1, diodeBottom1, this),
            new DeviceSegmentShape(diodeBottom1, diodeCorner, this),
            new DeviceSegmentShape(diodeTop1, diodeCorner, this),
            new DeviceSegmentShape(diodeTop2, diodeBottom2, this),
            new DeviceSegmentShape(diodeCorner, diodeLine, this),
            new DeviceTextShape(new PointF() { X = 0.5f, Y = 1.2f }, 3, () => Name, this, arrowLineRatio)
        };
        // UnrotatedHeight / 2 is 1, so both pins sit on the lead row. The anode at x 0 and the
        // cathode at x 6 meet the lead ends.
        Pins = new List<DevicePin>
        {
            new DevicePin(0, UnrotatedHeight / 2, SignalType.Electrical, "Anode", Direction.West, this),
            new DevicePin(UnrotatedWidth, UnrotatedHeight / 2, SignalType.Electrical, "Cathode", Direction.East, this)
        };

        SetColors(SignalType.Electrical);
        Scopes = Scope.BranchDeviceScopes();
    }
    #endregion
}
