/*
 * Sets up a fixed 4 by 4 control block labelled THD, with one input and one output pin and a scope
 * for each. It has a frequency parameter that defaults to 60 and a sampling time.
 */
using Renbevia.Data;
using Renbevia.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows;

namespace Renbevia.Data.Model.Control.Discrete
{
    public partial class THD : ControlDevice
    {

        public override string LibraryItemName { get => "THD"; set { } }

        public override ModelType ModelType => ModelType.ControlTHDType;

        public override string Prefix { get; set; } = "THD";

        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

        /// <summary>
        /// In and Out rely on the input pin being added first and the output pin second.
        /// </summary>
        public DevicePin In { get => Pins[0]; }
        public DevicePin Out { get => Pins[1]; }

        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        [ObservableParameter]
        [Category("General")]
        [property: DisplayName("Frequency (in Hz)")]
        public DoubleParameter frequency = (DoubleParameter)60.0;


        public THD()
        {
            UnrotatedHeight = 4;
            UnrotatedWidth = 4;

            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
                new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),
                new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9),this),
                new DeviceTextShape((0.5, 0.5), textHeight: 2, "THD" ,this)
            };

            // Rows are written as 2, which is half of the height 4, so the pins line up with the
            // leads drawn at 0.5.
            this.Pins = new List<DevicePin>()
            {
                new DevicePin(0,     2, SignalType.ControlIn,  name: "In",  direction: Direction.West, this),
                new DevicePin(UnrotatedWidth, 2, SignalType.ControlOut, name: "Out", direction: Direction.East, this)
            };

            Name.set_display_attributes(true);
            // Frequency is shown with an Hz suffix; Name is the only one passed true.
            Frequency.set_display_attributes(false, suffix: "Hz");
            SamplingTime.set_display_attributes(false);

       
         

            SetColors(SignalType.ControlOut);
            Scopes = new List<Scope>() { new Scope("In", ScopeType.ControlInValue), new Scope("Out", ScopeType.ControlOutValue) };

            // Done last, this sets the sampling time's user value to 100u for every new THD block.
            SamplingTime.UserValue = "100u";
        }

        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        /// <summary>
        /// Frequency and sampling time are the block's only parameters.
        /// </summary>
        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase>()
            {
                Frequency,
                SamplingTime
            };
        }
    }

}
