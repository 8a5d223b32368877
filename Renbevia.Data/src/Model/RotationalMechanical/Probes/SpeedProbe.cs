/*
 * Defines a speed probe that links a rotational mechanical pin on the west to a control output on
 * the east, drawn as an ellipse marked Ω between two leads. Gain scales the output, and the single
 * scope records the control output value.
 */
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using static Renbevia.Data.Drawing.DefaultColors;

namespace Renbevia.Data.Model.RotationalMechanical.Probes
{
    public class SpeedProbe : Device
    {
        public override string LibraryItemName { get => "Speed Probe"; set { } }
        public override ModelType ModelType => ModelType.RotMechSpeedProbeType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override string Prefix { get; set; } = "S";
        /// <summary>
        /// Has no initializer, so it stays null until the constructor's last step assigns the list.
        /// </summary>
        public override List<Scope> Scopes { get; set; }

        [Category("Gain")]
        [DisplayName("Gain")]
        [Description("Out = Speed * Gain in rad/sec. ")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public DoubleParameter Gain { get; set; } = 1;

        public DevicePin P { get => Pins[0]; }
        public DevicePin Out { get => Pins[1]; }

        public SpeedProbe()
        {
            this.UnrotatedHeight = 2;
            this.UnrotatedWidth = 4;
            // 0.125 × 4 / 2 = 0.25 is the ellipse's vertical radius as a fraction of height. It
            // matches the horizontal 0.125 of width in box units (0.5 each), so the shape is a
            // circle spanning x 0.375 to 0.625, where both leads end.
            double neutralCircleHeightWidthRatio = 0.125 * UnrotatedWidth / UnrotatedHeight;

            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0.0, 0.375, 0.5, 0.5, this),  // P to ellipse
                new DeviceEllipseShape(0.5, 0.5, 0.125, neutralCircleHeightWidthRatio, this), // Center ellipse
                new DeviceTextShape((0.5, 0.5), 2, "Ω", this, 0.65f), // Text inside ellipse
                new DeviceTextShape(new PointF{ X=0.5f, Y=-0.1f }, 3, () => this.Name, this, 0.65f), // Name of this device
            };

            SetColors(SignalType.RotationalMechanical);

            // Added only after SetColors and given its own Color, so the output lead keeps the
            // control-device color instead of the rotational mechanical color applied to the
            // earlier shapes.
            Shapes.Add(new DeviceSegmentShape(0.625, 1.0, 0.5, 0.5, this)  // Out to shape, control signal color
            { Color = DefaultColors.ControlDevice });

            Pins = new List<DevicePin>
            {
                new DevicePin(0, UnrotatedHeight / 2, SignalType.RotationalMechanical, "P", Direction.West, this, 1),
                new DevicePin(this.UnrotatedWidth, UnrotatedHeight / 2, SignalType.ControlOut, "Out", Direction.East, this, 1),
            };

            // Done last because above lines might have set stuff
            var scopes = new List<Scope>();            
            scopes.Add(new Scope("Out", ScopeType.ControlOutValue));
            this.Scopes = scopes;
        }
    }
}
