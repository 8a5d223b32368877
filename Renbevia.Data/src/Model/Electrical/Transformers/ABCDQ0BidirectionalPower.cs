/*
 * Describes a schematic device that converts between three-phase ABC quantities and the DQ0 frame,
 * taking the angle theta on a control input. The constructor fixes an 8 by 8 body, then builds the
 * drawing shapes, the seven pins and thirteen scopes: voltage and current for each of the six
 * electrical pins, plus the theta value. The named pin properties only index into Pins, so the
 * order of that list is part of the contract. Shapes are placed in fractions of the body and pins
 * in grid units, and the single Mode parameter, returned by GetParameters, selects the
 * normalization.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Renbevia.Data.Drawing;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Electrical.Transformers
{
    public partial class ABCDQ0BidirectionalPower : Device
    {
        /// <summary>
        /// The setter discards any value, so the library name stays fixed whatever is assigned.
        /// </summary>
        public override string LibraryItemName 
        {
            get { return "ABC DQ0 Transformation (power)"; }
            set {}
        }

        public override ModelType ModelType => ModelType.ABCDQ0BidirectionalPowerType;

        #region Pins

        /// <summary>
        /// Each accessor reads a fixed index, so these must stay in step with the constructor's
        /// Pins list: A, B, C on the west side at indices 0 to 2, D, Q, Zero on the east at 3 to 5,
        /// and Theta at the bottom at 6.
        /// </summary>
        public DevicePin A=> Pins[0];
        public DevicePin B => Pins[1];
        public DevicePin C => Pins[2];
        public DevicePin D => Pins[3];
        public DevicePin Q => Pins[4];
        public DevicePin Zero => Pins[5];
        public DevicePin Theta => Pins[6];

        public override string Prefix { get; set; } = "PARK";

        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

        #endregion

        #region Appearance

        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        #endregion

        // Scopes
        public override List<Scope> Scopes { get; set; }
        
        /// <summary>
        /// Mode is the only parameter this device returns.
        /// </summary>
        protected override List<ParameterBase> GetParameters()
        {
            return [
                Mode
            ];
        }

        [Category("General")]
        [property: DisplayName("Mode")]
        [Description("Selects the Park transform normalization. Power Invariant conserves instantaneous power directly; Voltage Invariant preserves phase amplitude.")]
        [PropertyOrder(1)]
        [ObservableParameter]
        private ParkTransformModeParameter mode = (ParkTransformModeParameter)ParkTransformModeType.PowerInvariant;

        public ABCDQ0BidirectionalPower()
        {
            // Appearance
            UnrotatedHeight = 8;
            // Both sizes must be set before Pins is built, because the east and bottom pin
            // positions are computed from them. For example, Theta sits at (UnrotatedWidth / 2,
            // UnrotatedHeight) = (4, 8), which meets the segment drawn at x 0.5 from y 0.9 to 1.
            UnrotatedWidth = 8;
            // Shape coordinates are fractions of the body. The A lead runs from x 0 to 0.1 at y
            // 0.25, and on the 8-unit height that is grid row 2, where pin A is placed.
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
                
                new DeviceTextShape((0.5, 0.5), 2.0f, "ABC/DQ0", this, 0.65f),
                
                new DeviceTextShape((0.15, 0.25), 0.5f, "a", this, 0.65f),
                new DeviceTextShape((0.15, 0.5), 0.5f, "b", this, 0.65f),
                new DeviceTextShape((0.15, 0.75), 0.5f, "c", this, 0.65f),
                
                new DeviceTextShape((0.85, 0.25), 0.5f, "d", this, 0.65f),
                new DeviceTextShape((0.85, 0.5), 0.5f, "q", this, 0.65f),
                new DeviceTextShape((0.85, 0.75), 0.5f, "0", this, 0.65f),
                
                new DeviceTextShape((0.5, 0.8), 0.5f, "theta", this, 0.65f),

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

                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.ControlIn, "Theta", Direction.South, this, 1),
            };

            //Parameters
            Name.set_display_attributes(true, 3, -1, 2, 1);
            // Mode is given a different first flag from Name, along with its own placement values.
            Mode.set_display_attributes(false, 4, 8, 2, 1);

            SetColors(SignalType.Electrical);

            // θ pin is a control input: drawn in the control device color
            if (Shapes[6] is DeviceSegmentShape thetaShape)
            {
                // The theta lead is looked up by position, as the seventh entry in Shapes.
                // Reordering the shape list would recolor a different segment, or skip silently if
                // index 6 is no longer a segment.
                thetaShape.Color = DefaultColors.ControlDevice;
            }

            //Scopes
            Scopes = new List<Scope>()
            {
                new Scope("A - Voltage", ScopeType.BranchVoltage, false, 0),
                new Scope("A - Current", ScopeType.BranchCurrent, false, 0),

                new Scope("B - Voltage", ScopeType.BranchVoltage, false, 1),
                new Scope("B - Current", ScopeType.BranchCurrent, false, 1),

                new Scope("C - Voltage", ScopeType.BranchVoltage, false, 2),
                new Scope("C - Current", ScopeType.BranchCurrent, false, 2),

                new Scope("D - Voltage", ScopeType.BranchVoltage, false, 3),
                new Scope("D - Current", ScopeType.BranchCurrent, false, 3),

                new Scope("Q - Voltage", ScopeType.BranchVoltage, false, 4),
                new Scope("Q - Current", ScopeType.BranchCurrent, false, 4),

                new Scope("Zero - Voltage", ScopeType.BranchVoltage, false, 5),
                new Scope("Zero - Current", ScopeType.BranchCurrent, false, 5),

                new Scope("Theta", ScopeType.ControlInValue, false, 0),
            };
        }
    }
}
