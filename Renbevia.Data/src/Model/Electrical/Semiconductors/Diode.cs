/*
 * Describes the deprecated diode symbol: a body two units tall and six wide, with the anode on the
 * west and the cathode on the east. It has thermal voltage and saturation current parameters,
 * which NotMapped keeps out of the database mapping. The constructor flags the device as
 * deprecated and lays out a triangle-and-bar outline in body-relative fractions. It then places
 * the pins in grid units and assigns the default branch scopes.
 */
using Renbevia.Data.Model.Electrical.Semiconductors;
using Renbevia.Data.Thermal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Electrical.Semiconductors
{
    public class Diode : Device
    {
        /// <summary>
        /// The setter discards assignments, so the library name stays fixed.
        /// </summary>
        public override string LibraryItemName { get => "Diode (Obsolete)"; set { } }

        [Category("General")]
        [DisplayName("Vt - Thermal Voltage [V]")]
        [Description("Diode thermal voltage, in V")]
        [NotMapped]
        public DoubleParameter Vt { get; set; } = 0.026;

        [Category("General")]
        [DisplayName("Is - Saturation Current [A]")]
        [Description("Diode reverse bias saturation current, in A")]
        [NotMapped]
        public DoubleParameter Is { get; set; } = 1e-12;

        public Diode() : base()
        {
            Deprecated = true;
            UnrotatedHeight = 2;
            UnrotatedWidth = 6;

            // Shape points are fractions of the body: pw = 0.35 puts the triangle base at 2.1 of 6
            // units, hh = 0.8 makes it span Y 0.1 to 0.9, and tw = 0.65 puts the apex and the
            // cathode bar at 3.9 units.
            float pw = 0.35f;        //# pin width
            float hh = 0.8f;         //# height of the triangle
            float tw = 0.65f;      //# x of the right triangle
            PointF p1 = new() { X = 0, Y = 0.5f };
            PointF p2 = new() { X = pw, Y = 0.5f };
            PointF p3 = new() { X = pw, Y = 0.5f + hh / 2 };
            PointF p4 = new() { X = pw, Y = 0.5f - hh / 2 };
            PointF p5 = new() { X = tw, Y = 0.5f };
            PointF p6 = new() { X = tw, Y = 0.5f + hh / 2 };
            PointF p7 = new() { X = tw, Y = 0.5f - hh / 2 };
            PointF p8 = new() { X = 1, Y = 0.5f };
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(p1, p2, this),
                new DeviceSegmentShape(p3, p4, this),
                new DeviceSegmentShape(p4, p5, this),
                new DeviceSegmentShape(p3, p5, this),

                new DeviceSegmentShape(p7, p6, this),

                new DeviceSegmentShape(p5, p8, this),

                new DeviceTextShape(new PointF(){ X = 0.5f, Y =1.2f }, 3, () => { return Name; }, this, 0.65f)
            };

            // Pins use grid units rather than fractions. UnrotatedHeight / 2 = 1 puts both pins on
            // the same midline as the leads drawn at Y = 0.5.
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, UnrotatedHeight/2, SignalType.Electrical, "Anode", Direction.West, this),
                new DevicePin(UnrotatedWidth, UnrotatedHeight/2, SignalType.Electrical, "Cathode", Direction.East, this)
            };
            SetColors(SignalType.Electrical);

            Scopes = Scope.BranchDeviceScopes();
        }

        /// <summary>
        /// Anode and Cathode read Pins by position, so reordering the list would swap them.
        /// </summary>
        public Pin Anode
        {
            get
            {
                return Pins[0];
            }
        }

        public Pin Cathode
        {
            get
            {
                return Pins[1];
            }
        }

        public override ModelType ModelType => ModelType.DiodeType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override string Prefix { get; set; } = "D";
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override List<Scope> Scopes { get; set; }
    }
}
