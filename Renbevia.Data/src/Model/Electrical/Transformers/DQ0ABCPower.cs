/*
 * Describes a deprecated DQ0 to ABC transformation device that mirrors ABCDQ0Power. D, Q and Zero
 * enter on the west side, A, B and C leave on the east, and theta sits at the bottom as an
 * electrical pin. The constructor flags the device, sets an 8 by 8 body, then builds the shapes
 * and pins in the same order that the accessors index them. There are no parameters, and the scope
 * list is empty.
 */
using System.Collections.Generic;
using Renbevia.Data.Drawing;

namespace Renbevia.Data.Model.Electrical.Transformers
{
    public partial class DQ0ABCPower : Device
    {
        public override string LibraryItemName 
        {
            // Assignments to the name are dropped by the empty setter.
            get { return "DQ0 to ABC Transformation (voltage source)"; }
            set {}
        }

        /// <summary>
        /// This is the inverse counterpart of the model type used by ABCDQ0Power.
        /// </summary>
        public override ModelType ModelType => ModelType.InverseParkTransformPowerType;

        #region Pins

        /// <summary>
        /// Indices 0 to 2 are the west-side D, Q, Zero pins and 3 to 5 the east-side A, B, C pins,
        /// the reverse of ABCDQ0Power. Code that maps pins by index must not assume the two devices
        /// line up.
        /// </summary>
        public DevicePin D => Pins[0];
        public DevicePin Q => Pins[1];
        public DevicePin Zero => Pins[2];
        public DevicePin A => Pins[3];
        public DevicePin B => Pins[4];
        public DevicePin C => Pins[5];
        public DevicePin Theta => Pins[6];

        public override string Prefix { get; set; } = "T";

        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

        #endregion

        #region Appearance

        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        // Scopes
        public override List<Scope> Scopes { get; set; }
        
        protected override List<ParameterBase> GetParameters()
        {
            // The list is empty: this device exposes no parameters.
            return [];
        }

        #endregion

        public DQ0ABCPower()
        {
            // As in ABCDQ0Power, both flags are set before any geometry.
            Deprecated = true;
            SubcircuitInSolver = true;
            // Appearance
            UnrotatedHeight = 8;
            // The sizes come before Pins, which reads them. Pin D at (0, 2) matches the left lead
            // at y 0.25 (2 of 8), and pin A at (8, 2) matches the right lead from x 0.9 to 1.
            UnrotatedWidth = 8;
            // The shape order mirrors the pins: three leads on the left, three on the right, then
            // the theta lead seventh.
            Shapes = new List<IDeviceShape>()
            {
                //D Pin
                new DeviceSegmentShape(0, 0.1, 0.25, 0.25, this),

                //Q Pin
                new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),

                //Zero Pin
                new DeviceSegmentShape(0, 0.1, 0.75, 0.75, this),

                //A Pin
                new DeviceSegmentShape(0.9, 1, 0.25, 0.25, this),

                //B Pin
                new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),

                //C Pin
                new DeviceSegmentShape(0.9, 1, 0.75, 0.75, this),

                //Theta Pin
                new DeviceSegmentShape(0.5, 0.5, 0.9, 1, this),

                new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),

                new DeviceTextShape((0.5, 0.5), 2.0f, "DQ0 to \n ABC", this, 0.65f),

                new DeviceTextShape((0.15, 0.25), 0.5f, "d", this, 0.65f),
                new DeviceTextShape((0.15, 0.5), 0.5f, "q", this, 0.65f),
                new DeviceTextShape((0.15, 0.75), 0.5f, "0", this, 0.65f),

                new DeviceTextShape((0.85, 0.25), 0.5f, "a", this, 0.65f),
                new DeviceTextShape((0.85, 0.5), 0.5f, "b", this, 0.65f),
                new DeviceTextShape((0.85, 0.75), 0.5f, "c", this, 0.65f),

                new DeviceTextShape((0.5, 0.8), 0.5f, "θ", this, 0.65f),

            };

            // Pins
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 2, SignalType.Electrical, "D", Direction.West, this, 1),
                new DevicePin(0, 4, SignalType.Electrical, "Q", Direction.West, this, 1),
                new DevicePin(0, 6, SignalType.Electrical, "Zero", Direction.West, this, 1),

                new DevicePin(UnrotatedWidth, 2, SignalType.Electrical, "A", Direction.East, this, 1),
                new DevicePin(UnrotatedWidth, 4, SignalType.Electrical, "B", Direction.East, this, 1),
                new DevicePin(UnrotatedWidth, 6, SignalType.Electrical, "C", Direction.East, this, 1),

                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "Theta", Direction.South, this, 1),
            };

            //Parameters
            Name.set_display_attributes(true, 3, -1, 2, 1);

            // A single electrical color is applied, since every pin, including theta, is
            // electrical here.
            SetColors(SignalType.Electrical);

            //Scopes
            Scopes = new List<Scope>();
        }
    }
}
