/*
 * Defines a control block for a PID controller with proportional, integral and derivative gains.
 * It is eight units wide and four high, and its centre text is built from the current gains. It
 * has one input pin on the left, one output pin on the right and a scope for each pin.
 */
using Renbevia.Data.MVVMHelper;
using System.Collections.Generic;
using System.Windows.Controls.WpfPropertyGrid;
using System.ComponentModel;
using System.Drawing;
using System.ComponentModel.DataAnnotations.Schema;
using Renbevia.Data.Model;
using System.Windows.Controls;
using Renbevia.Drawing;
using Renbevia.Helper;

namespace Renbevia.Data.Model.Control.Continous
{
    public class PID : Device
    {
        public override string LibraryItemName { get => "PID"; set { } }

        /// <summary>
        /// The gains default to Kp 1, Kd 0.1 and Ki 0.01 and are edited in the General group.
        /// NotMapped leaves them out of database mapping.
        /// </summary>
        [Category("General")]
        [DisplayName("Kp")]
        [Description("Proportional gain")]
        [NotMapped]
        public DoubleParameter Kp { get; set; } = 1;

        [Category("General")]
        [DisplayName("Kd")]
        [Description("Derivative gain")]
        [NotMapped]
        public DoubleParameter Kd { get; set; } = 0.1;

        [Category("General")]
        [DisplayName("Ki")]
        [Description("Integral gain")]
        [NotMapped]
        public DoubleParameter Ki { get; set; } = 0.01;


        public override ModelType ModelType => ModelType.ControlPIDType;
        public override string Prefix { get; set; } = "PID";
        public PID() : base()
        {
            this.UnrotatedHeight = 4;
            this.UnrotatedWidth = 8;

            this.Shapes = new List<IDeviceShape>()
            {
                //Arrows
                new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
                new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),

                // Rectangle
                new DeviceRectangleShape( (0.1, 0.1), (0.9, 0.9), this),

                // text
                new DeviceTextShape(new PointF(0.5f, 0.5f), 7, () => $"{Kp} + {Ki}/s + {Kd}.s", this, 0.65f),
                new DeviceTextShape(new PointF(0.5f, -0.1f), 3, () => this.Name, this, 0.65f),
            };

            this.Pins = new List<DevicePin>()
            {
                new DevicePin(0, UnrotatedHeight / 2 , SignalType.ControlIn, "In", Direction.West, this),
                new DevicePin(this.UnrotatedWidth, UnrotatedHeight / 2,  SignalType.ControlOut, "Out", Direction.East, this),
            };



            this.SetColors(SignalType.ControlOut);

            Scopes = new List<Scope>
            {
                new Scope(In.Name, ScopeType.ControlInValue),
                new Scope(Out.Name, ScopeType.ControlOutValue)
            };
        }

        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        /// <summary>
        /// In and Out index the pin list, so the input must stay first and the output second in the
        /// constructor.
        /// </summary>
        public DevicePin In { get => Pins[0]; }
        public DevicePin Out { get => Pins[1]; }
        public override List<Scope> Scopes { get; set; }
    }
}
