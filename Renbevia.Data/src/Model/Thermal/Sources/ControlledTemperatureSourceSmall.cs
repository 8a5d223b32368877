/*
 * Defines a compact controlled temperature source in a 4 by 2 box with only two pins: the thermal
 * output P on the right and the control input In on the left. It uses the same model type, prefix
 * and scopes as the full-size controlled temperature source.
 */
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Thermal.Sources;

public class ControlledTemperatureSourceSmall : Device
{
    public override string LibraryItemName
    {
        get => "Controlled Temperature Source (small)";
        set { }
    }

    public override ModelType ModelType => ModelType.ControlledVoltageSourceType;
    public override List<Scope> Scopes { get; set; }

    public DevicePin P => Pins[0];
    public Pin In => Pins[1];

    public override string Prefix { get; set; } = "CTS";

    public override IList<DevicePin> Pins { get; protected set; } = [];
    public override IList<IDeviceShape> Shapes { get; protected set; } = [];

    public ControlledTemperatureSourceSmall()
    {
        UnrotatedHeight = 2;
        UnrotatedWidth = 4;
        // Scaling by width over height makes 0.125 times 4 over 2 equal 0.25, so both radii span
        // 0.5 units and the ellipse is a circle that the leads, ending at x 0.375 and 0.625, just
        // touch.
        var radiusY = 0.125 * UnrotatedWidth / UnrotatedHeight;
        Shapes =
        [
            new DeviceSegmentShape(0, 0.375, 0.5, 0.5, this),
            new DeviceSegmentShape(0.625, 1, 0.5, 0.5, this),
            new DeviceEllipseShape(0.5, 0.5, 0.125, radiusY, this),
            new DeviceArcShape(0.41, 0.5, 0.5, 0.5, 0.045, 0.045 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.ClockWise, ArcSegmentShape.Size.Large, this),
            new DeviceArcShape(0.5, 0.5, 0.59, 0.5, 0.045, 0.045 * UnrotatedWidth / UnrotatedHeight, 0, ArcSegmentShape.Direction.CounterClockWise, ArcSegmentShape.Size.Large, this)
        ];
        Pins =
        [
            new(UnrotatedWidth, UnrotatedHeight / 2, SignalType.Thermal, "P", Direction.East, this),
            new(0, UnrotatedHeight / 2, SignalType.ControlIn, "In", Direction.West, this)
        ];
        Name.set_display_attributes(true, 1, -1, 2, 1, "");
        SetColors(SignalType.Thermal);
        Scopes = Scope.BranchThermalDeviceScopes();
        Scopes.Add(new Scope("In", ScopeType.ControlInValue));
    }
}
