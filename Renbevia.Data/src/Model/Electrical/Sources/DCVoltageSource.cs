/*
 * Defines a fixed-value voltage source with one Voltage parameter. Its symbol is a circle marked +
 * above and − below the center, with electrical pins on the top and bottom edges. No positive-pin
 * marker is added; the + glyph on the upper half marks the P side instead.
 */
using Renbevia.Data;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Sources
{
    public class DCVoltageSource : Device
    {
        public override string LibraryItemName
        {
            get => "DC Voltage Source";
            set { }
        }
        public override string Prefix { get; set; } = "DC";


        /// <summary>
        /// NotMapped keeps Voltage out of the Entity Framework mapping. The default of 10 comes
        /// through DoubleParameter's conversion from a number.
        /// </summary>
        [Category("General")]
        [DisplayName("Voltage [V]")]
        [Description("Sourge voltage, in V")]
        [NotMapped]
        public DoubleParameter Voltage { get; set; } = 10;

        public override ModelType ModelType
        {
            get
            {
                return ModelType.DCVoltageSourceType;
            }
        }

        public DCVoltageSource()
        {
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;

            // The + and − are static texts at y 0.37 and 0.63, inside the circle that spans y 0.3
            // to 0.7. Only the label is a delegate, so it alone tracks Name and Voltage.
            Shapes = new List<IDeviceShape>
            {
                // Input 1
                new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),

                // Input 2
                new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),


               // Root ellipse
                new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),

                new DeviceTextShape(new PointF {X=0.5f,Y=0.37f }, 1, "+", this),
                new DeviceTextShape(new PointF {X=0.5f,Y=0.63f }, 1, "-", this),

                new DeviceTextShape(new PointF {X=1.15f,Y=0.5f }, 3, ()=>Name + "\n" + Voltage + "V", this, 0.65f),
            };

            // P at (2, 0) and N at (2, 8); the P and N properties depend on this order.
            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth / 2, 0,                SignalType.Electrical, "P", Direction.North,   this),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight,  SignalType.Electrical, "N", Direction.South,    this)
            };

            SetColors(SignalType.Electrical);

            Scopes = Scope.BranchDeviceScopes();
        }

        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];


        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }
    }
}
