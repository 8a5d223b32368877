/*
 * Describes a deprecated ABC to DQ0 transformation device. It has the same 8 by 8 body and pin
 * layout as ABCDQ0BidirectionalPower, but wires theta as an electrical pin, exposes no parameters
 * and has an empty scope list. The constructor sets the flags and the size, then builds the shapes
 * and pins. The named pin properties read fixed indices of Pins.
 */
using System.Collections.Generic;
using Renbevia.Data.Drawing;

namespace Renbevia.Data.Model.Electrical.Transformers
{
    public partial class ABCDQ0Power : Device
    {
        /// <summary>
        /// The setter ignores assignments, keeping the library name constant.
        /// </summary>
        public override string LibraryItemName
        {
            get { return "ABC to DQ0 Transformation (voltage source)"; }
            set { }
        }

        /// <summary>
        /// This model type differs from the one ABCDQ0BidirectionalPower reports, even though the
        /// two devices share a pin layout.
        /// </summary>
        public override ModelType ModelType => ModelType.ParkTransformPowerType;

        // Scopes
        public override List<Scope> Scopes { get; set; }

        protected override List<ParameterBase> GetParameters()
        {
            // The list is empty, so this device contributes no editable parameters.
            return [];
        }

        #region Pins

        public DevicePin A => Pins[0];
        public DevicePin B => Pins[1];
        public DevicePin C => Pins[2];
        /// <summary>
        /// Theta is declared out of order here, but it still reads index 6, the last pin built in
        /// the constructor. A, B, C are at 0 to 2 and D, Q, Zero at 3 to 5.
        /// </summary>
        public DevicePin Theta => Pins[6];
        public DevicePin D => Pins[3];
        public DevicePin Q => Pins[4];
        public DevicePin Zero => Pins[5];

        public override string Prefix { get; set; } = "P";

        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

        #endregion

        #region Appearance

        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        #endregion

        public ABCDQ0Power()
        {
            // The device is flagged before its geometry is built; nothing else in this class reads
            // these flags.
            Deprecated = true;
            SubcircuitInSolver = true;
            // Appearance
            UnrotatedHeight = 8;
            // The sizes must precede the Pins list, which places the east pins at x =
            // UnrotatedWidth = 8 and Theta at (4, 8), under the theta segment at x 0.5.
            UnrotatedWidth = 8;
            // The "\n" in the centre label splits it over two lines. The lead segments follow pin
            // order, with the theta lead seventh.
            Shapes = new List<IDeviceShape>()
            {
                //A Pin
                new DeviceSegmentShape(0, 0.1, 0.25, 0.25, this),
                
                //B Pin
                new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
                
                //C Pin
                new DeviceSegmentShape(0, 0.1, 0.75, 0.75, this),
                
                //D Pin
                new DeviceSegmentShape(0.9, 1, 0.25, 0.25, this),
                
                //Q Pin
                new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),
                
                //Zero Pin
                new DeviceSegmentShape(0.9, 1, 0.75, 0.75, this),
                
                //Theta Pin
                new DeviceSegmentShape(0.5, 0.5, 0.9, 1, this),

                new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
                
                new DeviceTextShape((0.5, 0.5), 2.0f, "ABC to \n DQ0", this, 0.65f),
                
                new DeviceTextShape((0.15, 0.25), 0.5f, "a", this, 0.65f),
                new DeviceTextShape((0.15, 0.5), 0.5f, "b", this, 0.65f),
                new DeviceTextShape((0.15, 0.75), 0.5f, "c", this, 0.65f),
                
                new DeviceTextShape((0.85, 0.25), 0.5f, "d", this, 0.65f),
                new DeviceTextShape((0.85, 0.5), 0.5f, "q", this, 0.65f),
                new DeviceTextShape((0.85, 0.75), 0.5f, "0", this, 0.65f),
                
                new DeviceTextShape((0.5, 0.8), 0.5f, "θ", this, 0.65f),

            };

            // Pins
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 2, SignalType.Electrical, "A", Direction.West, this, 1),
                new DevicePin(0, 4, SignalType.Electrical, "B", Direction.West, this, 1),
                new DevicePin(0, 6, SignalType.Electrical, "C", Direction.West, this, 1),
                
                new DevicePin(UnrotatedWidth, 2, SignalType.Electrical, "D", Direction.East, this, 1),
                new DevicePin(UnrotatedWidth, 4, SignalType.Electrical, "Q", Direction.East, this, 1),
                new DevicePin(UnrotatedWidth, 6, SignalType.Electrical, "Zero", Direction.East, this, 1),
                
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "Theta", Direction.South, this, 1),
            };

            //Parameters
            Name.set_display_attributes(true, 3, -1, 2, 1);

            // Theta is electrical in this device, so no separate recolor of its lead follows,
            // unlike the bidirectional device.
            SetColors(SignalType.Electrical);

            //Scopes
            Scopes = new List<Scope>();
        }
    }
}
