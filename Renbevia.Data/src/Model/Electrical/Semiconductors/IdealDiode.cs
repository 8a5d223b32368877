/*
 * Describes the library's "Diode": a thermal device with the same triangle-and-bar outline as the
 * obsolete diode, and two editable parameters, a resistance Rd and a forward voltage Vf, both
 * starting at zero. The constructor fixes a 6×2 body and builds the outline in body-relative
 * fractions. It places the anode and cathode pins in grid units at mid-height, colors the shapes
 * and assigns the default branch scopes. The losses pin's location and direction come from the
 * overrides at the end.
 */
using Renbevia.Data.Thermal;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Electrical.Semiconductors
{
    public class IdealDiode : ThermalDevice
    {
        public override string LibraryItemName
        {
            get => "Diode"; set { }
        }

        /// <summary>
        /// PropertyOrder 0 and 1 list Rd before Vf in the property grid.
        /// </summary>
        [Category("Resistance")]
        [DisplayName("Rd [Ohm]")]
        [Description("Diode Resistance value, in Ohm")]
        [PropertyOrder(0)]
        [NotMapped]
        public DoubleParameter Rd { get; set; } = 0.0;

        [Category("Voltage")]
        [DisplayName("Forward Voltage [V]")]
        [Description("Diode Forward Voltage, in V")]
        [PropertyOrder(1)]
        [NotMapped]
        public DoubleParameter Vf { get; set; } = 0.0;

        public IdealDiode() : base()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 6;

            // With a 6-unit width, pw = 0.35 puts the triangle base at 2.1 units and tw = 0.65
            // puts the apex and bar at 3.9 units. hh = 0.8 spans Y 0.1 to 0.9 of the 2-unit
            // height.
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

            Pins = new List<DevicePin>()
            {
                new DevicePin(0, UnrotatedHeight/2, SignalType.Electrical, "Anode", Direction.West, this),
                new DevicePin(UnrotatedWidth, UnrotatedHeight/2, SignalType.Electrical, "Cathode", Direction.East, this)
            };
            SetColors(SignalType.Electrical);

            Scopes = Scope.BranchDeviceScopes();
        }

        /// <summary>
        /// Anode and Cathode depend on the order of Pins set in the constructor.
        /// </summary>
        public DevicePin Anode
        {
            get
            {
                return Pins[0];
            }
        }

        public DevicePin Cathode
        {
            get
            {
                return Pins[1];
            }
        }

        public override ModelType ModelType => ModelType.IdealDiodeType;
        public override IList<DevicePin> Pins { get; protected set; }
        public override string Prefix { get; set; } = "D";
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override List<Scope> Scopes { get; set; }
        /// <summary>
        /// The losses pin sits at grid point (5, 0) on the top edge, one unit in from the cathode
        /// end, and faces north.
        /// </summary>
        protected override PointI LossesPinLocation => (5, 0);
        protected override Direction LossesPinDirection => Direction.North;
    }
}
