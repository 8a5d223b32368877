/*
 * Defines the AC current source device: three sinusoid parameters with defaults of 50 Hz, 10 A and
 * 0°, and a constructor that lays out its symbol, two electrical pins and the branch scopes in a 4
 * by 8 box. Shape coordinates are fractions of that box, while pin positions are in grid units.
 */
using Renbevia.Data;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Sources
{
    public class ACCurrentSource : Device
    {
        /// <summary>
        /// The setter discards its value, so the library name cannot change.
        /// </summary>
        public override string LibraryItemName
        {
            get => "AC Current Source";
            set { }
        }
        public override string Prefix { get; set; } = "AC";


        /// <summary>
        /// NotMapped keeps these parameter objects out of the project database, whose context
        /// stores only the Named* parameters.
        /// </summary>
        [Category("General")]
        [DisplayName("Frequency [Hz]")]
        [Description("Frequency value, in Hz")]
        [NotMapped]
        public DoubleParameter Frequency { get; set; } = 50;

        [Category("General")]
        [DisplayName("Amplitude [A]")]
        [Description("Amplitude value, in A")]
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
                return ModelType.ACCurrentSourceType;
            }
        }

        /// <summary>
        /// Same 4 by 8 box and sine symbol as the AC voltage source; the current arrow beside the
        /// P lead points up, toward P.
        /// </summary>
        public ACCurrentSource()
        {
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;

            // The arrow runs beside the P lead from y 0.18 up to its tip at 0.05.
            PointF arrowTip = new PointF(0.625f, 0.05f);
            // The arrowhead base sits at y 0.08 and runs from x 0.58 to 0.67, centred on the stem
            // at x 0.625.
            PointF arrowHeadLeft = new PointF(0.58f, 0.08f);
            PointF arrowHeadRight = new PointF(0.67f, 0.08f);
            PointF arrowEnd = new PointF(0.625f, 0.18f);

            // The arc heights are scaled by width over height, 0.09 * 4 / 8 = 0.045, so both radii
            // come to 0.36 grid units and the humps stay round. The label is a lambda, so it shows
            // the current Name and Amplitude.
            Shapes = new List<IDeviceShape>
            {
                // Input 1
                new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),

                // Input 2
                new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),


               // Root ellipse
                new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),

                // Sine: first hump up, then down.
                new DeviceArcShape(0.32, 0.5,    0.5, 0.5,    0.09, 0.09 * UnrotatedWidth / UnrotatedHeight,    0,  ArcSegmentShape.Direction.ClockWise,    ArcSegmentShape.Size.Small, this),

                new DeviceArcShape(0.5, 0.5,    0.68, 0.5,    0.09, 0.09 * UnrotatedWidth / UnrotatedHeight,    0,  ArcSegmentShape.Direction.CounterClockWise,    ArcSegmentShape.Size.Small, this),

                new DeviceSegmentShape(arrowTip, arrowEnd, this),

                new DeviceTextShape(new PointF {X=1.15f, Y=0.5f}, 3, () => Name + "\n" + Amplitude + "A", this, 0.65f)
            };

            // P sits at (2, 0) and N at (2, 8), the outer ends of the two leads, and the P and N
            // properties below rely on this order.
            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth / 2, 0,                     SignalType.Electrical, "P", Direction.North,   this),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "N", Direction.South,    this)
            };

            SetColors(SignalType.Electrical);
            // A filled triangle whose tip is shared with the stem, closing the arrow toward P.
            Shapes.Add(new DeviceTriangleShape(arrowTip, arrowHeadLeft, arrowHeadRight, this) { FillColor = DefaultColors.ElectricalDevice, StrokeColor = DefaultColors.ElectricalDevice });

            Scopes = Scope.BranchDeviceScopes();
        }

        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];


        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }
    }
}
