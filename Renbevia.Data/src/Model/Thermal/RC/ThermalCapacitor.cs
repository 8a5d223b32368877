/*
 * Describes a thermal capacitor as a two-pin schematic device that reuses the capacitor model
 * type. Its editable parameters are a capacitance in J/K and an initial temperature. The
 * constructor draws two plates with leads in a 6 by 2 box and places thermal pins P and N at the
 * ends. It uses the shared branch thermal scopes.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace Renbevia.Data.Model.Thermal.RC
{
    /// <summary>
    /// Thermal Capacitor
    /// </summary>
    public class ThermalCapacitor : Device
    {
        public override string LibraryItemName { get => "Thermal Capacitor"; set { } }

        public override ModelType ModelType => ModelType.CapacitorType;
        public override string Prefix { get; set; } = "C";
        /// <summary>
        /// The capacitance defaults to 1e-6 J/K. NotMapped excludes it from database mapping.
        /// </summary>
        [Category("Thermal Capacitance")]
        [DisplayName("Value [J/K]")]
        [Description("Thermal Capacitance value, in J/K (Joule per Kelvin)")]
        [NotMapped]
        public DoubleParameter Value { get; set; } = 1e-6;
        /// <summary>
        /// Vinit is the starting temperature of the capacitor and defaults to 0. The description
        /// allows either Kelvin or Celsius.
        /// </summary>
        [DisplayName("Initial Temperature [°]")]
        [Description("Initial Temperature , in Degree  (Kelvin or Celcius)")]
        [NotMapped]
        [Category("Initial Conditions")]
        public DoubleParameter Vinit { get; set; } = 0;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }

        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];
        public ThermalCapacitor()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 6;
            // The leads run from the ends to the plates at x 0.4 and 0.6, which span the full
            // height. The label sits below the box at y 1.7. It is a lambda, so it shows the
            // current Name and Value on two lines rather than values fixed at construction.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape( 0.0, 0.4, 0.5, 0.5, this),
                new DeviceSegmentShape( 0.6, 1, 0.5, 0.5, this),
                new DeviceSegmentShape( 0.4, 0.4, 0, 1, this),
                new DeviceSegmentShape( 0.6, 0.6, 0, 1, this),
                new DeviceTextShape(new PointF(){X = 0.5f, Y = 1.7f}, textHeight:3f, ()=>{return Name + "\n" + Value.ToString()+ "J/K";}, this, 0.65f )
            };

            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 1, SignalType.Thermal, "P", Direction.West, this),
                new DevicePin(UnrotatedWidth, 1, SignalType.Thermal, "N", Direction.East, this)
            };
            SetColors(SignalType.Thermal);
            // The positive-pin flag goes near the top-left corner, beside P.
            AddPositivePinFlag(new PointF(0.05f, 0.25f), SignalType.Thermal);
            Scopes = Scope.BranchThermalDeviceScopes();
        }
    }
}
