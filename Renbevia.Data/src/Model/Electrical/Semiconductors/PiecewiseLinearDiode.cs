/*
 * Defines a deprecated two-pin diode library device that is described by a forward voltage-current
 * matrix and a capacitance-reverse voltage matrix, both held as matrix strings. The constructor
 * sets a 6 x 2 grid, draws the standard diode symbol from points already given as fractions of the
 * body, adds the Anode and Cathode pins in that order, and leaves Scopes empty.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using Renbevia.Drawing;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;
using PropertyOrder = System.Windows.Controls.WpfPropertyGrid.PropertyOrderAttribute;

namespace Renbevia.Data.Model.Electrical.Semiconductors;
public class PiecewiseLinearDiode : Device
{
    public override string Prefix { get; set; } = "D";

    /// <inheritdoc />
    public override string LibraryItemName { get => "Piecewise Linear Diode"; set { } }

    /// <inheritdoc />
    public override ModelType ModelType { get => ModelType.PiecewiseLinearDiodeType; }

    /// <inheritdoc />
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

    /// <inheritdoc />
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

    /// <inheritdoc cref="Device.Scopes" />
    public override List<Scope> Scopes { get; set; }

    #region Named Pins

    /// <summary>
    /// Anode is index 0 and Cathode is index 1, matching the order in which the constructor adds
    /// the pins.
    /// </summary>
    public DevicePin Anode => Pins[0];

    public DevicePin Cathode => Pins[1];

    #endregion

    #region Parameters

    /// <summary>
    /// Gets or sets the diode forward voltage - current characteristic.
    /// </summary>
    [Category("Forward Voltage - Current Matrix (Forward Characteristic)")]
    [DisplayName("Forward Voltage - Diode Current Matrix]")]
    [Description("Forward Voltage [V] - Diode Current Matrix [A]")]
    [NotMapped]
    public DoubleMatrixParameter Vf_If_Matrix { get; set; } = "[-1 -1E-5; 0 0 ; 0.10 0.03; 0.80 0.04;0.89 0.18;0.95 0.59;1.04 2.19;1.35 9.24;1.77 20.03]";

    /// <summary>
    /// Gets or sets the diode capacitance - reverse voltage characteristic.
    /// </summary>
    [Category("Capacitance vs. Reverse Voltage")]
    [DisplayName("Capacitance vs. Reverse Voltage")]
    [Description("Capacitance [F] vs. Reverse Voltage [V]")]
    [NotMapped]
    public DoubleMatrixParameter C_Vr_Matrix { get; set; } = "[0 160p; 1 160p]";

    #endregion


    /// <summary>
    /// Initializes a new instance of the <see cref="PiecewiseLinearDiode"/> class.
    /// </summary>
    public PiecewiseLinearDiode()
    {
        SubcircuitInSolver = true;
        Deprecated = true;
        UnrotatedHeight = 2;
        UnrotatedWidth = 6;

        // These values are already fractions of the body width and are not divided by the size.
        // The triangle base is at x = 0.35, the apex and bar at x = 0.65, and both are 0.8 tall.
        float diodeP = (float)0.35;
        float diodeSide = (float)0.8;
        float diodeUp = (float)0.65;

        PointF p1 = new() { Y = 0.5f, X = 0.0f };
        PointF p2 = new() { Y = 0.5f, X = diodeP };
        PointF p3 = new() { Y = 0.5f + (diodeSide / 2), X = diodeP };
        PointF p4 = new() { Y = 0.5f - (diodeSide / 2), X = diodeP };
        // p5 is the apex at (0.65, 0.5). The p3-p5 and p4-p5 segments therefore make a triangle
        // pointing right toward the cathode side.
        PointF p5 = new() { Y = 0.5f, X = diodeUp };
        PointF p6 = new() { Y = 0.5f + diodeSide / 2, X = diodeUp };
        PointF p7 = new() { Y = 0.5f - (diodeSide / 2), X = diodeUp };
        PointF p8 = new() { Y = 0.5f, X = 1f };

        Shapes = new List<IDeviceShape>
        {
            new DeviceSegmentShape(p1, p2, this),
            new DeviceSegmentShape(p3, p4, this),
            new DeviceSegmentShape(p4, p5, this),
            new DeviceSegmentShape(p3, p5, this),
            new DeviceSegmentShape(p7, p6, this),
            new DeviceSegmentShape(p5, p8, this),

            new DeviceTextShape(new PointF { X = 0.5f, Y = 1.2f }, 3f, () => Name, this)
        };

        // In grid units, the Anode sits at (0, 1) and the Cathode at (6, 1). These match p1 and p8
        // after scaling by the 6 x 2 size.
        Pins = new List<DevicePin>
        {
            new(0, UnrotatedHeight / 2, SignalType.Electrical, "Anode", Direction.West, this),
            new(UnrotatedWidth, UnrotatedHeight / 2, SignalType.Electrical, "Cathode", Direction.East, this)
        };

        SetColors(SignalType.Electrical);
        // The scope list is deliberately empty here rather than left null.
        Scopes = new();
    }
}
