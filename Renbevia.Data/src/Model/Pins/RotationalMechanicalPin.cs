/*
 * Builds a one-pin subcircuit port for rotational mechanical signals, drawn as a crossed box with
 * a lead to the right. The constructor sets a 2 by 2 body, then builds the shapes and the single
 * pin, then applies colours and the name layout.
 */
using System.Collections.Generic;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Pins;

public class RotationalMechanicalPin : Device, ISubcircuitDevicePin
{
    public override string LibraryItemName
    {
        get => "Rotational Mechanical Pin";
        // The setter ignores assignments, so the library name stays fixed.
        set { }
    }

    public override ModelType ModelType => ModelType.SubcircuitPinType;

    public DevicePin Pin => Pins[0];

    public override string Prefix { get; set; } = "Pin";

    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    public RotationalMechanicalPin() : base()
    {
        UnrotatedHeight = 2;
        UnrotatedWidth = 2;

        Shapes = new List<IDeviceShape>()
        {
            new DeviceRectangleShape(0.1, 0.1, 0.9, 0.9, this),
            new DeviceSegmentShape(0.1,0.9,0.1,0.9, this),
            new DeviceSegmentShape(0.1,0.9,0.9,0.1, this),
            new DeviceSegmentShape(0.9,1.0,0.5,0.5, this)
        };
        // The pin at (2,1) is the right edge at mid height, where the last segment ends; that
        // segment runs from 0.9 to 1.0 of the width at half the height. Pin reads it as Pins[0].
        Pins = new List<DevicePin>()
        {
            new DevicePin(UnrotatedWidth,1, SignalType.RotationalMechanical, "P",Direction.East,this),
        };
        SetColors(SignalType.RotationalMechanical);
        Name.set_display_attributes(true, 0, -1, 2, 1);
    }

}
