/*
 * Defines a four-by-four control block with one input, one output and two settings, a numerator
 * gain K and a time constant Tau. The constructor draws a box with input and output leads and a
 * label, and places the name above the box. It then adds the two pins and one scope for each,
 * named after its pin.
 */
using Renbevia.Data.MVVMHelper;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.ComponentModel;
using Renbevia.Drawing;
using Renbevia.Helper;

namespace Renbevia.Data.Model.Control.Continous
{
    public class FirstOrderTransferFunction : Device
    {
        public override string LibraryItemName { get => "First-Order Transfer Function"; set { } }

        /// <summary>
        /// Default 1, edited in the General group. NotMapped leaves it out of database mapping.
        /// </summary>
        [Category("General")]
        [DisplayName("K")]
        [Description("Numerator Gain")]
        [NotMapped]
        public DoubleParameter K { get; set; } = 1;

        [Category("General")]
        [DisplayName("Tau")]
        [Description("Time Constant (s)")]
        [NotMapped]
        public DoubleParameter Tau { get; set; } = 0.1;


        public override ModelType ModelType => ModelType.ControlFirstOrderTransferFunctionType;
        public override string Prefix { get; set; } = "TF";
        public FirstOrderTransferFunction() : base()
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

            // Each scope takes its name from its pin through In and Out.
            Scopes = new List<Scope>
            {
                new Scope(In.Name, ScopeType.ControlInValue),
                new Scope(Out.Name, ScopeType.ControlOutValue)
            };
        }

        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        /// <summary>
        /// In and Out index the pin list, so they depend on the pin order set in the constructor.
        /// </summary>
        public DevicePin In { get => Pins[0]; }
        public DevicePin Out { get => Pins[1]; }
        public override List<Scope> Scopes { get; set; }
    }
}
