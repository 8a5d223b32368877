/*
 * Defines a deprecated placeholder device with no pins and no scopes, drawn as a crossed box in a
 * 4 by 4 area and reporting the ground model type.
 */
namespace Renbevia.Data.Model.Utility;

public class UnknownDevice : Device
{
    public override string LibraryItemName
    {
        get => "Unknown Device";
        set { }
    }

    public override ModelType ModelType => ModelType.GroundType;
    public override string Prefix { get; set; } = "UD";

    public override IList<DevicePin> Pins { get; protected set; } = [];
    public override IList<IDeviceShape> Shapes { get; protected set; } = [];

    public override List<Scope> Scopes { get; set; } = [];

    public UnknownDevice()
    {
        UnrotatedHeight = 4;
        UnrotatedWidth = 4;
        // The rectangle is inset by 0.1 on each side, and the two diagonals run corner to corner
        // across it.
        Shapes =
        [
            new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
            new DeviceSegmentShape(new(0, 0), new(1, 1), this),
            new DeviceSegmentShape(new(0, 1), new(1, 0), this)
        ];
        SetColors(SignalType.RotationalMechanical);
        Name.set_display_attributes(true, 1, -1, 2, 1, "");
        Deprecated = true;
    }
}
