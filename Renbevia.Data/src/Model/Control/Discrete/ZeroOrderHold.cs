/*
 * Sets up a fixed 4 by 4 zero-order-hold block with leads, a border and ZOH text. It has an input
 * pin on the left, an output pin on the right and one scope per pin. Its only parameter is the
 * sampling time.
 */
using Renbevia.Data;
using Renbevia.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows;

namespace Renbevia.Data.Model.Control.Discrete
{
    public partial class ZeroOrderHold : ControlDevice
    {

        public override string LibraryItemName { get => "Zero Order Hold"; set { } }

        public override ModelType ModelType => ModelType.ControlZeroOrderHoldType;

        public override string Prefix { get; set; } = "ZOH";

        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

        /// <summary>
        /// In and Out rely on the input pin being added first and the output pin second.
        /// </summary>
        public DevicePin In { get => Pins[0]; }
        public DevicePin Out { get => Pins[1]; }

        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

     

        public ZeroOrderHold()
        {
            UnrotatedHeight = 4;
            UnrotatedWidth = 4;

            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
                new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),
                new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9),this),
                new DeviceTextShape((0.5, 0.5), textHeight: 5, "ZOH" ,this, 0.55f)
            };

            // Pins are placed at half the height set above, which is row 2, matching the leads at
            // 0.5.
            this.Pins = new List<DevicePin>()
            {
                new DevicePin(0,     UnrotatedHeight / 2, SignalType.ControlIn,  name: "In",  direction: Direction.West, this),
                new DevicePin(UnrotatedWidth, UnrotatedHeight / 2, SignalType.ControlOut, name: "Out", direction: Direction.East, this)
            };

            Name.set_display_attributes(true);
            SamplingTime.set_display_attributes(false);

           


            SetColors(SignalType.ControlOut);
            Scopes = new List<Scope>() { new Scope("In", ScopeType.ControlInValue), new Scope("Out", ScopeType.ControlOutValue) };
        }

        /// <summary>
        /// This has no initializer; the constructor assigns it.
        /// </summary>
        public override List<Scope> Scopes { get; set; }

        /// <summary>
        /// Only SamplingTime is listed, so it is the block's single parameter.
        /// </summary>
        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase>()
            {              
                SamplingTime
            };
        }
    }

}
