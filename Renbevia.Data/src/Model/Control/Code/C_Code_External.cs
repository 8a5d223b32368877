/*
 * Models a block that runs user-written C code from an external source file, with an editable
 * number of control inputs and outputs. Changing either count calls NumberOfIOsUpdated, which
 * resizes the box, places pins with PinDistribution, redraws the shapes and rebuilds the scopes.
 * Compile_and_set_path calls Compile, which builds the source into a native shared library in the
 * source file's folder. Only after a successful build does it store that library path for
 * PathWithoutExtension to read. The hash of the last built source is kept per instance, so an
 * unchanged file with an existing library is not rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using System.ComponentModel.DataAnnotations.Schema;
using System.Windows.Controls.WpfPropertyGrid;
using System.Collections;
using System.ComponentModel;
using Renbevia.Data.MVVMHelper;
using Renbevia.Drawing;
using Renbevia.Helper;

namespace Renbevia.Data.Model.Control.Code
{
    public class C_Code_External : DeviceWithVariablePinNumbers
    {
        /// <summary>
        /// The setter discards its value, so the displayed name stays fixed.
        /// </summary>
        public override string LibraryItemName { get => "C Code (External File)"; set { } }

        public override ModelType ModelType => ModelType.ControlExternalLibType;
        public override string Prefix { get; set; } = "C";

        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override List<Scope> Scopes { get; set; }

        [DisplayName("Source File Path")]
        [NotMapped]
        [PropertyOrder(2)]
        public StringParameter SourceFilePath { get; set; } = "";

        /// <summary>
        /// Set only by Compile_and_set_path after a successful build, so PathWithoutExtension has
        /// nothing useful to return before the first compile.
        /// </summary>
        [NotMapped]
        [Browsable(false)]
        string LibraryPathWithID { get; set; } = "";





        /// <summary>
        /// Field initializers run before the constructor body, so the constructor's layout pass
        /// already sees two inputs and one output.
        /// </summary>
        protected IntParameter numberOfInputs = 2;
        [DisplayName("Number of Inputs")]
        [NotMapped]
        [PropertyOrder(0)]
        public virtual IntParameter NumberOfInputs
        {
            get
            {
                return numberOfInputs;
            }
            set
            {
                // The layout is rebuilt only when the user value changes; assigning an equal value
                // keeps the current pins, shapes and scope settings.
                if (value.UserValue != this.numberOfInputs.UserValue)
                {
                    numberOfInputs = value;
                    NumberOfIOsUpdated();
                }
            }
        }

        protected IntParameter numberOfOutputs = 1;
        [DisplayName("Number of Outputs")]
        [NotMapped]
        [PropertyOrder(0)]
        public virtual IntParameter NumberOfOutputs
        {
            get
            {
                return numberOfOutputs;
            }
            set
            {
                if (value.UserValue != this.numberOfOutputs.UserValue)
                {
                    numberOfOutputs = value;
                    NumberOfIOsUpdated();
                }
            }
        }


        public C_Code_External() : base()
        {
            NumberOfIOsUpdated();
        }



        /// <summary>
        /// Removes the extension from the stored library path, e.g. C:\proj\ctrl plus the library
        /// extension becomes C:\proj\ctrl.
        /// </summary>
        public string PathWithoutExtension()
        {
            return Path.ChangeExtension(LibraryPathWithID, null);
        }

        /// <summary>
        /// On failure, Compile's error is returned unchanged and any previously stored library path
        /// is left in place.
        /// </summary>
        public ErrorOrWarning Compile_and_set_path()
        {
            ErrorOrWarning err = Compile();

            if (err.Status != Status.OK)
            {
                return err;
            }

            LibraryPathWithID = Library_FilePath();

            return new ErrorOrWarning { Status = Status.OK };
        }



        /// <summary>
        /// Updated only after both compiler runs succeed, so a failed build is retried on the next
        /// call.
        /// </summary>
        int lastCompiledCodeHash;

        private ErrorOrWarning Compile()
        {
            if (!File.Exists(SourceFilePath))
            {
                return new ErrorOrWarning { Status = Status.Error, DeviceOrConnectorID = InstanceID.ToString(), DeviceOrConnectorName = Name, Code = ErrorOrWarningCode.ExternalLibError_sourceNotFound };
            }

            // The header is copied from the application resources into the source folder only when
            // it is absent, so an existing copy there is kept.
            string header = Library_HeaderPath();
            if (!File.Exists(header))
            {
                File.Copy(GetPath.GetRessourceFilePath(@"renbevia_library.h"), header);
            }


            // The comparison uses the source text, so saving an unchanged file does not cause a
            // rebuild, but a deleted library does.
            int hash = C_Code.GetDeterministicHashCode(File.ReadAllText(SourceFilePath));
            if (hash != lastCompiledCodeHash || !File.Exists(Library_FilePath()))
            {
                string compiler = C_Code.GetCompilerPath().Quotify();

                // The first run only compiles to an object file (-c), with position-independent
                // code, debug info and the export macro defined.
                string arguments = $@" -D RENBEVIA_EXTERNAL_LIB_EXPORT -fPIC -c {SourceFilePath.ToString().Quotify()} -g";

                // The object file goes to the working directory, which is the source folder; the
                // link step expects it there, at the library path with a .o extension.
                string workingDirectory = Library_FolderPath();
                try
                {
                    CLI.NewProcess(compiler, arguments, workingDirectory);

                    arguments = $"-shared -o {Library_FilePath().Quotify()} {Path.ChangeExtension(Library_FilePath(), ".o").Quotify()}";

                    CLI.NewProcess(compiler, arguments, workingDirectory);
                }
                catch (Exception e)
                {
                    return new ErrorOrWarning
                    {
                        Status = Status.Error,
                        DeviceOrConnectorID = InstanceID.ToString(),
                        DeviceOrConnectorName = Name,
                        Code = ErrorOrWarningCode.CompilationError,
                        CompilationError = e.Message.Replace(SourceFilePath + ":", "").ToString()
                    };
                }

                lastCompiledCodeHash = hash;
            }

            return new ErrorOrWarning { Status = Status.OK };
        }


        private string Library_FolderPath()
        {
            return Path.GetDirectoryName(SourceFilePath);
        }



        /// <summary>
        /// The library sits beside the source: C:\proj\ctrl.c gives C:\proj\ctrl plus the native
        /// extension. Returns null when the path has no folder or no file name.
        /// </summary>
        private string Library_FilePath()
        {
            string folder = Library_FolderPath();
            if (string.IsNullOrEmpty(folder))
            {
                return null;
            }

            string filename = Path.GetFileNameWithoutExtension(SourceFilePath);
            if (string.IsNullOrEmpty(filename))
            {
                return null;
            }

            return Path.Combine(folder, filename + "." + C_Code.NativeLibraryExtension());
        }

        private string Library_HeaderPath()
        {
            string folder = Library_FolderPath();
            if (string.IsNullOrEmpty(folder))
            {
                return null;
            }

            return Path.Combine(folder, "renbevia_library.h");
        }

        /// <summary>
        /// Centres numberOfPins positions within size, leaving two units free at each end. Example:
        /// size 10 with 3 pins gives free space 6, step floor(6/3)=2, occupied 2*2=4 and start
        /// 2+(6-4)/2=3, so the pins sit at 3, 5 and 7.
        /// </summary>
        private (int start, int step) PinDistribution(int size, int numberOfPins)
        {
            int offsetAtEnds = 2;

            int freeSpace = size - 2 * offsetAtEnds;

            int step = (int)System.Math.Floor(freeSpace / (double)numberOfPins);

            int occupiedSpace = step * (numberOfPins - 1);

            return (offsetAtEnds + (freeSpace - occupiedSpace) / 2, step);
        }
        protected void NumberOfIOsUpdated()
        {
            // If either count fails to parse, the method returns before Pins is cleared, so the
            // previous layout stays.
            if (!NumberOfInputs.TryParseValue(out int numberOfInputs))
                return;

            if (!NumberOfOutputs.TryParseValue(out int numberOfOutputs))
                return;

            this.Pins.Clear();

            int maxPins = System.Math.Max(numberOfInputs, numberOfOutputs);
            // Adding maxPins % 2 keeps the size even. The defaults of 2 inputs and 1 output give
            // 8+2+0=10. The pin term is never below 8, so the text minimum does not change the
            // result.
            int minLengthForPins = 8 + maxPins + maxPins % 2;
            int minLengthForText = 8;
            int size = System.Math.Max(minLengthForPins, minLengthForText);

            this.UnrotatedHeight = size;
            this.UnrotatedWidth = size;

            this.Shapes = new List<IDeviceShape>()
            {
                // rectangle
                new DeviceRectangleShape( (0.1, 0.1), (0.9, 0.9), this),

                // text
                new DeviceTextShape((0.5, 0.5), 5, () => LibraryItemName, this, 0.65f),
                new DeviceTextShape((0.5, 0.25), 5, () => Name, this, 0.65f),
            };

            SetColors(SignalType.Auto);

            // With size 10 and 2 inputs, start is 3 and step is 3, so the inputs sit at 3 and 6
            // grid units, or fractions 0.3 and 0.6 for the lead and the label.
            var (inputStart, inputStep) = PinDistribution(size, numberOfInputs);
            int inputShift = inputStart;
            int inputSpacing = inputStep;
            for (int i = 0; i < numberOfInputs; ++i)
            {
                float y = inputShift / (float)UnrotatedHeight;

                var pinPos1 = new PointF(0, y);
                var pinPos2 = new PointF(0.1f, y);

                Shapes.Add(new DeviceSegmentShape(pinPos1, pinPos2, this));

                var signalType = SignalType.ControlIn;
                string inputName = $"inputs[{i}]";
                // Input pins sit on the left edge at x=0 and are named inputs[i]; UpdateScopes
                // reuses these names.
                Pins.Add(new DevicePin(0, inputShift, signalType, inputName, Direction.West, this));

                Shapes.Add(new DeviceSegmentShape(pinPos1, pinPos2, this));
                Shapes.Last().SetColors(signalType);

                Shapes.Add(new DeviceTextShape((0.2, y), 3, inputName, this, 0.45f));
                Shapes.Last().SetColors(signalType);

                inputShift += inputSpacing;
            }


            // A single output with size 10 gets start 2+(6-0)/2=5, the vertical middle.
            var (outputStart, outputStep) = PinDistribution(size, numberOfOutputs);
            int outputShift = outputStart;
            int outputSpacing = outputStep;
            for (int i = 0; i < numberOfOutputs; ++i)
            {
                float y = outputShift / (float)UnrotatedHeight;

                var pinPos1 = new PointF(0.9f, y);
                var pinPos2 = new PointF(1f, y);

                Shapes.Add(new DeviceSegmentShape(pinPos1, pinPos2, this));

                var signalType = SignalType.ControlOut;
                string outputName = $"outputs[{i}]";
                // Output pins sit on the right edge at the full width; the colour call below
                // applies to the lead segment added just before.
                Pins.Add(new DevicePin(UnrotatedWidth, outputShift, signalType, outputName, Direction.East, this));
                Shapes.Last().SetColors(signalType);

                Shapes.Add(new DeviceTextShape((0.8, y), 3, outputName, this, 0.45f));
                Shapes.Last().SetColors(signalType);

                outputShift += outputSpacing;
            }

            UpdateScopes();

            Footprint = null;
        }

        /// <summary>
        /// Builds one scope per pin in pin order. An old scope whose name matches a new pin name
        /// passes on its enabled flag; scopes for pins that no longer exist are dropped.
        /// </summary>
        private void UpdateScopes()
        {
            if (Scopes == null)
            {
                Scopes = new List<Scope>();
            }

            var enabledScopeNames = new List<string>();
            foreach (var scope in Scopes)
            {
                if (scope.Enabled)
                {
                    enabledScopeNames.Add(scope.Name);
                }
            }

            Scopes.Clear();

            for (int i = 0; i < Pins.Count; ++i)
            {
                var pin = Pins[i];

                if (Scopes.Count <= i || Scopes[i].Name != pin.Name)
                {
                    ScopeType st = pin.Type == SignalType.ControlIn ? ScopeType.ControlInValue : ScopeType.ControlOutValue;

                    // Outputs are numbered from zero after the inputs: with 2 inputs and 1 output,
                    // pin 2 gets output index 2-2=0.
                    int index = pin.Type == SignalType.ControlIn ? i : i - (int)NumberOfInputs;

                    var enabled = enabledScopeNames.Contains(pin.Name);

                    var newScope = new Scope(pin.Name, st, enabled, index);

                    Scopes.Insert(i, newScope);
                }
            }

            // Raises a change notification for ScopesCollection, because the list was rebuilt in
            // place.
            OnPropertyChanged(nameof(ScopesCollection));
        }

        /// <summary>
        /// Counts are copied only from a C_Code; the setters rebuild the layout only when a count
        /// differs.
        /// </summary>
        public override void CopyPins(DeviceWithVariablePinNumbers obj)
        {
            if (!(obj is C_Code cObj))
                return;
            NumberOfInputs = cObj.NumberOfInputs;
            NumberOfOutputs = cObj.NumberOfOutputs;
        }
    }
}
