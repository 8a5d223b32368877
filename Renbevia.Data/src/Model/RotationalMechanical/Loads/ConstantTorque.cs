/*
 * Defines a fixed-torque load for rotational mechanical circuits. It draws a 4 by 2 box with a
 * short lead to one west-side pin and a label showing the torque, and it is colored as rotational
 * mechanical.
 */
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using static Renbevia.Data.Drawing.DefaultColors;

namespace Renbevia.Data.Model.RotationalMechanical.Loads
{
    public class ConstantTorque : Device
    {
        public override string LibraryItemName { get => "Constant Torque"; set { } }
        public override ModelType ModelType => ModelType.RotMechConstantTorqueType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override string Prefix { get; set; } = "T";
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        /// <summary>
        /// Defaults to 5.0 and is not mapped to a database column. The centered label reads it
        /// through a lambda and appends "N", so a new device shows 5N.
        /// </summary>
        [Category("General")]
        [DisplayName("Torque [N-m]")]
        [Description("Constant Torque value, in Newton-Metre")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public DoubleParameter Value { get; set; } = 5.0;

        public DevicePin P { get => Pins[0]; }

        public ConstantTorque()
        {
            this.UnrotatedHeight = 2;
            this.UnrotatedWidth = 4;

            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this), // P
                new DeviceRectangleShape(0.1, 0.1, 0.9, 0.9, this),
                new DeviceTextShape(new PointF{ X=0.5f, Y=0.5f}, 3, () => this.Value.ToString() + "N", this, 0.65f), // Torque value
            };

            // The pin sits at (0, UnrotatedHeight / 2), which is (0, 1) for the 2-unit height,
            // where the lead drawn at half height ends.
            Pins = new List<DevicePin>
            {
                new DevicePin(0, UnrotatedHeight / 2, SignalType.RotationalMechanical, "P", Direction.West, this, 1),
            };

            SetColors(SignalType.RotationalMechanical);
        }
    }
}
