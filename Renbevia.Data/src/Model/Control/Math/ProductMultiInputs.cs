/*
 * Models a product block with two to eight control inputs and one output, keeping its pins, drawn
 * symbol and scopes in step with the input count. Reading or replacing NumberOfInputs hooks its
 * change event, and a UserValue change runs NumberOfIOsUpdated, which clamps the count and
 * rebuilds. UpdateShape rebuilds Pins and Shapes with the inputs first and Out last, spacing them
 * with PinDistribution. UpdateScopes then makes one scope per pin from that list, so it must run
 * second.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Control.Math
{
    public class ProductMultiInputs : ControlDevice, IDeviceWithVariablePinNumbers
    {
        public override string LibraryItemName { get => "Product (Multi-Input)"; set { } }
        public override ModelType ModelType => ModelType.ControlProduct2Type;


        protected override List<ParameterBase> GetParameters()
        { 
            return new List<ParameterBase> { 
                NumberOfInputs, 
                SamplingTime,
            }; 
        }

        #region Pins
        /// <summary>
        /// In1 and In2 index the list directly because UpdateShape adds the input pins before Out.
        /// </summary>
        public DevicePin In1 => Pins[0];
        public DevicePin In2 => Pins[1];
        /// <summary>
        /// Out is the last pin because UpdateShape adds it after every input; with three inputs it
        /// is Pins[3].
        /// </summary>
        public DevicePin Out => Pins[Pins.Count - 1];


        /// <summary>
        /// Builds a new array from the first NumberOfInputs.Get() pins on each read; these are the
        /// inputs because they come before Out in Pins.
        /// </summary>
        public DevicePin[] inputs
        {
            get
            {
                List<DevicePin> inputs = new List<DevicePin>();
                for (int i = 0; i < NumberOfInputs.Get(); i++) inputs.Add(Pins[i]);
                return inputs.ToArray();
            }
           
        }
        #endregion Pins

        #region Device Properties
        public override string Prefix { get; set; } = "Prod";
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
        public override List<Scope> Scopes { get; set; } = new List<Scope>();
        #endregion Device Properties

        #region Observable Parameters


        /// <summary>
        /// Starts at two inputs. It is read through NumberOfInputs so that the change handler gets
        /// attached.
        /// </summary>
        [ObservableParameter]
        IntParameter numberOfInputs = (IntParameter)2;

        private bool numberOfInputsSubscribed;
        #endregion Observable Parameters

        #region Ctor
        public ProductMultiInputs()
        {
            UnrotatedHeight = 4;
            UnrotatedWidth = 4;
            UpdateSymbolScopesAndPins();

            Name.set_display_attributes(true, 1, -1);
            // The third argument grows by two for each input beyond two and is computed once, from
            // the count at construction: two inputs give 4 here and 5 for SamplingTime, four
            // inputs give 8 and 9.
            NumberOfInputs.set_display_attributes(false, 1, 4 + (int.Max(NumberOfInputs, 2) - 2) * 2);
            SamplingTime.set_display_attributes(false, 1, 5 + (int.Max(NumberOfInputs, 2) - 2) * 2);
       

}
        #endregion Ctor

        /// <summary>
        /// Determines how far away from each other I/O rectangles should be on the sybol place the pins
        /// </summary>
        /// <param name="size">number of grid positions available to arrange the I/Os</param>
        /// <param name="numberOfPins">number of I/Os to put into the grid</param>
        (int, int) PinDistribution(int size, int numberOfPins)
        {
            // Spacing is size divided by the pin count, rounded down, and the group is centred in
            // integer steps. Size 10 with 5 pins gives spacing 2, span 8 and start 1, so the pins
            // sit at 1, 3, 5, 7 and 9.
            int minValue = 0;
            int maxValue = size - minValue;
            int pinCenterDistance = (int)System.Math.Floor((double)maxValue / numberOfPins);
            var totalHeightOccupied = pinCenterDistance * (numberOfPins - 1);
            var distToEdgeToBegin = minValue + ((maxValue - totalHeightOccupied) / 2);
            return (distToEdgeToBegin, pinCenterDistance);
        }

        void UpdateSymbolScopesAndPins()
        {
            UpdateShape();
            UpdateScopes();
        }

        protected void NumberOfIOsUpdated()
        {
            if (!NumberOfInputs.TryParseValue(out int ni)) return;
            // Clamps the count to 2 through 8 and writes the clamped value back into the
            // parameter, so 12 becomes 8 and 1 becomes 2; an unparsable value returns above with
            // nothing rebuilt.
            if (ni < 2)
            {
                NumberOfInputs.Set(2);
                ni = 2;
            }
            if (ni > 8)
            {
                NumberOfInputs.Set(8);
                ni = 8;
            }
            UpdateSymbolScopesAndPins();
            Footprint = null;
        }

        private void UpdateScopes()
        {
            if (Scopes == null) Scopes = new List<Scope>();
           
            // State is captured by name before the list is cleared, so a scope recreated for a pin
            // of the same name, such as Out or inputs[0], can be given that state by
            // CreatePreservingState.
            var existingScopes = Scope.CaptureStateByName(Scopes);


            Scopes.Clear();

            for (int index = 0; index < Pins.Count; index++)
            {
                Pin currentPin = Pins[index];
                // After the Clear, Count equals index on every pass, so this test is always true
                // and each pin gets a newly created scope, in pin order.
                if (Scopes.Count <= index || Scopes[index].Name != currentPin.Name) // If scopes count is 2 and index is 0, then the "Set Scopes" will crash because scopes has 0 elments and does not have index 0. So if the scopes do not match the pins, regenerate it
                {
                    var scopeType = currentPin.Type == SignalType.ControlIn ? ScopeType.ControlInValue : ScopeType.ControlOutValue;
                    // Inputs are numbered by position, and the output is numbered among outputs:
                    // with three inputs, Out sits at index 3 and gets 3 - 3 = 0.
                    int pinNumber = currentPin.Type == SignalType.ControlIn ? index : index - NumberOfInputs;
                    // Create scope
                    Scope s = Scope.CreatePreservingState(currentPin.Name, scopeType, pinNumber, existingScopes);
                    Scopes.Insert(index, s);
                }
            }
            OnPropertyChanged("ScopesCollection");

        }

        private void UpdateShape()
        {
            if (!NumberOfInputs.TryParseValue(out int numberOfInputs)) return;
            Pins.Clear();
            // Each input takes two grid units and the block is at least four units tall: 2 inputs
            // give height 4, and 5 inputs give 10.
            int heightOfPins = 2 * System.Math.Max(NumberOfInputs.Get(), 1);
            int heightOfBlock = 4;

            int height = System.Math.Max(heightOfPins, heightOfBlock);
            UnrotatedHeight = height;
            UnrotatedWidth = 4;

            
            
            Footprint = null;
            Shapes = new List<IDeviceShape>(){
                new DeviceRectangleShape((0.1, 0.04), (0.9, 0.96), this),
                new DeviceTextShape((0.5, 0.5), 5, "∏", this, 2),
            };

            (int, int) pinDistribution = PinDistribution(height, numberOfInputs);
            int depthlessPinPosition = pinDistribution.Item1;
            int distanceBetweenPins = pinDistribution.Item2;

            for (int i  = 0; i < numberOfInputs;i++)
            {

                float percentageHeight = (float)depthlessPinPosition / UnrotatedHeight;
                var begin = new PointF(0f, percentageHeight);
                var end = new PointF(0.1f, percentageHeight);

                Shapes.Add(new DeviceSegmentShape(begin, end, this));

                SignalType signalTypeInputPins = SignalType.ControlIn;

                string pinName = $"inputs[{i}]";

                Pins.Add(new DevicePin(0, depthlessPinPosition, signalTypeInputPins, pinName, Direction.West, this));


                // SetColors acts on the last shape in the list, so it must follow this Add. The
                // second segment of the pair is the one that takes the input colours.
                Shapes.Add(new DeviceSegmentShape(begin, end, this));
                Shapes[Shapes.Count - 1].SetColors(signalTypeInputPins);

                depthlessPinPosition += distanceBetweenPins;

            }

            // The output is centred on its own at half the height, in whole units: 2 for height 4,
            // and 5 for height 10.
            depthlessPinPosition = PinDistribution(height, 1).Item1;

            float outputPercentage = (float)depthlessPinPosition / UnrotatedHeight;
            PointF beginOutput = new PointF(0.9f, outputPercentage);
            PointF endOutput = new PointF(1.0f, outputPercentage);

            Shapes.Add(new DeviceSegmentShape(beginOutput, endOutput, this));
            SignalType signalTypeOutputPin = SignalType.ControlOut;
            string outputPinName = $"Out";
            Pins.Add(new DevicePin(UnrotatedWidth, depthlessPinPosition, signalTypeOutputPin, outputPinName, Direction.East, this));
            Shapes[Shapes.Count - 1].SetColors(signalTypeOutputPin);


            SetColors(SignalType.ControlOut);



            Footprint = null;
        }

        /// <summary>
        /// Copies the input count only between products. For other device types this does nothing.
        /// The copied value rebuilds pins and scopes.
        /// </summary>
        public void SetSameNumberOfPins(IDeviceWithVariablePinNumbers obj)
        {
            if (obj is ProductMultiInputs other)
                NumberOfInputs.UserValue = other.NumberOfInputs.UserValue;
        }


        #region Events

        /// <summary>
        /// The first read attaches the handler once. Replacing the object moves the handler to the
        /// new object, runs NumberOfIOsUpdated at once and raises NumberOfInputs. A replacement
        /// that the default comparer judges equal does nothing.
        /// </summary>
        [DisplayName("Number of Inputs")]
        [Description("Number of Inputs")]
        public IntParameter NumberOfInputs { get { if (!numberOfInputsSubscribed && numberOfInputs is not null) { numberOfInputs.PropertyChanged += OnNumberOfInputsParameterChanged; numberOfInputsSubscribed = true; } return numberOfInputs; } set { if (!EqualityComparer<IntParameter>.Default.Equals(numberOfInputs, value)) { if (numberOfInputs is not null) { numberOfInputs.PropertyChanged -= OnNumberOfInputsParameterChanged; numberOfInputsSubscribed = false; } numberOfInputs = value; if (value is not null) { value.PropertyChanged += OnNumberOfInputsParameterChanged; numberOfInputsSubscribed = true; } if (value is not null) OnNumberOfInputsParameterChanged(value); OnPropertyChanged(nameof(NumberOfInputs)); } } }

        /// <summary>
        /// Only UserValue changes rebuild; the parameter's other notifications are ignored. The
        /// rebuild reads the field, not sender.
        /// </summary>
        private void OnNumberOfInputsParameterChanged(object sender, PropertyChangedEventArgs e) { if (e.PropertyName != nameof(ParameterBase.UserValue)) { return; } if (numberOfInputs is not null) { OnNumberOfInputsParameterChanged(numberOfInputs); } OnPropertyChanged(nameof(NumberOfInputs)); }

        private void OnNumberOfInputsParameterChanged(IntParameter value) { NumberOfIOsUpdated(); }
        #endregion // Events
    }

}
