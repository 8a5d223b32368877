/*
 * Describes a thermal resistor as a two-pin schematic device that reuses the resistor model type.
 * It has one editable resistance in K/W, defaulting to 10. The constructor draws a rectangle with
 * leads in a 6 by 2 box and places thermal pins P and N at the horizontal ends. It uses the shared
 * branch thermal scopes.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace Renbevia.Data.Model.Thermal.RC
{
    /// <summary>
    /// Thermal Resistor
    /// </summary>
    public class ThermalResistor : Device
    {
        public override string LibraryItemName { get => "Thermal Resistor"; set { } }
        public override ModelType ModelType => ModelType.ResistorType;
        public override string Prefix { get; set; } = "R";
        /// <summary>
        /// NotMapped excludes the resistance from database mapping, and the property-grid
        /// attributes place it under "Resistance".
        /// </summary>
        [Category("Resistance")]
        [DisplayName("Value [K/W]")]
        [Description("Thermal Resistance value, in K/W (Kelvin per Watt)")]
        [NotMapped]
        public DoubleParameter Value { get; set; } = 10;
        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }

        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];
        public ThermalResistor()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 6;
            // The rectangle spans x 0.25 to 0.75, and the leads cover 0 to 0.25 and 0.75 to 1, so
            // they meet its sides. The label lambda re-reads Name and Value each time it is
            // evaluated.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceRectangleShape( 0.25, 0.1, 0.75, 0.9, this),
                new DeviceSegmentShape( 0.0, 0.25, 0.5,0.5, this),
                new DeviceSegmentShape( 0.75, 1.0, 0.5, 0.5, this),
                new DeviceTextShape(new PointF(){X = 0.5f, Y = 1.7f}, textHeight:3f, ()=>{return Name + "\n" + Value.ToString()+ "K/W";}, this, 0.65f )
            };

            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 1, SignalType.Thermal, "P", Direction.West, this),
                new DevicePin(UnrotatedWidth, 1, SignalType.Thermal, "N", Direction.East, this)
            };
            SetColors(SignalType.Thermal);
            AddPositivePinFlag(new PointF(0.05f, 0.25f), SignalType.Thermal);
            Scopes = Scope.BranchThermalDeviceScopes();
        }
    }
}
