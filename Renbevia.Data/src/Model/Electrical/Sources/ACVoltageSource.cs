/*
 * Defines the AC voltage source as a schematic device with a fixed library name and type tag,
 * three editable wave parameters, and a constructor that builds its symbol. The constructor sets
 * the unrotated size first, because the arc radii and both pin positions are computed from it. It
 * then builds the shapes and pins, applies colors, adds a positive-pin marker and assigns the
 * branch scopes.
 */
using Renbevia.Data;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Sources
{
    public class ACVoltageSource : Device
    {
        public override string LibraryItemName
        {
            get => "AC Voltage Source";
            // The setter discards any value, so the library name always reads as the fixed text
            // above.
            set { }
        }
        public override string Prefix { get; set; } = "AC";


        /// <summary>
        /// Category, DisplayName and Description drive property-grid display, and NotMapped keeps
        /// each wave parameter out of the Entity Framework mapping. Each default depends on
        /// DoubleParameter converting from a plain number.
        /// </summary>
        [Category("General")]
        [DisplayName("Frequency [Hz]")]
        [Description("Frequency value, in Hz")]
        [NotMapped]
        public DoubleParameter Frequency { get; set; } = 50;

        [Category("General")]
        [DisplayName("Amplitude [V]")]
        [Description("Amplitude value, in V")]
        [NotMapped]
        public DoubleParameter Amplitude { get; set; } = 10;


        [Category("General")]
        [DisplayName("Phase [Degree]")]
        [Description("Phase at t=0, in °")]
        [NotMapped]
        public DoubleParameter Phase { get; set; } = 0;


        public override ModelType ModelType
        {
            get
            {
                return ModelType.ACVoltageSourceType;
            }
        }

        public ACVoltageSource()
        {
            // Size comes first because the arc radii and pin positions below read UnrotatedWidth
            // and UnrotatedHeight.
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;

            // Shape coordinates are fractions of the body. The circle spans y 0.5 ± 0.2 = 0.3 to
            // 0.7, so the leads end exactly at its edge. Its radii are 0.4 × 4 = 1.6 and 0.2 × 8 =
            // 1.6 units, so it is round. Each arc has a chord of 0.18 and an x radius of 0.09, so
            // it is a half circle. The y radius 0.09 × 4 / 8 gives 0.36 units, the same as the x
            // radius. The opposite directions make the halves bow opposite ways, like one wave
            // period. The label delegate reads Name and Amplitude whenever it is evaluated.
            Shapes = new List<IDeviceShape>
            {
                // Input 1
                new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),

                // Input 2
                new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),


               // Root ellipse
                new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),

                new DeviceArcShape(0.32, 0.5,    0.5, 0.5,    0.09, 0.09 * UnrotatedWidth / UnrotatedHeight,    0,  ArcSegmentShape.Direction.ClockWise,    ArcSegmentShape.Size.Small, this),

                new DeviceArcShape(0.5, 0.5,    0.68, 0.5,    0.09, 0.09 * UnrotatedWidth / UnrotatedHeight,    0,  ArcSegmentShape.Direction.CounterClockWise,    ArcSegmentShape.Size.Small, this),

                new DeviceTextShape(new PointF {X=1.15f, Y=0.5f}, 3, () => Name + "\n" + Amplitude + "V", this, 0.65f)
            };

            // Pins use body units, not fractions: P is at (2, 0) and N at (2, 8). The P and N
            // properties index this list, so the order must stay P, then N.
            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth / 2, 0,                     SignalType.Electrical, "P", Direction.North,   this),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "N", Direction.South,    this)
            };

            SetColors(SignalType.Electrical);
            // Marks the top pin as positive with a flag just right of the upper lead.
            AddPositivePinFlag(new PointF(0.625f, 0.05f), SignalType.Electrical);

            Scopes = Scope.BranchDeviceScopes();
        }

        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];


        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }
    }
}
