/*
 * Defines a three-pin controlled heat source symbol in a 4 by 8 box, with thermal pins P at the
 * top and N at the bottom and a control input In on the left. It reports the controlled
 * current-source model type and adds an In scope to the standard thermal branch scopes.
 */
using System.Drawing;
using Renbevia.Data.Drawing;

namespace Renbevia.Data.Model.Thermal.Sources;

public class ControlledHeatSource : Device
{
    public override string LibraryItemName
    {
        get => "Controlled Heat Source";
        set { }
    }

    public override ModelType ModelType => ModelType.ControlledCurrentSourceType;
    public override List<Scope> Scopes { get; set; }

    public DevicePin P => Pins[0];
    public Pin N => Pins[1];
    public Pin In => Pins[2];

    public override string Prefix { get; set; } = "H";

    public override IList<DevicePin> Pins { get; protected set; } = [];
    public override IList<IDeviceShape> Shapes { get; protected set; } = [];

    public ControlledHeatSource()
    {
        UnrotatedHeight = 8;
        UnrotatedWidth = 4;
        // These points draw a vertical arrow: start is its tip, and e1 and e2 are the head corners
        // 0.05 below it.
        var start = new PointF(0.5f, 0.37f);
        var e1 = new PointF(0.45f, 0.42f);
        var e2 = new PointF(0.55f, 0.42f);
        var end = new PointF(0.5f, 0.63f);
        // The ellipse radii of 0.4 and 0.2 both give 1.6 units in the 4 by 8 box, so it renders as
        // a circle.
        Shapes =
        [
            new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),
            new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),
            new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),
            new DeviceSegmentShape(start, end, this)
        ];
        Pins =
        [
            new(UnrotatedWidth / 2, 0, SignalType.Thermal, "P", Direction.North, this),
            new(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Thermal, "N", Direction.South, this),
            new(0, UnrotatedHeight / 2, SignalType.ControlIn, "In", Direction.West, this)
        ];
        Name.set_display_attributes(true, 4, 3, 2, 2, "");
        SetColors(SignalType.Thermal);
        // The arrowhead gets explicit fill and stroke colors so that it is drawn solid.
        Shapes.Add(new DeviceTriangleShape(start, e1, e2, this)
        {
            FillColor = DefaultColors.ThermalDevice,
            StrokeColor = DefaultColors.ThermalDevice
        });
        Scopes = Scope.BranchThermalDeviceScopes();
        Scopes.Add(new Scope("In", ScopeType.ControlInValue));
    }
}
