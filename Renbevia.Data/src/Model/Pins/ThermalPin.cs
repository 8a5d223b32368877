/*
 * Builds a one-pin subcircuit port for thermal signals, drawn the same way as the rotational
 * mechanical pin: a crossed box with a lead to the right, but typed and coloured as thermal. The
 * constructor sets a 2 by 2 body before building the shapes and the pin, which read those sizes.
 */
using Renbevia.Drawing;
using System.Collections.Generic;

namespace Renbevia.Data.Model.Pins;

public class ThermalPin : Device, ISubcircuitDevicePin
{
    public override string LibraryItemName
    {
        get => "Thermal Pin";
        // The setter ignores assignments, so the library name stays fixed.
        set { }
    }

    public override ModelType ModelType => ModelType.SubcircuitPinType;

    public DevicePin Pin => Pins[0];

    public override string Prefix { get; set; } = "Pin";

    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    public ThermalPin() : base()
    {
        #region Dimensions

        UnrotatedHeight = 2;
        UnrotatedWidth = 2;

        #endregion
        #region Shapes and pins

        Shapes = new List<IDeviceShape>()
        {
            new DeviceRectangleShape(0.1, 0.1, 0.9, 0.9, this),
            new DeviceSegmentShape(0.1,0.9,0.1,0.9, this),
            new DeviceSegmentShape(0.1,0.9,0.9,0.1, this),
            new DeviceSegmentShape(0.9,1.0,0.5,0.5, this)
        };
        // The pin at (2,1) meets the end of the lead at the right edge, at mid height; Pin reads
        // it as Pins[0].
        Pins = new List<DevicePin>()
        {
            new DevicePin(UnrotatedWidth,1, SignalType.Thermal, "P",Direction.East,this),
        };
        #endregion

        SetColors(SignalType.Thermal);

        Name.set_display_attributes(true, 0, -1, 2);
    }

}
