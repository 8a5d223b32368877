/*
 * Models a control block whose pins, shapes and scopes are all rebuilt from two user-set counts,
 * one of inputs and one of outputs, together with a library file path. NumberOfIOsUpdated does the
 * rebuilding. It runs from the constructor and from both count-change hooks. It sizes the square
 * block from the larger count, spreads each side's pins with PinDistribution and recreates the
 * shapes. It ends with UpdateScopes, which makes one scope per pin and restores earlier scope
 * state by name. Pins, Shapes, Scopes and the unrotated size are replaced together on each
 * rebuild.
 */
using Renbevia.Data;
using Renbevia.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Windows;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Control.Code
{
    public partial class ExternalLibrary : ControlDevice, IDeviceWithVariablePinNumbers
    {
        public override string LibraryItemName { get => "External Library"; set { } }

        public override ModelType ModelType => ModelType.ControlExternalLibType;

        public override string Prefix { get; set; } = "C";


        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();


        [ObservableParameter]
        [property: DisplayName("Number of Inputs")]
        [PropertyOrder(0)]
        private IntParameter numberOfInputs = (IntParameter)2;

        [ObservableParameter]
        [property: DisplayName("Number of Output")]
        [PropertyOrder(1)]
        private IntParameter numberOfOutputs = (IntParameter)2;

        /// <summary>
        /// NotMapped keeps this path out of the Entity Framework mapping; PathWithoutExtension
        /// reads it.
        /// </summary>
        [NotMapped]
        [PropertyOrder(2)]
        [DisplayName("Library File Path")]
        public FilePathParameter LibraryFilePath { get; set; } = (FilePathParameter)"";

        public ExternalLibrary()
        {
            // Pins and UnrotatedWidth must be set first, because the label offsets below are
            // computed from that width. With the default 2 and 2 the width is 10, so each call
            // gets 4 as its second argument and third arguments of -1, 9, 10, 11 and 12.
            NumberOfIOsUpdated();

            int width = UnrotatedWidth;

            Name.set_display_attributes(true, (width - 2) / 2, -1);
            NumberOfInputs.set_display_attributes(false, (width - 2) / 2, width - 1);
            NumberOfOutputs.set_display_attributes(false, (width - 2) / 2, width);
            LibraryFilePath.set_display_attributes(false, (width - 2) / 2, width + 1);
            SamplingTime.set_display_attributes(false, (width - 2) / 2, width + 2);

        }

        public string PathWithoutExtension()
        {
            // A null extension strips the extension, so lib/model.dll becomes lib/model; the
            // parameter is passed where a string is expected.
            return Path.ChangeExtension(LibraryFilePath, null);
        }


        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        /// <summary>
        /// Returns the first pin's grid row and the step between pins, centring one side's pins
        /// between row 2 and two rows above the size. For size 12 and 3 pins: space 8, step
        /// floor(8/3)=2, span 4, start 2+(8-4)/2=4, giving rows 4, 6 and 8.
        /// </summary>
        private (int pinStart, int pinIncrement) PinDistribution(int size, int numberOfPins)
        {
            const int PinStart = 2;
            int availableSpace = size - 2 - PinStart;
            int pinIncrement = (int)System.Math.Floor((double)availableSpace / numberOfPins);
            int pinOccupiedTotal = pinIncrement * (numberOfPins - 1);

            return (PinStart + (availableSpace - pinOccupiedTotal) / 2, pinIncrement);
        }

        protected void NumberOfIOsUpdated()
        {
            // An unparsable count returns before anything is cleared, so the previous pins, shapes
            // and scopes stay.
            if (!NumberOfInputs.TryParseValue(out int numInputs))
                return;
            if(!NumberOfOutputs.TryParseValue(out int numOutputs))
                return;

            Pins.Clear();

            int maxPins = System.Math.Max(numInputs, numOutputs);
            const int MinSize = 8;

            // Adding the larger count's remainder keeps the size even: 2 pins give 10, 3 give 12.
            int Size = MinSize + maxPins + ((maxPins % 2));


            // For negative counts this restores the minimum of 8, e.g. -1 gives 6 above; height
            // and width are equal.
            int size = System.Math.Max(Size, MinSize);
            UnrotatedHeight = size;
            UnrotatedWidth = size;

            // Replacing the list drops the pin shapes of the previous rebuild; the centre text
            // gets LibraryItemName through a delegate.
            Shapes = new List<IDeviceShape>()
            {
                 new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9),this),
                new DeviceTextShape((0.5, 0.5), textHeight: 5, delegate () { return LibraryItemName; } ,this, 0.65f)
            };

            SetColors(SignalType.Auto);
            // Inputs go down the left edge. Each gets a lead from x 0 to 0.1 at its row divided by
            // the height, a West pin at column 0 named inputs[i], and a label at x 0.2.
            var (pinStart, pinIncrement) = PinDistribution(size, numInputs);
            var pinPos = pinStart;

            for (int i = 0; i < numInputs; i++)
            {
                float yPos = pinPos / (float)UnrotatedHeight;

                var pt1 = new PointF(0, yPos);
                var pt2 = new PointF(0.1f, yPos);

                Shapes.Add(new DeviceSegmentShape(pt1, pt2, this));

                var type = SignalType.ControlIn;
                var name = $"inputs[{i}]";
                Pins.Add(new DevicePin(0, pinPos, type, name, Direction.West, this));

                Shapes.Add(new DeviceSegmentShape(pt1, pt2, this));
                Shapes[Shapes.Count - 1].SetColors(type);
             
                Shapes.Add(new DeviceTextShape((0.2,yPos), textHeight: 3, name, this, 0.45f));
                Shapes[Shapes.Count - 1].SetColors(type);

                pinPos += pinIncrement;
            }

            (pinStart, pinIncrement) = PinDistribution(size, numOutputs);
            // Outputs are spaced with their own count, so the two sides can differ. Each gets a
            // lead from 0.9 to 1, an East pin at the block width named outputs[i], and a label at
            // 0.8.
            pinPos = pinStart;

            for (int i = 0; i < numOutputs; i++)
            {
                float yPos = pinPos / (float)UnrotatedHeight;

                var pt1 = new PointF(0.9f, yPos);
                var pt2 = new PointF(1, yPos);

                Shapes.Add(new DeviceSegmentShape(pt1, pt2, this));

                var type = SignalType.ControlOut;
                var name = $"outputs[{i}]";
                Pins.Add(new DevicePin(UnrotatedWidth, pinPos, type, name, Direction.East, this));

                // The last shape is still the lead added above, because adding the pin does not
                // touch Shapes.
                Shapes[Shapes.Count - 1].SetColors(type);

                Shapes.Add(new DeviceTextShape((0.8, yPos), textHeight: 3, name, this, 0.45f));
                Shapes[Shapes.Count - 1].SetColors(type);

                pinPos += pinIncrement;
            }

            // Scopes follow Pins because they are built pin by pin. Footprint is cleared once the
            // size and pins have changed.
            UpdateScopes();
            Footprint = null;
        }

        /// <summary>
        /// Scopes was just cleared, so at each step its count equals i and a scope is appended for
        /// every pin. Output scopes are numbered from zero by subtracting the input count: with 2
        /// inputs, pin 2 (outputs[0]) gets index 0.
        /// </summary>
        private void UpdateScopes()
        {
            if (Scopes == null)
                Scopes = new List<Scope>();

            var prevStates = Scope.CaptureStateByName(Scopes);
            Scopes.Clear();

            for (var i = 0; i < Pins.Count; i++)
            {
                Pin pin = Pins[i];

                if (Scopes.Count <= i || Scopes[i].Name != pin.Name)
                {
                    ScopeType scopeType = pin.Type == SignalType.ControlIn ? ScopeType.ControlInValue : ScopeType.ControlOutValue;
                    int scopeIndex = pin.Type == SignalType.ControlIn ? i : i - (int)NumberOfInputs;
                    var scope = Scope.CreatePreservingState(pin.Name, scopeType, scopeIndex, prevStates);
                    Scopes.Insert(i, scope);
                }
            }

            OnPropertyChanged(nameof(ScopesCollection));
        }

        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase>()
            {
                NumberOfInputs,
                NumberOfOutputs,
                LibraryFilePath,
                SamplingTime
            };
        }

        /// <summary>
        /// Copies the user values of both counts, and only from another ExternalLibrary; any other
        /// object is ignored.
        /// </summary>
        public void SetSameNumberOfPins(IDeviceWithVariablePinNumbers obj)
        {
            if (obj is ExternalLibrary ext)
            {
                this.NumberOfInputs.UserValue = ext.NumberOfInputs.UserValue;
                this.NumberOfOutputs.UserValue = ext.NumberOfOutputs.UserValue;
            }
        }

        /// <summary>
        /// A change to either count runs the full rebuild.
        /// </summary>
        partial void OnNumberOfInputsParameterChanged(IntParameter value)
        {
            NumberOfIOsUpdated();
        }

        partial void OnNumberOfOutputsParameterChanged(IntParameter value)
        {
            NumberOfIOsUpdated();
        }
    }
}
