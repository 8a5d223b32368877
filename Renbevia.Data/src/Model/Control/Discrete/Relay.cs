/*
 * Builds a relay block of fixed size 4 by 4, with an input pin on the left, an output pin on the
 * right and a drawn symbol. It has two scopes, one per pin. Its parameters are two thresholds, the
 * on and off output values, the initial state and the sampling time. All of this is set in the
 * constructor.
 */
using Renbevia.Data;
using Renbevia.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Control.Discrete
{
    public partial class Relay : ControlDevice
    {
        
        public override string LibraryItemName { get => "Relay"; set { } }

        public override ModelType ModelType => ModelType.ControlRelayType;

        public override string Prefix { get; set; } = "R";

        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

        /// <summary>
        /// In and Out depend on the constructor adding the input pin first and the output pin
        /// second.
        /// </summary>
        public DevicePin In { get => Pins[0]; }
        public DevicePin Out { get => Pins[1]; }
    
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        /// <summary>
        /// Defaults are parsed from text: thresholds 1.0 and -1.0, on and off outputs 1.0 and -1.0,
        /// initial state 1.0.
        /// </summary>
        [ObservableParameter]
        [Category("General")]
        [property: DisplayName("Upper threshold ")]
        [Description("Specify the upper threshold")]
        [PropertyOrder(1)]
        public DoubleParameter upperThreshold = (DoubleParameter)"1.0";

        [ObservableParameter]
        [Category("General")]
        [property: DisplayName("Lower threshold")]
        [Description("Specify the lower threshold")]
        [PropertyOrder(2)]
        public DoubleParameter lowerThreshold = (DoubleParameter)"-1.0";

        [ObservableParameter]
        [Category("General")]
        [property: DisplayName("On state")]
        [Description("Specify the value for the on state")]
        [PropertyOrder(3)]
        public DoubleParameter onStateOutput = (DoubleParameter)"1.0";

        [ObservableParameter]
        [Category("General")]
        [property: DisplayName("Off state")]
        [Description("Specify the value fore the off state")]
        [PropertyOrder(4)]
        public DoubleParameter offStateOutput = (DoubleParameter)"-1.0";


        [ObservableParameter]
        [Category("General")]
        [property: DisplayName("Initial state")]
        [Description("Specify the initial state")]
        [PropertyOrder(5)]
        public DoubleParameter initialState = (DoubleParameter)"1.0";

        public Relay()
        {
            UnrotatedHeight = 4;
            UnrotatedWidth = 4;
            // The symbol is a 0.2 by 0.3 box centred at 0.5, spanning x 0.4 to 0.6 and y 0.35 to
            // 0.65. Its horizontal edges are extended by 0.13 on opposite sides: the y2 edge
            // reaches left to 0.27 and the y1 edge reaches right to 0.73.
            const double rectWidth = 0.2;
            const double rectHeight = 0.3;
            const double gaugeOffset = 0.13;
            double centerX = 0.5;
            double centerY = 0.5;

            double x1 = centerX - rectWidth / 2;
            double x2 = centerX + rectWidth / 2;
            double x1Gauge = centerX - rectWidth / 2 - gaugeOffset;
            double x2Gauge = centerX + rectWidth / 2 + gaugeOffset;
            double y1 = centerY - rectHeight / 2;
            double y2 = centerY + rectHeight / 2;

            // Coordinates are fractions of the block. The first two segments are mid-height leads
            // from the edges to the border rectangle at 0.1 and 0.9.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
                new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),
                new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9),this),
                new DeviceSegmentShape(x1Gauge, x2, y2, y2, this),
                new DeviceSegmentShape(x1, x2Gauge, y1, y1, this),
                new DeviceSegmentShape(x1, x1, y2, y1, this),
                new DeviceSegmentShape(x2, x2, y2, y1, this),
            };

            // Pins sit at row 2, half the height set above, in line with the leads at 0.5; this
            // depends on UnrotatedHeight being assigned first.
            this.Pins = new List<DevicePin>()
            {
                new DevicePin(0,     UnrotatedHeight / 2, SignalType.ControlIn, name: "In", direction: Direction.West, this),
                new DevicePin(UnrotatedWidth, UnrotatedHeight / 2, SignalType.ControlOut, name: "Out", direction: Direction.East, this)
            };

            // Only Name is passed true; the thresholds, outputs, initial state and sampling time
            // get false.
            Name.set_display_attributes(true);
            UpperThreshold.set_display_attributes(false);
            LowerThreshold.set_display_attributes(false);
            OnStateOutput.set_display_attributes(false);
            OffStateOutput.set_display_attributes(false);
            InitialState.set_display_attributes(false);
            SamplingTime.set_display_attributes(false);


            SetColors(SignalType.ControlOut);
            // Scope names match the pin names, one for the input value and one for the output
            // value.
            Scopes = new List<Scope>() { new Scope("In", ScopeType.ControlInValue), new Scope("Out", ScopeType.ControlOutValue) };

        }

       

        /// <summary>
        /// This has no initializer; the constructor assigns it.
        /// </summary>
        public override List<Scope> Scopes { get; set; }

        /// <summary>
        /// Lists the five relay values in property order, followed by the sampling time.
        /// </summary>
        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase>()
            {
                UpperThreshold,
                LowerThreshold,
                OnStateOutput,
                OffStateOutput,
                InitialState,
                SamplingTime
            };
        }
    }

}
