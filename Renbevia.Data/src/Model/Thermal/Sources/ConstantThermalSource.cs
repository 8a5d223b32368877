/*
 * Defines three thermal devices that set temperatures in a model: a fixed-temperature source, a
 * step source, and a one-pin ground. The step source switches from an initial to a final
 * temperature at a given time. Both sources reuse electrical voltage-source model types and share
 * one vertical 4 by 8 body with P on top and N below. They differ in the glyph inside the circle
 * and in their parameters. The ground has a single pin and an empty scope list.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace Renbevia.Data.Model.Thermal.Sources
{
    /// <summary>
    /// Thermal Voltage Source, constant temperature (AKA Fixed Temperature Source)
    /// </summary>
    public class ConstantTemperature : Device
    {
        public override string LibraryItemName { get => "Constant Temperature"; set { } }
        /// <summary>
        /// Uses the DC voltage source model type, with Temperature in the place of the source
        /// value.
        /// </summary>
        public override ModelType ModelType => ModelType.DCVoltageSourceType;
        public override string Prefix { get; set; } = "T";
        [Category("General")]
        [DisplayName("Temperature [°]")]
        [Description("Source Temperature, in °")]
        [NotMapped]
        public DoubleParameter Temperature { get; set; } = 10;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }

        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];
        public ConstantTemperature()
        {
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;
            // The ellipse radii 0.4 and 0.2 both come to 1.6 units (0.4 × 4 and 0.2 × 8), so it
            // draws as a circle. The leads run 0 to 0.3 and 0.7 to 1, meeting its top and bottom
            // at 0.5 ± 0.2.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape( 0.5, 0.5, 0.0, 0.3, this),
                new DeviceSegmentShape( 0.5, 0.5, 0.7, 1, this),
                new DeviceEllipseShape(  0.5, 0.5, 0.4, 0.2, this),
                new DeviceTextShape(new PointF(){X = 0.5f, Y = 0.37f}, textHeight:1f, "+", this, 1f),
                new DeviceTextShape(new PointF(){X = 0.5f, Y = 0.63f}, textHeight:1f, "-", this, 1f),
                new DeviceTextShape(new PointF(){X = 1.15f, Y = 0.5f}, textHeight:3f, ()=>{return Name + "\n" + Temperature.ToString() + "°" ;}, this, 0.65f )
            };

            // P sits at the top centre (2, 0) by the "+" mark, and N at the bottom (2, 8) by "-".
            // No positive-pin flag is added, so the text marks polarity.
            Pins = new List<DevicePin>()
            {
                new DevicePin(UnrotatedWidth / 2, 0, SignalType.Thermal, "P", Direction.North, this),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Thermal, "N", Direction.South, this)
            };
            SetColors(SignalType.Thermal);

            Scopes = Scope.BranchThermalDeviceScopes();
        }
    }



    /// <summary>
    /// Same body and pins as ConstantTemperature but uses the voltage step source model type. Its
    /// three parameters are ordered 1 to 3 in the WPF property grid.
    /// </summary>
    public class StepTemperatureSource : Device
    {
        public override string LibraryItemName { get => "Temperature Step Source"; set { } }
        public override ModelType ModelType => ModelType.VoltageStepSourceType;

        public override string Prefix { get; set; } = "T";
        [Category("General")]
        [DisplayName("Initial Temperature [°]")]
        [Description("Initial Temperature [°]")]
        [NotMapped]
        [System.Windows.Controls.WpfPropertyGrid.PropertyOrder(1)]
        public DoubleParameter InitialValue { get; set; } = 0;
        [Category("General")]
        [DisplayName("Final Temperature [°]")]
        [Description("Final Temperature [°]")]
        [NotMapped]
        [System.Windows.Controls.WpfPropertyGrid.PropertyOrder(2)]
        public DoubleParameter FinalValue { get; set; } = 10;
        /// <summary>
        /// The default is the text "50m", which goes through DoubleParameter's conversion from a
        /// string rather than from a number.
        /// </summary>
        [Category("General")]
        [DisplayName("Step Time [s]")]
        [Description("Time of step event, in s.")]
        [NotMapped]
        [System.Windows.Controls.WpfPropertyGrid.PropertyOrder(3)]
        public DoubleParameter StepTime { get; set; } = "50m";
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }

        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];
        public StepTemperatureSource()
        {
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;
            // The three extra segments draw a rising step inside the circle. A low run at y 0.57
            // goes from x 0.32 to 0.5, a rise at x 0.5 goes up to 0.43, and a high run at y 0.43
            // goes to x 0.68. Y grows downward, since P at y 0 faces north. The label shows only
            // the name.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape( 0.5, 0.5, 0.0, 0.3, this),
                new DeviceSegmentShape( 0.5, 0.5, 0.7, 1, this),
                new DeviceEllipseShape(  0.5, 0.5, 0.4, 0.2, this),
                new DeviceSegmentShape( 0.32, 0.5, 0.57, 0.57, this),
                new DeviceSegmentShape( 0.5, 0.5, 0.43, 0.57, this),
                new DeviceSegmentShape( 0.5, 0.68, 0.43, 0.43, this),
                new DeviceTextShape(new PointF(){X = 1.15f, Y = 0.5f}, textHeight:3f, ()=>{return Name ;}, this, 0.65f )
            };

            Pins = new List<DevicePin>()
            {
                new DevicePin(UnrotatedWidth / 2, 0, SignalType.Thermal, "P", Direction.North, this),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Thermal, "N", Direction.South, this)
            };
            SetColors(SignalType.Thermal);
            Scopes = Scope.BranchThermalDeviceScopes();
        }
    }




    /// <summary>
    /// Thermal ground (reference temperature node)
    /// </summary>
    public class ThermalGround : Device
    {
        public override string LibraryItemName { get => "Ground (Thermal)"; set { } }
        public override ModelType ModelType => ModelType.GroundType;

        public override string Prefix { get; set; } = "Ground";

        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public DevicePin Pin => Pins[0];


        public ThermalGround()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 2;

            // The bars are fractions of the 2 by 2 box, each centred on x 0.5. The top bar spans
            // 0.1 to 0.9 at y 0.5, the middle 0.25 to 0.75 at 0.66, and the bottom 0.4 to 0.6 at
            // 0.84, below a stem from the pin.
            double topBarWidth = 0.8;
            double middleBarWidth = 0.5;
            double bottomBarWidth = 0.2;

            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape( 0.5, 0.5, 0.0, 0.5, this),
                new DeviceSegmentShape( 0.5-topBarWidth/2 , 0.5 + topBarWidth/2,  0.5, 0.5, this),
                new DeviceSegmentShape( 0.5 - middleBarWidth/2, 0.5 + middleBarWidth/2, 0.66, 0.66, this),
                new DeviceSegmentShape( 0.5 - bottomBarWidth/2, 0.5 + bottomBarWidth/2, 0.84, 0.84, this)
            };

            // The single pin G sits at the top centre (1, 0), where the stem starts.
            Pins = new List<DevicePin>()
            {
                new DevicePin(UnrotatedWidth / 2, 0, SignalType.Thermal, "G", Direction.North, this)
            };
            SetColors(SignalType.Thermal);
        }
    }

}
