/*
 * Defines the ground symbol: a 2 × 2 device with one pin on top and no scopes. Scopes starts as an
 * empty list, and the constructor never replaces it.
 */
using Renbevia.Data;
using Renbevia.Drawing;
using Renbevia.Data.Drawing;
using System.Collections.Generic;

namespace Renbevia.Data.Model.Electrical.Sources
{
    public class Ground : Device
    {
        public override string LibraryItemName
        {
            get => "Ground";
            set { }
        }
        public override string Prefix { get; set; } = "Ground";
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        public override ModelType ModelType
        {
            get
            {
                return ModelType.GroundType;
            }
        }

        public Ground()
        {
            UnrotatedHeight = 2;
            UnrotatedWidth = 2;

            // Bar widths are body fractions that narrow downward. Centred on x 0.5, the bars run
            // 0.1 to 0.9, 0.25 to 0.75 and 0.4 to 0.6.
            var w = 0.8;
            var w1 = 0.5;
            var w2 = 0.2;


            // The stem drops from the pin at y 0 to the widest bar at y 0.5. The other bars sit at
            // y 0.66 and 0.84.
            Shapes = new List<IDeviceShape>
            {
                // Peak
                new DeviceSegmentShape(0.5, 0.5,  0, 0.5, this),

                // Segment 1
                new DeviceSegmentShape(0.5 - w/2, 0.5 + w/2,  0.5, 0.5, this),

                // Segment 2
                new DeviceSegmentShape(0.5 - w1 / 2, 0.5 + w1 / 2,  0.66, 0.66, this),

                // Segment 3
                new DeviceSegmentShape(0.5 - w2 / 2, 0.5 + w2 / 2,  0.84, 0.84, this),



            };

            // The single pin sits at (1, 0), the middle of the top edge, and the Pin property
            // reads it as entry 0.
            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth / 2, 0, SignalType.Electrical, "G", Direction.North,   this),
            };

            SetColors(SignalType.Electrical);
        }

        public DevicePin Pin => Pins[0];


        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }


    }
}
