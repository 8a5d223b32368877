/*
 * Defines five one-pin label devices: control input, control output, electrical, rotational
 * mechanical and thermal. All share the ConnectorLabel model type, the prefix "lbl" and an empty
 * scope list. Each has a 4 by 2 box with a rectangle showing the device Name and a short stub
 * leading to the pin. They differ in the pin's signal type and coloring. The control output label
 * places its stub and pin on the east side instead of the west.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.Drawing;

namespace Renbevia.Data.Model.Utility
{
    public class ControlInConnectorLabel : Device
    {
        /// <summary>
        /// The empty setter ignores assignments, so each label class keeps its own fixed library
        /// name.
        /// </summary>
        public override string LibraryItemName { get => "Control Input Connector Label"; set { } }
        public override ModelType ModelType => ModelType.ConnectorLabel;
        public override string Prefix { get; set; } = "lbl";
        public override IList<DevicePin> Pins { get; protected set; }

        /// <summary>
        /// The label offers no scopes, and the list is created at declaration rather than in the
        /// constructor.
        /// </summary>
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public DevicePin Pin => Pins[0];

        public override IList<IDeviceShape> Shapes { get; protected set; }

        public ControlInConnectorLabel()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 4;
            // The stub runs x 0 to 0.1 to reach the rectangle's left side. The rectangle spans 0.1
            // to 0.9 across and 0.25 to 0.75 down with a 0.05 stroke. The name text is set to
            // rotate with the device.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape( 0.0, 0.1, 0.5, 0.5, this),
                new DeviceRectangleShape(0.1, 0.25, 0.9, 0.75, this) {StrokeWidth = 0.05f},
                new DeviceTextShape(new PointF(){X = 0.5f, Y = 0.5f}, textHeight:2.25f, ()=>{return Name;}, this, 0.65f ){ RotateWithDevice = true }
            };
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 1, SignalType.ControlIn, "P", Direction.West, this)
            };
            // Colors use the same signal type as the pin, so changing one without the other leaves
            // them mismatched.
            SetColors(SignalType.ControlIn);
        }
    }

    /// <summary>
    /// This label mirrors the input label. Its stub runs 0.9 to 1.0 to the rectangle's right side,
    /// and its pin carries ControlOut at (4, 1) facing east.
    /// </summary>
    public class ControlOutConnectorLabel : Device
    {
        public override string LibraryItemName { get => "Control Output Connector Label"; set { } }
        public override ModelType ModelType => ModelType.ConnectorLabel;
        public override string Prefix { get; set; } = "lbl";
        public override IList<DevicePin> Pins { get; protected set; }

        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public DevicePin Pin => Pins[0];

        public override IList<IDeviceShape> Shapes { get; protected set; }

        public ControlOutConnectorLabel()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 4;
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape( 0.9, 1.0, 0.5, 0.5, this),
                new DeviceRectangleShape(0.1, 0.25, 0.9, 0.75, this) {StrokeWidth = 0.05f},
                new DeviceTextShape(new PointF(){X = 0.5f, Y = 0.5f}, textHeight:2.25f, ()=>{return Name;}, this, 0.65f ){ RotateWithDevice = true }
            };
            Pins = new List<DevicePin>()
            {
                new DevicePin(UnrotatedWidth, 1, SignalType.ControlOut, "P", Direction.East, this)
            };
            SetColors(SignalType.ControlOut);

        }
    }


    public class ElectricalConnectorLabel : Device
    {
        public override string LibraryItemName { get => "Electrical Connector Label"; set { } }
        public override ModelType ModelType => ModelType.ConnectorLabel;
        public override string Prefix { get; set; } = "lbl";
        public override IList<DevicePin> Pins { get; protected set; }

        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public DevicePin Pin => Pins[0];

        public override IList<IDeviceShape> Shapes { get; protected set; }

        public ElectricalConnectorLabel()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 4;
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape( 0.0, 0.1, 0.5, 0.5, this),
                new DeviceRectangleShape(0.1, 0.25, 0.9, 0.75, this) {StrokeWidth = 0.05f},
                new DeviceTextShape(new PointF(){X = 0.5f, Y = 0.5f}, textHeight:2.25f, ()=>{return Name;}, this, 0.65f ){ RotateWithDevice = true }
            };
            // UnrotatedHeight/2 gives 1, the same midpoint the other labels write as a literal 1.
            // A different height would move this pin but not theirs.
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, UnrotatedHeight/2, SignalType.Electrical, "P", Direction.West, this)
            };
            SetColors(SignalType.Electrical);
        }
    }


    /// <summary>
    /// Same west-side layout as the input label, with pin and colors set to RotationalMechanical.
    /// </summary>
    public class RotationalMechanicalConnectorLabel : Device
    {
        public override string LibraryItemName { get => "Rotational Mechanical Connector Label"; set { } }
        public override ModelType ModelType => ModelType.ConnectorLabel;
        public override string Prefix { get; set; } = "lbl";
        public override IList<DevicePin> Pins { get; protected set; }

        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public DevicePin Pin => Pins[0];

        public override IList<IDeviceShape> Shapes { get; protected set; }

        public RotationalMechanicalConnectorLabel()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 4;
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape( 0.0, 0.1, 0.5, 0.5, this),
                new DeviceRectangleShape(0.1, 0.25, 0.9, 0.75, this) {StrokeWidth = 0.05f},
                new DeviceTextShape(new PointF(){X = 0.5f, Y = 0.5f}, textHeight:2.25f, ()=>{return Name;}, this, 0.65f ){ RotateWithDevice = true }
            };
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 1, SignalType.RotationalMechanical, "P", Direction.West, this)
            };
            SetColors(SignalType.RotationalMechanical);
        }
    }


    /// <summary>
    /// Same west-side layout again, with pin and colors set to Thermal.
    /// </summary>
    public class ThermalConnectorLabel : Device
    {
        public override string LibraryItemName { get => "Thermal Connector Label"; set { } }
        public override ModelType ModelType => ModelType.ConnectorLabel;
        public override string Prefix { get; set; } = "lbl";
        public override IList<DevicePin> Pins { get; protected set; }

        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public DevicePin Pin => Pins[0];

        public override IList<IDeviceShape> Shapes { get; protected set; }

        public ThermalConnectorLabel()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 4;
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape( 0.0, 0.1, 0.5, 0.5, this),
                new DeviceRectangleShape(0.1, 0.25, 0.9, 0.75, this) {StrokeWidth = 0.05f},
                new DeviceTextShape(new PointF(){X = 0.5f, Y = 0.5f}, textHeight:2.25f, ()=>{return Name;}, this, 0.65f ){ RotateWithDevice = true }
            };
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 1, SignalType.Thermal, "P", Direction.West, this)
            };
            SetColors(SignalType.Thermal);
        }
    }
}
