/*
 * Defines a current source whose value follows a time-value table held as one matrix parameter set
 * from text. Its symbol is a circle with a stepped line inside. It has two electrical pins and a
 * positive-pin marker near the top. Apart from the library name, prefix and type tag, it is built
 * the same way as the piecewise linear voltage source.
 */
using Renbevia.Data;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.Windows.Controls.WpfPropertyGrid;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Sources
{
    public class PiecewiseLinearCurrentSource : Device
    {
        public override string LibraryItemName
        {
            get => "Piecewise Linear Current Source";
            set { }
        }
        public override string Prefix { get; set; } = "I";


        /// <summary>
        /// PropertyOrder puts this parameter first in its grid category. The default depends on
        /// DoubleMatrixParameter converting from text. In that text, ';' separates the rows and
        /// each row pairs a time with a value.
        /// </summary>
        [Category("General")]
        [DisplayName("Time-Value Matrix")]
        [Description("Time-Value Matrix")]
        [NotMapped]
        [PropertyOrder(1)]
        public DoubleMatrixParameter TimeValueMatrix { get; set; } = "[0 0; 10m 0; 11m 10; 20m 10; 21m 4; 25m 4]";


        public override ModelType ModelType
        {
            get
            {
                return ModelType.PiecewiseLinearCurrentSourceType;
            }
        }

        public PiecewiseLinearCurrentSource()
        {
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;

            // The five segments form one connected stepped path. It runs along y 0.57 from x 0.32
            // to 0.44, up to 0.43, across to 0.56, down to 0.5, then out to 0.68, all inside the
            // circle.
            Shapes = new List<IDeviceShape>
            {
                // Input 1
                new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),

                // Input 2
                new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),


              // Root ellipse
               new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),

                new DeviceSegmentShape(0.32,0.44,0.57,0.57, this),
                new DeviceSegmentShape(0.44,0.44,0.43,0.57, this),
                new DeviceSegmentShape(0.44,0.56,0.43,0.43, this),
                new DeviceSegmentShape(0.56,0.56,0.43,0.5, this),
                new DeviceSegmentShape(0.56,0.68,0.5,0.5, this),


                new DeviceTextShape(new PointF {X=1.15f,Y=0.5f }, 3, ()=>Name, this, 0.65f)
            };

            // P at (2, 0) and N at (2, 8); the P and N properties read them by index.
            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth / 2, 0,                SignalType.Electrical, "P", Direction.North,   this),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "N", Direction.South,    this)
            };

            SetColors(SignalType.Electrical);
            // Flags P as the positive pin with a marker just right of the upper lead.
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
