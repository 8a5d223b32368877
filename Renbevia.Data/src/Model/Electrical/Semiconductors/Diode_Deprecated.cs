/*
 * A deprecated two-pin diode symbol that holds a thermal voltage and a saturation current. Its
 * constructor marks the device deprecated and sizes it to a 6-by-2 grid. It then draws the symbol
 * from points given as fractions of that box, and puts the anode and cathode pins at the two ends
 * of the horizontal lead. Anode and Cathode read Pins by position, so they depend on the order in
 * which the constructor builds the list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Electrical.Semiconductors;

public class Diode_Deprecated : Device
{
    /// <summary>
    /// The getter always returns the same label and the setter throws away any assignment, so this
    /// device's library name cannot be changed.
    /// </summary>
    public override string LibraryItemName
    {
        get => "Diode (Obsolete)";
        set { }
    }

    #region Properties

    public override string Prefix { get; set; } = "D";
    public override ModelType ModelType => ModelType.DiodeType;
    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    public override List<Scope> Scopes { get; set; }

    /// <summary>
    /// Thermal voltage
    /// </summary>
    [Category("General")]
    [DisplayName("Vt - Thermal Voltage [V]")]
    [Description("Diode thermal voltage, in V")]
    [NotMapped]
    public DoubleParameter Vt { get; set; } = 26e-3;

    /// <summary>
    /// Forward saturation current
    /// </summary>
    [Category("General")]
    [DisplayName("Is - Saturation Current [A]")]
    [Description("Diode reverse bias saturation current, in A")]
    [NotMapped]
    public DoubleParameter Is { get; set; } = 1e-12;

    /// <summary>
    /// Index 0 is the west pin at grid (0, 1) and index 1 is the east pin at (6, 1). Reordering the
    /// Pins list in the constructor would silently swap these two accessors.
    /// </summary>
    public Pin Anode => Pins[0];
    public Pin Cathode => Pins[1];

    #endregion

    #region Constructors

    public Diode_Deprecated()
    {
        Deprecated = true;
        UnrotatedHeight = 2;
        UnrotatedWidth = 6;
        // Shape points are fractions of the device box, with x from 0 to 1 and the lead on y =
        // 0.5. With arrowRatio 0.8, each vertical bar spans y from 0.1 to 0.9, and the bars sit at
        // x 0.35 and 0.65, which is 2.1 and 3.9 grid units.
        var elbowRatio = 0.35f;
        var arrowRatio = 0.8f;
        var arrowLineRatio = 0.65f;

        var diodeCenter = new PointF() { X = 0f, Y = 0.5f };
        var diodeCenter1 = new PointF() { X = elbowRatio, Y = 0.5f };
        var diodeTop1 = new PointF() { X = elbowRatio, Y = 0.5f + arrowRatio / 2 };
        var diodeBottom1 = new PointF() { X = elbowRatio, Y = 0.5f - arrowRatio / 2 };
        var diodeCorner = new PointF() { X = arrowLineRatio, Y = 0.5f };
        var diodeBottom2 = new PointF() { X = arrowLineRatio, Y = 0.5f + arrowRatio / 2 };
        var diodeTop2 = new PointF() { X = arrowLineRatio, Y = 0.5f - arrowRatio / 2 };
        var diodeLine = new PointF() { X = 1f, Y = 0.5f };


        // The segments form a lead from x 0 to 0.35, a bar at 0.35, two lines meeting at the
        // corner (0.65, 0.5), a bar at 0.65 and a lead on to x 1. The text shape reads Name
        // through a lambda, so it shows the current name rather than a copy taken here.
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
        // UnrotatedHeight / 2 is 1, which puts both pins on the lead's row. The x values 0 and
        // UnrotatedWidth (6) match the lead ends at fractions 0 and 1.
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
