/*
 * Defines a four-by-four integral block that also takes a reset signal. Besides the integral sign
 * and the name, it draws a reset label and a short lead at the bottom middle. It adds three pins:
 * the input on the left, the reset on the bottom and the output on the right. Scopes cover all
 * three pins, and the reset scope starts disabled.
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
    public class ResettableIntegral : Device
    {
        public override string LibraryItemName { get => "Integral (Resettable)"; set { } }

        [Category("General")]
        [DisplayName("Initial Value")]
        [Description("Initial Integral Value")]
        [NotMapped]
        public DoubleParameter InitialValue { get; set; } = 0;

        public override ModelType ModelType => ModelType.ControlResettableIntegralType;
        public override string Prefix { get; set; } = "INT";
        public ResettableIntegral() : base()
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

                // Reset text
                new DeviceTextShape(new PointF(0.5f, 0.83f), 3, "reset", this, 0.4f),
                new DeviceSegmentShape(0.5, 0.5, 0.9, 1, this),

                // text
                new DeviceTextShape(new PointF(0.5f, -0.1f), 3, () => this.Name, this, 0.65f),
            };


            this.Pins = new List<DevicePin>()
            {
                new DevicePin(0, 2, SignalType.ControlIn, "In", Direction.West, this),
                new DevicePin(2, 4, SignalType.ControlIn, "Reset", Direction.South, this),
                new DevicePin(this.UnrotatedWidth, 2, SignalType.ControlOut, "Out", Direction.East, this),
            };



            this.SetColors(SignalType.ControlOut);

            Scopes = new List<Scope>
            {
                new Scope(In.Name, ScopeType.ControlInValue),
                new Scope("Reset", ScopeType.ControlInValue, false, 1),
                new Scope(Out.Name, ScopeType.ControlOutValue)
            };
        }

        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public DevicePin In { get => Pins[0]; }
        /// <summary>
        /// Out is the third pin, so inserting a pin before it would change what Out returns.
        /// </summary>
        public DevicePin Out { get => Pins[2]; }
        public override List<Scope> Scopes { get; set; }
    }
}
