/*
 * Models a schematic device that stores an expression string and counts of voltage and current
 * variables, and draws a diamond source symbol whose size and pins follow those counts. A change
 * to either count goes through NumberOfVariablesUpdated, which drops unparsable values, clamps
 * negatives to zero and calls UpdateShape. UpdateShape sizes the box, rebuilds the P and N pins
 * and the diamond, then uses PinDistribution to space V pins down the left side and paired current
 * pins down the right side, each with a lead to the diamond's edge. The constructor runs this
 * rebuild before placing parameter labels, because their rows come from UnrotatedHeight.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Drawing;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Sources
{
    public partial class NonLinearCurrentSourceGeneric : Device
    {
        #region Parameters

        /// <summary>
        /// The default "V1 + I1" refers to one voltage and one current variable, matching the
        /// default counts of 1 below; the shape code never reads this string, so editing it does
        /// not resize the symbol.
        /// </summary>
        [ObservableParameter]
        [Category("General")]
        [property: DisplayName("Expression")]
        [Description("Expression of the current")]
        [PropertyOrder(1)]
        public StringParameter expression = new StringParameter("V1 + I1");

        /// <summary>
        /// Each voltage variable becomes one left-side pin named V1, V2 and so on.
        /// </summary>
        [ObservableParameter]
        [Category("General")]
        [property: DisplayName("Number of voltage variables")]
        [Description("Number of voltage variables used in the expression (V1, V2,...)")]
        [PropertyOrder(2)]
        private IntParameter numberOfVoltageVariables = new IntParameter(1);

        /// <summary>
        /// Each current variable becomes two right-side pins (I1p and I1n, drawn as I1+ and I1-),
        /// so the right side carries twice this many pins.
        /// </summary>
        [ObservableParameter]
        [Category("General")]
        [property: DisplayName("Number of current variables")]
        [Description("Number of current variables used in the expression (I1, I2,...)")]
        [PropertyOrder(3)]
        private IntParameter numberOfCurrentVariables = new IntParameter(1);

        #endregion

        #region Constructors

        public NonLinearCurrentSourceGeneric() : base()
        {
            // Must run before the set_display_attributes calls, which use UnrotatedHeight as row
            // positions; with the default counts the height is 8, so the expression and the two
            // counts sit at rows 7, 8 and 9. These rows are set only here and are not recomputed
            // when the counts change later.
            NumberOfVariablesUpdated();

            Name.set_display_attributes(true, -1, -1, 2, 1, "");
            Expression.set_display_attributes(false, 2, (UnrotatedHeight - 1), 4, 1, "");
            NumberOfVoltageVariables.set_display_attributes(false, 2, UnrotatedHeight, 2, 1, "");
            NumberOfCurrentVariables.set_display_attributes(false, 2, (UnrotatedHeight + 1), 2, 1, "");

            Scopes = new List<Scope>
            {
                new Scope("Source Voltage", ScopeType.BranchVoltage),
                new Scope("Source Current", ScopeType.BranchCurrent)
            };

            SetColors(SignalType.Electrical);
        }

        /// <summary>
        /// Both count handlers call this. If either count fails to parse, it returns without
        /// touching pins or shapes, so the previous symbol stays. A negative count is written back
        /// as 0 before the rebuild, so UpdateShape only sees values of 0 or more.
        /// </summary>
        protected void NumberOfVariablesUpdated()
        {
            if (!NumberOfVoltageVariables.TryParseValue(out int yNumberOfVoltageVariables)) { return; }
            if (!NumberOfCurrentVariables.TryParseValue(out int yNumberOfCurrentVariables)) { return; }

            if ((int)NumberOfVoltageVariables < 0)
            {
                NumberOfVoltageVariables.Set(0);
                yNumberOfVoltageVariables = 0;
            }
            if ((int)NumberOfCurrentVariables < 0)
            {
                NumberOfCurrentVariables.Set(0);
                yNumberOfCurrentVariables = 0;
            }

            UpdateShape();
            Footprint = null;
        }

        /// <summary>
        /// Height is twice the larger of max(voltage count, 2) and max(2 × current count, 4), and
        /// width is half of that. For example, 3 voltage and 1 current variable give max(3, 4) = 4,
        /// so the box is 8 high and 4 wide. With 5 current variables the box is 20 high and 10
        /// wide. The floors keep the box at least 8 by 4 even with zero variables.
        /// </summary>
        private void UpdateShape()
        {
            if (!NumberOfVoltageVariables.TryParseValue(out int yNumberOfVoltageVariables)) { return; }
            if (!NumberOfCurrentVariables.TryParseValue(out int yNumberOfCurrentVariables)) { return; }

            int yPinNumberInput = yNumberOfVoltageVariables;
            int yPinNumberOutput = yNumberOfCurrentVariables * 2;

            int yShapeSizePinNumberInput = Math.Max(yPinNumberInput, 2);
            int yShapeSizePinNumberOutput = Math.Max(yPinNumberOutput, 4);
            int ySize = 2 * Math.Max(yShapeSizePinNumberInput, yShapeSizePinNumberOutput);

            UnrotatedHeight = ySize;
            UnrotatedWidth = ySize / 2;
            Footprint = null;

            // Pins is cleared in place and P and N are always added first, so the P and N
            // properties (indexes 0 and 1) stay valid; V pins follow, then the current pairs.
            Pins.Clear();
            Pins.Add(new DevicePin(UnrotatedWidth / 2, 0, SignalType.Electrical, "P", Direction.North, this));
            Pins.Add(new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "N", Direction.South, this));

            // Shape points are fractions of the box. The diamond's top and bottom vertices sit one
            // grid unit inside the box (1/ySize and (ySize-1)/ySize), and the two vertical leads
            // bridge that gap to pins P and N on the box edges.
            PointF yControlSourceLine10Point1 = new PointF(0.5f, 1f / ySize);
            PointF yControlSourceLine10Point2 = new PointF(1f, 0.5f);
            PointF yControlSourceLine1PointM = new PointF(0.5f, (float)(ySize - 1) / ySize);
            PointF yControlSourceLine3Point2 = new PointF(0f, 0.5f);
            PointF yControlSourceLine4Point2 = new PointF(0.5f, 0f);
            PointF yControlSourceLine6Point2 = new PointF(0.5f, 1f);

            // Unlike Pins, Shapes is replaced with a new list rather than cleared.
            Shapes = new List<IDeviceShape>
            {
                // Main Diamond Shape
                new DeviceSegmentShape(yControlSourceLine10Point1, yControlSourceLine10Point2, this),
                new DeviceSegmentShape(yControlSourceLine10Point2, yControlSourceLine1PointM, this),
                new DeviceSegmentShape(yControlSourceLine1PointM, yControlSourceLine3Point2, this),
                new DeviceSegmentShape(yControlSourceLine3Point2, yControlSourceLine10Point1, this),
                new DeviceSegmentShape(yControlSourceLine10Point1, yControlSourceLine4Point2, this),
                new DeviceSegmentShape(yControlSourceLine1PointM, yControlSourceLine6Point2, this),
                 // Control
                new DeviceTextShape(new PointF(0.5f, 0.25f), 3f, "+", this, .65f),
                new DeviceTextShape(new PointF(0.5f, 0.75f), 3f, "-", this, .65f),
                new DeviceTextShape(new PointF(0.5f, 0.5f), 5f, "i=f(x)", this, .65f),
            };

            (int yCursor, int yDelta) = PinDistribution(ySize, yPinNumberInput);
            // With zero voltage variables this loop never runs, so the spacing just computed is
            // not used. With three variables in a box 8 high, the pins land on rows 2, 4 and 6.
            for (int i = 0; i < yPinNumberInput; i++)
            {
                // Converts the pin's grid row to a fraction of the height so it matches the shape
                // coordinates.
                float yJunction = (float)yCursor / (float)UnrotatedHeight;
                PointF yPoint1 = new PointF(0f, yJunction);
                float yX2;
                // yX2 is where the horizontal at yJunction meets the diamond's left edge. The
                // upper half interpolates from the top vertex (0.5, 1/ySize) to the left vertex
                // (0, 0.5); the lower half runs from the left vertex to the bottom vertex. With
                // ySize 8 and yJunction 0.25: 0.5 - 0.5/0.375 × 0.125 ≈ 0.333. A pin at exactly
                // 0.5 gets a zero-length lead at the left vertex.
                if (yJunction < 0.5)
                {
                    yX2 = -0.5f / (0.5f - 1f / ySize) * (yJunction - 1f / ySize) + 0.5f;
                }
                else
                {
                    yX2 = 0.5f / ((float)(ySize - 1) / ySize - 0.5f) * (yJunction - 0.5f);
                }
                PointF yPoint2 = new PointF(yX2, yJunction);
                Shapes.Add(new DeviceSegmentShape(yPoint1, yPoint2, this));

                SignalType ySignalType = SignalType.Electrical;
                string yName = $"V{i + 1}";
                Pins.Add(new DevicePin(0, yCursor, ySignalType, yName, Direction.West, this));
                // The label sits just outside the left edge, raised by half a grid unit plus 0.05
                // above the pin.
                Shapes.Add(new DeviceTextShape(new PointF(-0.05f, yJunction - 1f / (2f * ySize) - 0.05f), 3f, yName, this, .65f));

                yCursor += yDelta;
            }

            (yCursor, yDelta) = PinDistribution(ySize, yPinNumberOutput);
            int yCount = 1;
            // Steps by 2 because each current variable takes two consecutive distributed
            // positions, p then n, while yCount numbers the pairs. For one variable in a box 8
            // high, PinDistribution(8, 2) gives start 2 and step 4, so I1p is at 2 and I1n at 6.
            for (int i = 0; i < yPinNumberOutput; i += 2)
            {
                float yJunction = (float)yCursor / (float)UnrotatedHeight;

                PointF yPoint1 = new PointF(1, yJunction);

                float yX2;
                // Mirrors the left-side formula onto the right edge: x rises from 0.5 toward 1
                // above the middle and falls back below it. With ySize 8 and yJunction 0.75: 1 -
                // 0.5 × 0.25/0.375 ≈ 0.667.
                if (yJunction < 0.5)
                {
                    yX2 = 0.5f / (0.5f - 1f / ySize) * (yJunction - 1f / ySize) + 0.5f;
                }
                else
                {
                    yX2 = -0.5f / ((float)(ySize - 1) / ySize - 0.5f) * (yJunction - 0.5f) + 1;
                }
                PointF yPoint2 = new PointF(yX2, yJunction);
                Shapes.Add(new DeviceSegmentShape(yPoint1, yPoint2, this));

                SignalType ySignalType = SignalType.Electrical;
                string yName = $"I{yCount}";
                // The pin name uses a p/n suffix while the drawn label shows + or - instead.
                Pins.Add(new DevicePin(UnrotatedWidth, yCursor, ySignalType, yName + "p", Direction.East, this));
                Shapes.Add(new DeviceTextShape(new PointF(1.05f, yJunction - 1f / (2f * ySize) - 0.05f), 3f, yName + "+", this, .65f));
                yCursor += yDelta;

                // The second pin of the pair takes the next distributed position and repeats the
                // same edge calculation.
                yJunction = (float)yCursor / (float)UnrotatedHeight;

                PointF yPoint3 = new PointF(1, yJunction);

                float yX3;
                if (yJunction < 0.5)
                {
                    yX3 = 0.5f / (0.5f - 1f / ySize) * (yJunction - 1f / ySize) + 0.5f;
                }
                else
                {
                    yX3 = -0.5f / ((float)(ySize - 1) / ySize - 0.5f) * (yJunction - 0.5f) + 1;
                }
                PointF yPoint4 = new PointF(yX3, yJunction);
                Shapes.Add(new DeviceSegmentShape(yPoint3, yPoint4, this));
                Pins.Add(new DevicePin(UnrotatedWidth, yCursor, ySignalType, yName + "n", Direction.East, this));
                Shapes.Add(new DeviceTextShape(new PointF(1.05f, yJunction - 1f / (2f * ySize) - 0.05f), 3f, yName + "-", this, .65f));

                yCursor += yDelta;
                yCount++;
            }

            SetColors(SignalType.Electrical);
            Footprint = null;
        }

        /// <summary>
        /// Spacing is floor(size/n), and the start centers the n-1 gaps: (size - delta × (n-1))/2
        /// with integer division. For example, (8, 1) gives delta 8 and start 4; (12, 5) gives
        /// delta 2, used 8 and start 2, so rows 2 to 10. When n is 0, neither caller's loop runs.
        /// </summary>
        private (int Cursor, int Delta) PinDistribution(int size, int numberOfPins)
        {
            int yMargin = 0;
            int ySpan = size - yMargin;

            int yDelta = (int)Math.Floor((double)ySpan / numberOfPins);
            int yUsed = yDelta * (numberOfPins - 1);

            return (yMargin + (ySpan - yUsed) / 2, yDelta);
        }

        /// <summary>
        /// Both count hooks route to the same rebuild, so changing either count recreates every pin
        /// and shape.
        /// </summary>
        partial void OnNumberOfCurrentVariablesParameterChanged(IntParameter value)
        {
            NumberOfVariablesUpdated();
        }

        partial void OnNumberOfVoltageVariablesParameterChanged(IntParameter value)
        {
            NumberOfVariablesUpdated();
        }

        #endregion

        #region Properties

        public override string Prefix { get; set; } = "I";
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        #endregion

        #region ToJson

        /// <summary>
        /// Returns the three parameters in the same order as their PropertyOrder values.
        /// </summary>
        protected override List<ParameterBase> GetParameters()
        {


            return new List<ParameterBase>
            {
                Expression,
                NumberOfVoltageVariables,
                NumberOfCurrentVariables,
            };
        }

        #endregion

        public override ModelType ModelType => ModelType.NonLinearCurrentSourceGenericType;

        /// <summary>
        /// These depend on UpdateShape always adding P and N first.
        /// </summary>
        public Pin P => Pins[0];
        public Pin N => Pins[1];
        /// <summary>
        /// The setter discards its value, so the library name stays fixed.
        /// </summary>
        public override string LibraryItemName { get => "Nonlinear Current Source (Generic)"; set { } }
    }
}
