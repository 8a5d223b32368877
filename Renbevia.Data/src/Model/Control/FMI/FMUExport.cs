/*
 * Builds a beta control block whose pins mirror the inputs and outputs of an exported FMU, with
 * the counts taken from two integer parameters. A change to either count, whether a new parameter
 * object or an edited UserValue, calls NumberOfIOsUpdated. It resizes the square block, rebuilds
 * the outline and title, and lays out FMU outputs as west-side ControlIn pins and FMU inputs as
 * east-side ControlOut pins. PinDistribution centres each column of pins vertically, and
 * SetSameNumberOfPins copies counts from another block of this type.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Drawing;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Renbevia.Data.Model.Control.FMI
{
    public partial class FMUExport : ControlDevice, IDeviceWithVariablePinNumbers
    {
        /// <summary>
        /// The setter discards assignments, so the library name is fixed.
        /// </summary>
        public override string LibraryItemName { get => "FMU (Export)"; set { } }

        /// <summary>
        /// Nothing in this class assigns or calls GenerateFMU, so it stays null until set from
        /// outside with a handler that takes the block, a target folder and the source design.
        /// </summary>
        public delegate void GenerateFMUDelegate(FMUExport device, string folderPath, Design sourceDesign);
        public GenerateFMUDelegate GenerateFMU = null;

        public override string Prefix { get; set; } = "FMU";
        public override ModelType ModelType => Data.ModelType.FMUExportType;

        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override List<Scope> Scopes { get; set; }

        /// <summary>
        /// FMUFilePath is not in this list, so it is shown in the property grid but is not one of
        /// the block's parameters. SamplingTime comes from the base class.
        /// </summary>
        protected override List<ParameterBase> GetParameters() => [NumberOfFMUInputs, NumberOfFMUOutputs, SamplingTime, DeploymentKey];

        [ObservableProperty]
        [property: DisplayName("Number of FMU Inputs")]
        [property: Description("Inputs of the FMU are outputs of this block.")]
        [property: PropertyOrder(0)]
        private IntParameter numberOfFMUInputs = 1;

        [ObservableProperty]
        [property: DisplayName("Number of FMU Outputs")]
        [property: Description("Outputs of the FMU are inputs of this block.")]
        [property: PropertyOrder(1)]
        private IntParameter numberOfFMUOutputs = 1;

        /// <summary>
        /// NotMapped keeps this path out of the DataAnnotations schema mapping.
        /// </summary>
        [NotMapped]
        [PropertyOrder(2)]
        [DisplayName("Export")]
        [Description("Select a location and build the FMU from this design.")]
        public FMUPathParameter FMUFilePath { get; set; } = "";

        [ObservableProperty]
        [property: DisplayName("Deployment key")]
        [property: Description("Optional deployment key used by FMI runtime. Leave empty to use RENBEVIA_DEPLOYMENT_KEY from environment.")]
        [property: PropertyOrder(3)]
        private StringParameter deploymentKey = "";

        public FMUExport()
        {
            Pins = new List<DevicePin>();
            Shapes = new List<IDeviceShape>();
            Scopes = new List<Scope>();
            IsBeta = true;

            // When a parameter property is assigned a new object, the
            // layout is rebuilt. A UserValue listener is also attached to the new object, so later
            // edits to it still resize the block.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "NumberOfFMUInputs")
                {
                    NumberOfIOsUpdated();
                    NumberOfFMUInputs.PropertyChanged += (a, b) =>
                    {
                        if (b.PropertyName == "UserValue") NumberOfIOsUpdated();
                    };
                }
                else if (e.PropertyName == "NumberOfFMUOutputs")
                {
                    NumberOfIOsUpdated();
                    NumberOfFMUOutputs.PropertyChanged += (c, d) =>
                    {
                        if (d.PropertyName == "UserValue") NumberOfIOsUpdated();
                    };
                }
            };
            // These listeners cover the parameter objects created by the field initialisers, which
            // the PropertyChanged handler above never sees.
            NumberOfFMUInputs.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "UserValue") NumberOfIOsUpdated();
            };
            NumberOfFMUOutputs.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "UserValue") NumberOfIOsUpdated();
            };
            // The first build must run before the display attributes below, because they read
            // UnrotatedWidth and UnrotatedHeight, which it sets. For one input and one output the
            // size is 10, so the Name column is (10 - 2) / 2 = 4. These label positions are set
            // only here and are not moved when the block later resizes.
            NumberOfIOsUpdated();

            Name.set_display_attributes(true, (UnrotatedWidth - 2) / 2, 0, 2, 1);
            NumberOfFMUInputs.set_display_attributes(false, (UnrotatedWidth - 2) / 2, UnrotatedHeight - 1, 2, 1);
            NumberOfFMUOutputs.set_display_attributes(false, (UnrotatedWidth - 2) / 2, UnrotatedHeight, 2, 1);
            SamplingTime.set_display_attributes(false, (UnrotatedWidth - 2) / 2, UnrotatedHeight + 2, 2, 1);
            DeploymentKey.set_display_attributes(false, (UnrotatedWidth - 2) / 2, UnrotatedHeight + 3, 2, 1);
        }
        /// <summary>
        /// Returns the grid row of the first pin and the step between pins, keeping two rows clear
        /// at each end and splitting the leftover space evenly. Example: size 12 with 3 pins gives
        /// space 8, spacing 2, used 4, remaining 4 and firstPin 4, so pins sit at 4, 6 and 8, with
        /// gaps of 4 above and below. With one pin at size 10, firstPin is 2 + 6 / 2 = 5, the
        /// centre.
        /// </summary>
        private (int firstPin, int verticalSpacing) PinDistribution(int size, int numberOfPins)
        {
            int additionalSpaceOnTopAndBottomInGrids = 2;
            int totalAdditionalSpaceOnTopAndBottomInGrids = 2 * additionalSpaceOnTopAndBottomInGrids;
            int totalSpaceForPins = size - totalAdditionalSpaceOnTopAndBottomInGrids;

            // Use Math.Floor to ensure spacing is a whole number
            int verticalSpacing = (int)System.Math.Floor(totalSpaceForPins / (double)numberOfPins);

            // Calculate the total height used by the pins with this spacing
            int totalHeightUsedByPins = verticalSpacing * (numberOfPins - 1);

            // Calculate the remaining space that needs to be distributed at the top and bottom
            int remainingSpace = totalSpaceForPins - totalHeightUsedByPins;

            // Calculate where the first pin should start to have equal space at the top of the first pin and the bottom of the last pin
            int firstPin = additionalSpaceOnTopAndBottomInGrids + (remainingSpace / 2);

            return (firstPin, verticalSpacing);

        }
        protected void NumberOfIOsUpdated()
        {
            // If either count does not parse, the method returns before anything is cleared, so
            // the previous pins and shapes stay.
            if (!NumberOfFMUInputs.TryParseValue(out var numberOfFMUInputs))
                return;
            if (!NumberOfFMUOutputs.TryParseValue(out var numberOfFMUOutputs))
                return;

            Pins.Clear();

            int maxPins = System.Math.Max(numberOfFMUInputs, numberOfFMUOutputs);
            // The height is made even by adding maxPins % 2, and it never goes below 8. Example: 3
            // pins give 8 + 3 + 1 = 12. Because the width is always 8, size equals height, and the
            // block is square.
            int height = 8 + maxPins + maxPins % 2;
            int width = 8;
            int size = System.Math.Max(height, width);

            UnrotatedHeight = size;
            UnrotatedWidth = size;

            // Shapes is replaced rather than cleared, which drops every pin segment and label from
            // the previous layout.
            Shapes = new List<IDeviceShape>
            {
                new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
                new DeviceTextShape((0.5, 0.2), 5, () => LibraryItemName, this, 0.65f)
            };

            // The colours are set while only the outline and title exist, so the pin shapes added
            // below keep their own signal colours.
            SetColors(SignalType.Auto);

            var outPinsDistributionInfo = PinDistribution(size, numberOfFMUOutputs);
            int pin = outPinsDistributionInfo.firstPin;
            int pinDistance = outPinsDistributionInfo.verticalSpacing;


            for (int i = 0; i < numberOfFMUOutputs; i++)
            {
                // The pin row is in grid units, while the shapes use fractions of the height.
                // Example: row 5 of 10 is 0.5.
                float yPos = pin / (float)UnrotatedHeight;
                var pS = new PointF(0, yPos);
                var pE = new PointF(0.10f, yPos);

                Shapes.Add(new DeviceSegmentShape(pS, pE, this));

                var signalType = SignalType.ControlIn;
                var signalName = $"outputs[{i + 1}]";
                // The FMU outputs enter the block on the west edge at x = 0.
                Pins.Add(new DevicePin(0, pin, signalType, signalName, Direction.West, this));

                Shapes.Add(new DeviceSegmentShape(pS, pE, this));
                Shapes[^1].SetColors(signalType);
                Shapes.Add(new DeviceTextShape((0.25, yPos), 3, signalName, this, 0.45f));
                Shapes[^1].SetColors(signalType);

                pin += pinDistance;
            }

            var inPinsDistributionInfo = PinDistribution(size, numberOfFMUInputs);
            pin = inPinsDistributionInfo.firstPin;
            pinDistance = inPinsDistributionInfo.verticalSpacing;

            for (int i = 0; i < numberOfFMUInputs; i++)
            {
                float yPos = pin / (float)UnrotatedHeight;
                var pS = new PointF(0.9f, yPos);
                var pE = new PointF(1f, yPos);

                Shapes.Add(new DeviceSegmentShape(pS, pE, this));
                var signalType = SignalType.ControlOut;
                var signalName = $"inputs[{i + 1}]";
                // The FMU inputs leave the block on the east edge, at x equal to the width.
                Pins.Add(new DevicePin(UnrotatedWidth, pin, signalType, signalName, Direction.East, this));

                Shapes[^1].SetColors(signalType);
                Shapes.Add(new DeviceTextShape((0.75, yPos), 3, signalName, this, 0.45f));
                Shapes[^1].SetColors(signalType);

                pin += pinDistance;
            }

            // Footprint is set to null after each rebuild, so it holds nothing computed for the
            // previous size.
            Footprint = null;
        }

        /// <summary>
        /// Only another FMUExport supplies counts. Any other device is ignored. The copied values
        /// raise PropertyChanged on this block's parameters, which rebuilds the pins.
        /// </summary>
        public void SetSameNumberOfPins(IDeviceWithVariablePinNumbers obj)
        {
            if (obj is FMUExport fmu)
            {
                NumberOfFMUInputs.UserValue = fmu.NumberOfFMUInputs.UserValue;
                NumberOfFMUOutputs.UserValue = fmu.NumberOfFMUOutputs.UserValue;
            }
        }
    }
}
