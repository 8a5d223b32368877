using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Control.Code
{
    /// <summary>
    /// C code block with a variable number of inputs and outputs; the pins, shapes and scopes are
    /// rebuilt whenever a count changes. Its statics serve every device that compiles C code.
    /// </summary>
    public class C_Code : DeviceWithVariablePinNumbers
    {
        public override string LibraryItemName { get => "C Code"; set { } }

        public override ModelType ModelType => ModelType.ControlExternalLibType;
        public override string Prefix { get; set; } = "C";

        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        protected IntParameter numberOfInputs = 2;
        [DisplayName("Number of Inputs")]
        [NotMapped]
        [PropertyOrder(0)]
        public virtual IntParameter NumberOfInputs
        {
            get => numberOfInputs;
            set
            {
                // Only a different count rebuilds, so assigning an equal value keeps the pins.
                if (value.UserValue != numberOfInputs.UserValue)
                {
                    numberOfInputs = value;
                    NumberOfIOsUpdated();
                }
            }
        }

        protected IntParameter numberOfOutputs = 1;
        [DisplayName("Number of Outputs")]
        [NotMapped]
        [PropertyOrder(1)]
        public virtual IntParameter NumberOfOutputs
        {
            get => numberOfOutputs;
            set
            {
                if (value.UserValue != numberOfOutputs.UserValue)
                {
                    numberOfOutputs = value;
                    NumberOfIOsUpdated();
                }
            }
        }

        public C_Code() : base()
        {
            NumberOfIOsUpdated();
        }

        /// <summary>
        /// A string hash that is the same in every process and on every machine (FNV-1a over the
        /// UTF-8 bytes), unlike string.GetHashCode, which is randomised per process. Null hashes
        /// like the empty string.
        /// </summary>
        public static int GetDeterministicHashCode(string text)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (byte b in Encoding.UTF8.GetBytes(text ?? string.Empty))
                {
                    hash = (hash ^ b) * 16777619;
                }
                return (int)hash;
            }
        }

        /// <summary>
        /// The C compiler: the first gcc found on PATH, or plain "gcc" (left to the system to
        /// find) when none is.
        /// </summary>
        public static string GetCompilerPath()
        {
            string name = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "gcc.exe" : "gcc";
            string path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            foreach (string folder in path.Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries))
            {
                string candidate = Path.Combine(folder.Trim('"'), name);
                if (File.Exists(candidate))
                    return candidate;
            }
            return name;
        }

        /// <summary>
        /// The extension of a native library on this system, without the dot: "dll" on Windows,
        /// "dylib" on macOS, "so" elsewhere.
        /// </summary>
        public static string NativeLibraryExtension()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return "dll";
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                return "dylib";
            return "so";
        }

        /// <summary>
        /// Leaves 2 units at each end of the side and centres the pins in what remains; size 10
        /// with 2 pins puts them at 3 and 6.
        /// </summary>
        private static (int start, int step) PinDistribution(int size, int numberOfPins)
        {
            int freeSpace = size - 4;
            int step = numberOfPins > 0 ? freeSpace / numberOfPins : 0;
            return (2 + (freeSpace - step * (numberOfPins - 1)) / 2, step);
        }

        /// <summary>
        /// Rebuilds the size, shapes, pins and scopes from the counts: inputs on the west side,
        /// then outputs on the east side. A count that does not parse keeps the old layout.
        /// </summary>
        protected void NumberOfIOsUpdated()
        {
            if (!NumberOfInputs.TryParseValue(out int inputs) || !NumberOfOutputs.TryParseValue(out int outputs))
                return;

            int maxPins = System.Math.Max(inputs, outputs);
            int size = System.Math.Max(8 + maxPins + maxPins % 2, 8);
            UnrotatedHeight = size;
            UnrotatedWidth = size;

            Pins = new List<DevicePin>();
            Shapes = new List<IDeviceShape>()
            {
                new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
                new DeviceTextShape((0.5, 0.5), 5, () => LibraryItemName, this, 0.65f),
            };
            SetColors(SignalType.Auto);

            AddPins(inputs, size, SignalType.ControlIn, "inputs", 0, Direction.West);
            AddPins(outputs, size, SignalType.ControlOut, "outputs", size, Direction.East);

            var previousStates = Scope.CaptureStateByName(Scopes);
            Scopes = new List<Scope>();
            for (int i = 0; i < Pins.Count; ++i)
            {
                bool isInput = Pins[i].Type == SignalType.ControlIn;
                Scopes.Add(Scope.CreatePreservingState(Pins[i].Name, isInput ? ScopeType.ControlInValue : ScopeType.ControlOutValue,
                    isInput ? i : i - inputs, previousStates));
            }
            OnPropertyChanged(nameof(Scopes));

            // Cleared so the footprint is recomputed for the new size.
            Footprint = null;
        }

        private void AddPins(int count, int size, SignalType type, string name, int left, Direction direction)
        {
            var (position, step) = PinDistribution(size, count);
            float x = left == 0 ? 0f : 0.9f;
            for (int i = 0; i < count; ++i, position += step)
            {
                float y = position / (float)size;
                string pinName = $"{name}[{i}]";
                Pins.Add(new DevicePin(left, position, type, pinName, direction, this));
                Shapes.Add(new DeviceSegmentShape(new PointF(x, y), new PointF(x + 0.1f, y), this));
                Shapes[^1].SetColors(type);
                Shapes.Add(new DeviceTextShape((left == 0 ? 0.2 : 0.8, y), 3, pinName, this, 0.45f));
                Shapes[^1].SetColors(type);
            }
        }

        /// <summary>
        /// Only another C_Code supplies counts; any other device is ignored.
        /// </summary>
        public override void CopyPins(DeviceWithVariablePinNumbers source)
        {
            if (source is not C_Code other)
                return;
            NumberOfInputs = other.NumberOfInputs;
            NumberOfOutputs = other.NumberOfOutputs;
        }
    }
}
