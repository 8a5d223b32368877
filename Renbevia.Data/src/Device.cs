using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Renbevia.Data.Thermal;

namespace Renbevia.Data
{
    /// <summary>
    /// Base of every device model. A device is laid out in its unrotated box (UnrotatedLeft/Top,
    /// UnrotatedWidth/Height); its shapes and pins are given in that box's unit square and mapped
    /// to the circuit by DeviceToCircuitMatrixTransform: scaled to the box, flipped inside it,
    /// rotated about its centre. Every change of that geometry refreshes pins and shapes.
    /// </summary>
    public abstract class Device : EntityBase, IMovable, ISelectable, ILibraryItem, ICopiable
    {
        private int _unrotatedWidth;
        private int _unrotatedHeight;
        private int _unrotatedLeft;
        private int _unrotatedTop;
        private int _rotationAngle;
        private bool _horizontallyFlipped;
        private bool _verticallyFlipped;
        private bool _disabled;
        private StringParameter _name;
        private RectangleI _footprint;
        private Matrix3x2? _deviceToCircuit;

        protected Device()
        {
            Name = new StringParameter(string.Empty);
        }

        #region Overridable members

        [NotMapped]
        public abstract ModelType ModelType { get; }

        public virtual string LibraryItemName { get; set; }

        public virtual string Prefix { get; set; }

        [NotMapped]
        public virtual IList<DevicePin> Pins { get; protected set; }

        [NotMapped]
        public virtual IList<IDeviceShape> Shapes { get; protected set; }

        public virtual List<Scope> Scopes { get; set; }

        /// <summary>
        /// The device's parameters, Name aside. By default every public property holding a
        /// parameter; a device overrides it to choose and order them.
        /// </summary>
        protected virtual List<ParameterBase> GetParameters() =>
            GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => typeof(ParameterBase).IsAssignableFrom(p.PropertyType) && p.Name != nameof(Name) && p.GetIndexParameters().Length == 0)
                .Select(p => (ParameterBase)p.GetValue(this))
                .Where(p => p != null)
                .ToList();

        /// <summary>
        /// True when the circuit has room for the footprint after the move; the items to ignore
        /// are the others being moved with it.
        /// </summary>
        public virtual bool CanMove(PointI? delta, int rotationAngle = 0, bool horizontalFlip = false, bool verticalFlip = false, IList<IMovable> itemsToIgnore = null)
        {
            var ignored = new List<IMovable>(itemsToIgnore ?? new List<IMovable>()) { this };
            return Circuit == null || Circuit.CanPlaceItemAt(Geometry.NewFootPrint(Footprint, delta ?? new PointI(), rotationAngle), ignored, Pins?.Cast<Pin>().ToList());
        }

        /// <summary>
        /// Sets the unrotated box.
        /// </summary>
        public virtual void Resize(int left, int top, int width, int height)
        {
            _unrotatedLeft = left;
            _unrotatedTop = top;
            _unrotatedWidth = width;
            _unrotatedHeight = height;
            UpdateCoordinates();
        }

        #endregion

        #region Identity and state

        [NotMapped]
        public StringParameter Name
        {
            get => _name;
            set
            {
                if (value is not null)
                    value.Device = this;
                SetProperty(ref _name, value);
            }
        }

        public Guid InstanceID { get; set; } = Guid.NewGuid();

        [NotMapped]
        public Guid UndoTrackingId { get; set; } = Guid.NewGuid();

        public Circuit Circuit { get; set; }

        [NotMapped]
        public bool Deprecated { get; set; }

        [NotMapped]
        public bool IsBeta { get; set; }

        public bool Disabled
        {
            get => _disabled;
            set => SetProperty(ref _disabled, value);
        }

        public bool SubcircuitInSolver { get; set; }

        [NotMapped]
        public ObservableCollection<ILibraryItem> Childrens => null;

        #endregion

        #region Geometry

        [NotMapped]
        public int UnrotatedWidth
        {
            get => _unrotatedWidth;
            set => SetGeometry(ref _unrotatedWidth, value);
        }

        [NotMapped]
        public int UnrotatedHeight
        {
            get => _unrotatedHeight;
            set => SetGeometry(ref _unrotatedHeight, value);
        }

        public int UnrotatedLeft
        {
            get => _unrotatedLeft;
            set => SetGeometry(ref _unrotatedLeft, value);
        }

        public int UnrotatedTop
        {
            get => _unrotatedTop;
            set => SetGeometry(ref _unrotatedTop, value);
        }

        /// <summary>
        /// Degrees, a multiple of 90 from 0 to 270; positive turns clockwise on screen.
        /// </summary>
        public int RotationAngle
        {
            get => _rotationAngle;
            set => SetGeometry(ref _rotationAngle, ((value % 360) + 360) % 360);
        }

        public bool HorizontallyFlipped
        {
            get => _horizontallyFlipped;
            set => SetGeometry(ref _horizontallyFlipped, value);
        }

        public bool VerticallyFlipped
        {
            get => _verticallyFlipped;
            set => SetGeometry(ref _verticallyFlipped, value);
        }

