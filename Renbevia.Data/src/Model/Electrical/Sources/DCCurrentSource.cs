/*
 * Defines a fixed-value current source whose Current parameter appears in the property grid and in
 * the label. The symbol is a circle with an upward arrow, and the device has two electrical pins.
 * Construction follows a set order: size, shapes, pins and colors. Then the arrow head is added
 * with explicit colors, and the branch scopes are assigned last.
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
    public class DCCurrentSource : Device
    {
        public override string LibraryItemName
        {
            get => "DC Current Source";
            set { }
        }
        public override string Prefix { get; set; } = "DC";


        /// <summary>
        /// NotMapped keeps Current out of the Entity Framework mapping. The default of 10 depends
        /// on DoubleParameter converting from a number.
        /// </summary>
        [Category("General")]
        [DisplayName("Current [A]")]
        [Description("Source current, in A")]
        [NotMapped]
        public DoubleParameter Current { get; set; } = 10;

        public override ModelType ModelType
        {
            get
            {
                return ModelType.DCCurrentSourceType;
            }
        }

        public DCCurrentSource()
        {
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;

            // The tip is at (0.5, 0.37), the head base spans x 0.45 to 0.55 at y 0.42, and the
            // shaft runs down to y 0.63. The shaft and head share BranchCurrentPeak, so they meet.
            PointF BranchCurrentPeak = new PointF(0.5f, 0.37f);
            PointF BranchCurrentSelectL = new PointF(0.45f, 0.42f);
            PointF BranchCurrentSelectR = new PointF(0.55f, 0.42f);
            PointF BranchCurrentPeakBottom = new PointF(0.5f, 0.63f);

            // The label delegate reads Name and Current each time it is evaluated, so it follows
            // edits. It prints them on two lines at x 1.15, past the right edge of the body.
            Shapes = new List<IDeviceShape>
            {
                // Input 1
                new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),

                // Input 2
                new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),


                // Root ellipse
                new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),

                new DeviceSegmentShape(BranchCurrentPeak, BranchCurrentPeakBottom, this),

                new DeviceTextShape(new PointF {X=1.15f,Y=0.5f }, 3, ()=>Name + "\n" + Current + "A", this, 0.65f),
            };

            // P at (2, 0) and N at (2, 8); the P and N properties read them by index.
            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth / 2, 0,                SignalType.Electrical, "P", Direction.North,   this),
                new DevicePin(UnrotatedWidth / 2,UnrotatedHeight,   SignalType.Electrical, "N", Direction.South,    this)
            };

            SetColors(SignalType.Electrical);
            // The head is added after SetColors with its own fill and stroke, so it is drawn solid
            // rather than as an outline.
            Shapes.Add(new DeviceTriangleShape(BranchCurrentPeak, BranchCurrentSelectL, BranchCurrentSelectR, this) { FillColor = DefaultColors.ElectricalDevice, StrokeColor = DefaultColors.ElectricalDevice });
            Scopes = Scope.BranchDeviceScopes();
        }

        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];


        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }
    }
}
