/*
 * Defines a three-pin controlled temperature source symbol laid out like the controlled heat
 * source, with P on top, N at the bottom and the control input In on the left. It reports the
 * controlled voltage-source model type, and its circle holds a wave made of two arcs instead of an
 * arrow.
 */
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Thermal.Sources;

public class ControlledTemperatureSource : Device
{
    public override string LibraryItemName
    {
        get => "Controlled Temperature Source";
        set { }
    }

    public override ModelType ModelType => ModelType.ControlledVoltageSourceType;
    public override List<Scope> Scopes { get; set; }

    public DevicePin P => Pins[0];
    public Pin N => Pins[1];
    public Pin In => Pins[2];

    public override string Prefix { get; set; } = "CTS";

    public override IList<DevicePin> Pins { get; protected set; } = [];
    public override IList<IDeviceShape> Shapes { get; protected set; } = [];

    public ControlledTemperatureSource()
    {
        UnrotatedHeight = 8;
        UnrotatedWidth = 4;
        // Each arc's y radius is scaled by width over height: 0.09 times 4 gives 0.36 units
        // across, and 0.045 times 8 gives 0.36 units down. This makes both half-waves circular,
        // and their opposite sweep directions form an S between x 0.32 and 0.68.
        Shapes =
        [
            new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),
            new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),
            new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),
            new DeviceArcShape(0.32, 0.5, 0.5, 0.5, 0.09, 0.09 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Large, this),
            new DeviceArcShape(0.5, 0.5, 0.68, 0.5, 0.09, 0.09 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Large, this)
        ];
        Pins =
        [
            new(UnrotatedWidth / 2, 0, SignalType.Thermal, "P", Direction.North, this),
            new(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Thermal, "N", Direction.South, this),
            new(0, UnrotatedHeight / 2, SignalType.ControlIn, "In", Direction.West, this)
        ];
        Name.set_display_attributes(true, 4, 3, 2, 2, "");
        SetColors(SignalType.Thermal);
        Scopes = Scope.BranchThermalDeviceScopes();
        Scopes.Add(new Scope("In", ScopeType.ControlInValue));
    }
}