        [NotMapped]
        public PointI PositionUnrotated => new(UnrotatedLeft, UnrotatedTop);

        [NotMapped]
        public PointI Position => Footprint.TopLeft;

        /// <summary>
        /// The rotated box in circuit coordinates, cached; setting it to null makes the next read
        /// compute it again.
        /// </summary>
        [NotMapped]
        public RectangleI Footprint
        {
            get
            {
                if (_footprint == null)
                {
                    PointF[] corners = { new(0, 0), new(1, 1) };
                    DeviceToCircuitMatrixTransform.TransformPoints(corners);
                    _footprint = new RectangleI(
                        (int)Math.Round(Math.Min(corners[0].X, corners[1].X)), (int)Math.Round(Math.Min(corners[0].Y, corners[1].Y)),
                        (int)Math.Round(Math.Max(corners[0].X, corners[1].X)), (int)Math.Round(Math.Max(corners[0].Y, corners[1].Y)));
                }
                return _footprint;
            }
            set => _footprint = value;
        }

        /// <summary>
        /// Maps the unit square of the unrotated box to circuit coordinates.
        /// </summary>
        [NotMapped]
        public Matrix3x2? DeviceToCircuitMatrixTransform => _deviceToCircuit ??= Geometry.TransformationMatrix(
            (UnrotatedLeft, UnrotatedTop),
            new PointF(UnrotatedLeft + UnrotatedWidth / 2f, UnrotatedTop + UnrotatedHeight / 2f),
            RotationAngle, UnrotatedWidth, UnrotatedHeight, HorizontallyFlipped, VerticallyFlipped);

        /// <summary>
        /// The inverse of DeviceToCircuitMatrixTransform; null while the box has no area.
        /// </summary>
        [NotMapped]
        public Matrix3x2? CircuitToDeviceMatrixTransform =>
            Matrix3x2.Invert(DeviceToCircuitMatrixTransform.Value, out var inverse) ? inverse : null;

        public bool CanMove(int deltaX, int deltaY, int rotationAngle = 0, bool horizontalFlip = false, bool verticalFlip = false, IList<IMovable> itemsToIgnore = null) =>
            CanMove(new PointI(deltaX, deltaY), rotationAngle, horizontalFlip, verticalFlip, itemsToIgnore);

        /// <summary>
        /// Moves the unrotated box by delta, turns the device by rotationAngle more degrees and
        /// toggles each flip asked for.
        /// </summary>
        public bool Move(PointI? delta, int rotationAngle = 0, bool horizontalFlip = false, bool verticalFlip = false)
        {
            var d = delta ?? new PointI();
            _unrotatedLeft += d.X;
            _unrotatedTop += d.Y;
            _rotationAngle = (((_rotationAngle + rotationAngle) % 360) + 360) % 360;
            _horizontallyFlipped ^= horizontalFlip;
            _verticallyFlipped ^= verticalFlip;
            UpdateCoordinates();
            return true;
        }

        public bool Move(int deltaX, int deltaY, int rotationAngle = 0, bool horizontalFlip = false, bool verticalFlip = false) =>
            Move(new PointI(deltaX, deltaY), rotationAngle, horizontalFlip, verticalFlip);

        public void RotateLeft() => Move(null, -90);

        public void HorizontalFlip() => Move(null, 0, true);

        public void VerticalFlip() => Move(null, 0, false, true);

