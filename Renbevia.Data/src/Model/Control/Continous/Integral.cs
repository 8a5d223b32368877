/*
 * Defines a four-by-four control block for an integral with a settable starting value. The
 * constructor draws the box, an integral sign at double scale and the name above it. It then adds
 * an input pin on the left, an output pin on the right and one scope per pin.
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
    public class Integral : Device
    {
        public override string LibraryItemName { get => "Integral"; set { } }

        /// <summary>
        /// Default 0, edited in the General group. NotMapped leaves it out of database mapping.
        /// </summary>
        [Category("General")]
        [DisplayName("Initial Value")]
        [Description("Initial Integral Value")]
        [NotMapped]
        public DoubleParameter InitialValue { get; set; } = 0;

        public override ModelType ModelType => ModelType.ControlIntegralType;
        public override string Prefix { get; set; } = "INT";
        public Integral() : base()
        {
            this.UnrotatedHeight = 4;
            this.UnrotatedWidth = 4;

            this.Shapes = new List<IDeviceShape>()
            {
                //Arrows
                new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
                new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),

                // rectangle
                new DeviceRectangleShape( (0.1, 0.1), (0.9, 0.9), this),

                // Symbol
                new DeviceTextShape(new PointF(0.5f, 0.5f), 3, "∫", this, 2),

                // text
                new DeviceTextShape(new PointF(0.5f, -0.1f), 3, () => this.Name, this, 0.65f),
            };


            this.Pins = new List<DevicePin>()
            {
                new DevicePin(0, 2, SignalType.ControlIn, "In", Direction.West, this),
                new DevicePin(this.UnrotatedWidth, 2, SignalType.ControlOut, "Out", Direction.East, this),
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
