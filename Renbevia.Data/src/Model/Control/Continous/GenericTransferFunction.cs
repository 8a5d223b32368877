/*
 * Defines a four-by-four control block for a transfer function given as arrays of numerator and
 * denominator coefficients. The constructor draws the box with input and output leads and a label,
 * and puts the name above it. It then adds one input pin, one output pin and a scope for each,
 * named after its pin.
 */
using Renbevia.Data.MVVMHelper;
using System.Collections.Generic;
using System.Windows.Controls.WpfPropertyGrid;
using System.ComponentModel;
using System.Drawing;
using System.ComponentModel.DataAnnotations.Schema;
using System.Windows.Controls;
using Renbevia.Drawing;
using Renbevia.Helper;

namespace Renbevia.Data.Model.Control.Continous
{
    public class GenericTransferFunction : Device
    {
        public override string LibraryItemName { get => "Generic Transfer Function"; set { } }

        [Category("General")]
        [PropertyOrder(0)]
        [DisplayName("Numerator coefficients")]
        [Description("Coefficients by decreasing order of s (Ex: [1 2 0.1] => s² + 2s + 0.1)")]
        [NotMapped]
        public DoubleArrayParameter Num { get; set; } = new double[] { 1 };

        [Category("General")]
        [PropertyOrder(1)]
        [DisplayName("Denominator coefficients")]
        [Description("Coefficients by decreasing order of s (Ex: [1 2 0.1] => s² + 2s + 0.1)")]
        [NotMapped]
        public DoubleArrayParameter Den { get; set; } = new double[] { 0.1, 1 };


        public override ModelType ModelType => ModelType.ControlGenericTransferFunction;
        public override string Prefix { get; set; } = "TF";
        public GenericTransferFunction() : base()
        {
            this.UnrotatedHeight = 4;
            this.UnrotatedWidth = 4;

            this.Shapes = new List<IDeviceShape>()
            {
                //Arrows
                new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
                new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),

                // Rectangle
                new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),
                new DeviceRectangleShape( (0.1, 0.1), (0.9, 0.9), this),

                // text
                new DeviceTextShape((0.5, 0.5), 3, "Transfer Function", this, 0.65f),
                new DeviceTextShape(new PointF(0.5f, -0.1f), 3, () => this.Name, this, 0.65f),
            };

            this.Pins = new List<DevicePin>()
            {
                new DevicePin(0, 2, SignalType.ControlIn, "In", Direction.West, this),
                new DevicePin(this.UnrotatedWidth, 2, SignalType.ControlOut, "Out", Direction.East, this),
            };



            this.SetColors(SignalType.ControlOut);

            // The scope names come from the pins through In and Out, which rely on the input being
            // listed first.
            Scopes = new List<Scope>
            {
                new Scope(In.Name, ScopeType.ControlInValue),
                new Scope(Out.Name, ScopeType.ControlOutValue)
            };
        }

        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        /// <summary>
        /// These getters index the pin list directly, so reordering the pins above changes what In
        /// and Out return.
        /// </summary>
        public DevicePin In { get => Pins[0]; }
        public DevicePin Out { get => Pins[1]; }
        public override List<Scope> Scopes { get; set; }
    }
}