        private void SetGeometry<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (SetProperty(ref field, value, propertyName))
                UpdateCoordinates();
        }

        /// <summary>
        /// Drops the cached transform and footprint, then moves pins and shapes to match.
        /// </summary>
        protected void UpdateCoordinates()
        {
            var oldFootprint = _footprint;
            _deviceToCircuit = null;
            _footprint = null;
            if (Pins != null)
                foreach (var pin in Pins)
                    pin.UpdatePinCoordinates();
            if (Shapes != null)
                foreach (var shape in Shapes)
                    shape.UpdateCircuitCoordinates();
            // The labels' cached footprints follow the device.
            foreach (var parameter in LabelledParameters())
                parameter.Footprint = null;
            if (Circuit != null && Circuit.Devices.Contains(this))
                Circuit.OnDeviceFootprintChanged(this, oldFootprint);
            OnPropertyChanged(nameof(Footprint));
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Labels of the visible parameters, Name first.
        /// </summary>
        [NotMapped]
        public IEnumerable<IDeviceShape> ParameterShapes =>
            LabelledParameters().Where(p => p.DisplayAttributes.IsVisible).Select(p => (IDeviceShape)p.create_shape()).ToList();

        /// <summary>
        /// Name and the other parameters, each told that it belongs to this device.
        /// </summary>
        internal IEnumerable<ParameterBase> LabelledParameters()
        {
            foreach (var parameter in GetParameters().Prepend(Name).Where(p => p != null))
            {
                parameter.Device = this;
                yield return parameter;
            }
        }

        /// <summary>
        /// Colours every shape with the colours of the signal type.
        /// </summary>
        public void SetColors(SignalType signalType)
        {
            if (Shapes != null)
                foreach (var shape in Shapes)
                    shape.SetColors(signalType);
        }

        /// <summary>
        /// Adds a "+" beside the positive pin, at a point of the unit square.
        /// </summary>
        protected void AddPositivePinFlag(PointF location, SignalType type)
        {
            var flag = new DeviceTextShape(location, 1, "+", this, 0.65f);
            flag.SetColors(type);
            Shapes.Add(flag);
        }

        /// <summary>
        /// Called by a parameter whose label moved, was resized, shown or hidden.
        /// </summary>
        public void on_parameter_moved(ParameterBase parameter, RectangleI oldFootprint)
        {
            OnPropertyChanged(nameof(ParameterShapes));
        }

        #endregion

        /// <summary>
        /// A new device of the same type (a subcircuit of the same definition) with the same name
        /// and parameter values, at the default place.
        /// </summary>
        public object Copy()
        {
            var copy = this is Subcircuit subcircuit ? new Subcircuit(subcircuit.Definition) : (Device)Activator.CreateInstance(GetType());
            foreach (var (source, target) in LabelledParameters().Zip(copy.LabelledParameters()))
            {
                target.UserValue = source.UserValue;
                target.DisplayAttributes = new ParameterDisplayAttributes(source.DisplayAttributes)
                {
                    UnrotatedWidth = source.DisplayAttributes.UnrotatedWidth,
                    UnrotatedHeight = source.DisplayAttributes.UnrotatedHeight
                };
            }
            copy.Disabled = Disabled;
            return copy;
        }

        #region Catalogue and named parameters

        /// <summary>
        /// A new device of the type registered under this library item name (an older name is
        /// renamed first); null for an unknown name.
        /// </summary>
        public static Device CreateDeviceFromName(string libraryItemName) => DeviceRegistry.CreateDevice(libraryItemName);

        public IReadOnlyDictionary<string, ParameterBase> GetNamedParameters() => DeviceRegistry.GetNamedParameters(this);

        public List<NamedDoubleParameter> NamedDoubleParameters { get; set; } = new();
        public List<NamedIntParameter> NamedIntParameters { get; set; } = new();
        public List<NamedStringParameter> NamedStringParameters { get; set; } = new();
        public List<NamedDoubleArrayParameter> NamedDoubleArrayParameters { get; set; } = new();
        public List<NamedDoubleMatrixParameter> NamedDoubleMatrixParameters { get; set; } = new();
        public List<NamedThermalDataParameter> NamedThermalDataCollection { get; set; } = new();

        /// <summary>
        /// Copies the named parameters into the lists that are saved: numbers, integers, arrays
        /// and matrices into their own lists, every other parameter as its text.
        /// </summary>
        public void CalculateNamedParameters()
        {
            NamedDoubleParameters.Clear();
            NamedIntParameters.Clear();
            NamedStringParameters.Clear();
            NamedDoubleArrayParameters.Clear();
            NamedDoubleMatrixParameters.Clear();
            // A thermal device's thermal data is kept as a reference to the stored thermal data.
            NamedThermalDataCollection.Clear();
            if (this is ThermalDevice { ThermalData: { } data })
                NamedThermalDataCollection.Add(new(nameof(ThermalDevice.ThermalData), data));
            foreach (var (name, parameter) in GetNamedParameters())
            {
                switch (parameter)
                {
                    case DoubleParameter p: NamedDoubleParameters.Add(new NamedDoubleParameter(name, p)); break;
                    case IntParameter p: NamedIntParameters.Add(new NamedIntParameter(name, p)); break;
                    case DoubleArrayParameter p: NamedDoubleArrayParameters.Add(new NamedDoubleArrayParameter(name, p)); break;
                    case DoubleMatrixParameter p: NamedDoubleMatrixParameters.Add(new NamedDoubleMatrixParameter(name, p)); break;
                    default: NamedStringParameters.Add(new NamedStringParameter(name, new StringParameter(parameter.UserValue))); break;
                }
            }
        }

        /// <summary>
        /// Gives the named parameters the values saved in the lists, after loading.
        /// </summary>
        public void UpdateNamedParameters()
        {
            var parameters = GetNamedParameters();
            var saved = NamedDoubleParameters.Select(p => (p.Name, (ParameterBase)p))
                .Concat(NamedIntParameters.Select(p => (p.Name, (ParameterBase)p)))
                .Concat(NamedStringParameters.Select(p => (p.Name, (ParameterBase)p)))
                .Concat(NamedDoubleArrayParameters.Select(p => (p.Name, (ParameterBase)p)))
                .Concat(NamedDoubleMatrixParameters.Select(p => (p.Name, (ParameterBase)p)));
            foreach (var (name, value) in saved)
                if (parameters.TryGetValue(name, out var parameter))
                    parameter.UserValue = value.UserValue;
            if (this is ThermalDevice thermal)
                thermal.ThermalData = NamedThermalDataCollection.FirstOrDefault()?.thermalData;
        }

        #endregion

        [NotMapped]
        public ISerializable SerializableCopy => new CopiableElements<Device>(this);

        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null) =>
            SetProperty(ref field, value, propertyName);
    }
}
