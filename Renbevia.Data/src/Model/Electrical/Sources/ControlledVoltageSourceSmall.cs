
/*
 * Builds a compact two-pin controlled voltage source symbol in a 4-wide, 2-tall box: a line, a
 * small dot flanked by two arcs, and another line. It has an electrical pin on the east edge and a
 * control input on the west. It has no parameters, and its scopes are the standard branch scopes
 * plus one for the control input value.
 */
namespace Renbevia.Data.Model.Electrical.Sources;

public class ControlledVoltageSourceSmall : Device
{
    public override string Prefix { get; set; } = "CVS";

    public override string LibraryItemName
    {
        get { return "Controlled Voltage Source (small)"; }
        set { }
    }

    public override ModelType ModelType => ModelType.ControlledVoltageSourceType;

    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

    public override List<Scope> Scopes { get; set; } = new();

    protected override List<ParameterBase> GetParameters()
    {
        return new List<ParameterBase>();
    }

    public ControlledVoltageSourceSmall()
    {
        UnrotatedHeight = 2;
        UnrotatedWidth = 4;

        // The dot and both arcs multiply their second radius by width / height, so here the dot
        // gets 0.125 * 4 / 2 = 0.25.
        var dotRadius = 0.125 * UnrotatedWidth / UnrotatedHeight;

        Shapes = new List<IDeviceShape>()
        {
            new DeviceSegmentShape(0, 0.375, 0.5, 0.5, this),
            new DeviceSegmentShape(0.625, 1, 0.5, 0.5, this),
            new DeviceEllipseShape(0.5, 0.5, 0.125, dotRadius, this),
            new DeviceArcShape(0.41, 0.5, 0.5, 0.5, 0.045, 0.045 * UnrotatedWidth / UnrotatedHeight, 0, Renbevia.Drawing.ArcSegmentShape.Direction.ClockWise, Renbevia.Drawing.ArcSegmentShape.Size.Large, this),
            new DeviceArcShape(0.50, 0.5, 0.59, 0.5, 0.045, 0.045 * UnrotatedWidth / UnrotatedHeight, 0, Renbevia.Drawing.ArcSegmentShape.Direction.CounterClockWise, Renbevia.Drawing.ArcSegmentShape.Size.Large, this),
        };

        // Both pins sit at half height (y = 1): P on the east edge at x = 4, and In on the west
        // edge at x = 0.
        Pins = new List<DevicePin>()
        {
            new (UnrotatedWidth, UnrotatedHeight / 2, SignalType.Electrical, "P", Direction.East, this),
            new (0, UnrotatedHeight / 2, SignalType.ControlIn, "In", Direction.West, this),
        };

        Name.set_display_attributes(true, 1, -1, 2, 1);

        SetColors(SignalType.Electrical);

        var scopes = Scope.BranchDeviceScopes();
        scopes.Add(new Scope("In", ScopeType.ControlInValue));
        Scopes = scopes;
    }

    /// <summary>
    /// These accessors read Pins by index, so the list must stay in the order P, In.
    /// </summary>
    public DevicePin P => Pins[0];
    public Pin In => Pins[1];
}
