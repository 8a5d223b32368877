/*
 * Holds a device parameter's textual value together with the on-canvas label that shows it, and
 * lets that label be moved, resized and drawn in circuit space while its placement is stored
 * relative to the owning Device. Placement lives in ParameterDisplayAttributes in device units;
 * reading Footprint divides it by the device's size, maps it through the device transform and
 * caches the rounded rectangle. Move and Resize turn circuit-space input back into device units,
 * write the attributes, clear the cache and report the old footprint to Device.on_parameter_moved.
 * Attribute edits reach the cache through a PropertyChanged subscription that Clone and the
 * DisplayAttributes setter re-establish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Drawing;
using Renbevia.Helper;


namespace Renbevia.Data
{
    public abstract class ParameterBase : EntityBase, ICloneable, IMovable, ISelectable, IResizable
    {
        #region Private Fields

        private string userValue = string.Empty;
        /// <summary>
        /// Replaced in the constructor through the DisplayAttributes setter, which is what attaches
        /// the change handler; this initial instance never gets that handler.
        /// </summary>
        private ParameterDisplayAttributes displayAttributes = new();
        private bool editable = true;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Assigning through the property rather than the field subscribes
        /// DisplayAttributes_PropertyChanged, so later attribute edits clear the cached footprint.
        /// </summary>
        protected ParameterBase()
        {
            DisplayAttributes = new ParameterDisplayAttributes ();
        }

        #endregion Public Constructors

        #region Public Methods

        public object Clone()
        {
            // Shallow copy, so the clone shares Device with the original; the label attributes
            // are copied so the clone's label changes independently of the original's label.
            var clone = (ParameterBase)this.MemberwiseClone();
            // MemberwiseClone copied the original's cached rectangle reference; clearing it makes
            // the clone compute its own rectangle on first read.
            clone._footprint = null;
            // A System.Text.Json round trip gives an independent instance holding the serialized
            // properties; if deserialization returns null, default attributes are used.
            clone.displayAttributes = JsonSerializer.Deserialize<ParameterDisplayAttributes>(
                JsonSerializer.Serialize(displayAttributes)) ?? new ParameterDisplayAttributes();
            // The field is assigned directly, bypassing the DisplayAttributes setter, so the
            // clone's own handler must be attached here; the original's attributes object keeps
            // only the original's handler.
            clone.displayAttributes.PropertyChanged += clone.DisplayAttributes_PropertyChanged;
            return clone;
        }

        /// <summary>
        /// Returns the bare value; the label text built in create_shape also appends
        /// DisplayAttributes.Suffix.
        /// </summary>
        public override string ToString()
        {
            return UserValue;
        }

        /// <summary>
        /// Each assignment goes through a ParameterDisplayAttributes setter and can raise its
        /// PropertyChanged separately, so the footprint may be invalidated several times and
        /// Device.on_parameter_moved runs if visibility changes. The default placement equals the
        /// field defaults of a new ParameterDisplayAttributes.
        /// </summary>
        public void set_display_attributes(bool is_visible, int left = 1, int top = 2, int width = 2, int height = 1, string suffix="")
        {
            DisplayAttributes.IsVisible = is_visible;
            DisplayAttributes.RelativeLocation = new(left, top);
            DisplayAttributes.UnrotatedWidth = width;
            DisplayAttributes.UnrotatedHeight = height;
            DisplayAttributes.Suffix = suffix;
        }

        /// <summary>
        /// Uses reference equality: true only when this exact object is the Annotation's Name, not
        /// merely one with an equal value.
        /// </summary>
        private bool IsAnnotationNameParameter =>
            Device is Annotation && ReferenceEquals(Device.Name, this);

        /// <summary>
        /// Gives the matrix applied to label coordinates that have already been divided by the
        /// device's width and height. With no Device it is the identity, so coordinates pass
        /// through unchanged; ordinary parameters, and annotation names on a device of nonzero
        /// size, use the device's own matrix, or the identity when that is null.
        /// </summary>
        private Matrix3x2 GetParameterToCircuitTransform()
        {
            if (Device == null)
                return Matrix3x2.Identity;

            if (!IsAnnotationNameParameter ||
                Device.UnrotatedWidth != 0 && Device.UnrotatedHeight != 0)
            {
                return Device.DeviceToCircuitMatrixTransform ?? Matrix3x2.Identity;
            }

            // For an annotation name on a zero-width or zero-height device, the matrix is rebuilt
            // with each zero dimension replaced by 1, the same divisor GetSafeDeviceDimensions
            // uses, so dividing and transforming use a consistent scale of 1 on that axis.
            return Geometry.TransformationMatrix(
                (Device.UnrotatedLeft, Device.UnrotatedTop),
                Device.Footprint.Center,
                Device.RotationAngle,
                Device.UnrotatedWidth == 0 ? 1 : Device.UnrotatedWidth,
                Device.UnrotatedHeight == 0 ? 1 : Device.UnrotatedHeight,
                Device.HorizontallyFlipped,
                Device.VerticallyFlipped);
        }

        /// <summary>
        /// Inverse of GetParameterToCircuitTransform, used by Resize: the device's stored inverse
        /// when both dimensions are nonzero, otherwise the computed inverse, or the identity when
        /// the matrix cannot be inverted.
        /// </summary>
        private Matrix3x2 GetCircuitToDeviceTransformForResize()
        {
            if (Device == null)
                return Matrix3x2.Identity;

            if (Device.UnrotatedWidth != 0 && Device.UnrotatedHeight != 0)
                return Device.CircuitToDeviceMatrixTransform ?? Matrix3x2.Identity;
            else if (Matrix3x2.Invert(GetParameterToCircuitTransform(), out Matrix3x2 inverse))
                return inverse;
            else
                return Matrix3x2.Identity;
        }

        /// <summary>
        /// Returns the divisors used to normalize label coordinates; a zero dimension becomes 1 to
        /// avoid dividing by zero, while negative values are kept. Example: a 0 by 6 device gives
        /// (1, 6).
        /// </summary>
        private (float Width, float Height) GetSafeDeviceDimensions()
        {
            if (Device == null)
                return (1, 1);

            return (Device.UnrotatedWidth == 0 ? 1 : Device.UnrotatedWidth,
                    Device.UnrotatedHeight == 0 ? 1 : Device.UnrotatedHeight);
        }

        /// <summary>
        /// Gives a label size in whole units, at least 1: -3 becomes 3 and 0 becomes 1. Math.Abs
        /// throws OverflowException for int.MinValue.
        /// </summary>
        private static int PositiveAbsOrOne(int value)
        {
            return Math.Max(1, Math.Abs(value));
        }

        /// <summary>
        /// Keeps a finite positive measured size, otherwise falls back to the absolute stored size,
        /// and to 1 if that is also 0. Example: NaN with fallback -4 gives 4; 0 with fallback 0
        /// gives 1.
        /// </summary>
        private static float PositiveFiniteOrFallback(float value, int fallback)
        {
            if (!float.IsFinite(value) || value <= 0)
                value = Math.Abs(fallback);

            return value <= 0
                ? 1
                : value;
        }

        /// <summary>
        /// Computes the label's circuit-space bounds as floats; used by the Footprint getter and
        /// create_shape for ordinary parameters.
        /// </summary>
        private (float Left, float Top, float Right, float Bottom) GetTransformedBoundsF()
        {
            if (Device == null)
            {
                // Without a device the stored location and size are used directly; min and max
                // order the edges so a negative size still gives left <= right, e.g. X 5 with
                // width -3 spans 2 to 5.
                float rawLeft = DisplayAttributes.RelativeLocation.X;
                float rawTop = DisplayAttributes.RelativeLocation.Y;
                float rawRight = rawLeft + DisplayAttributes.UnrotatedWidth;
                float rawBottom = rawTop + DisplayAttributes.UnrotatedHeight;
                return (Math.Min(rawLeft, rawRight), Math.Min(rawTop, rawBottom),
                        Math.Max(rawLeft, rawRight), Math.Max(rawTop, rawBottom));
            }

            // Divides by the device size so the transform can scale back up; e.g. X 2 on a 4-wide
            // device becomes 0.5.
            var (width, height) = GetSafeDeviceDimensions();
            var normalizedLeft = DisplayAttributes.RelativeLocation.X / width;
            var normalizedTop = DisplayAttributes.RelativeLocation.Y / height;
            var normalizedRight = normalizedLeft + DisplayAttributes.UnrotatedWidth / width;
            var normalizedBottom = normalizedTop + DisplayAttributes.UnrotatedHeight / height;
            var transform = GetParameterToCircuitTransform();

            // All four corners are transformed because rotation or flipping can move any corner to
            // any side; the min and max below give the axis-aligned box around them.
            var topLeft = Geometry.TransformPointF(new PointF(normalizedLeft, normalizedTop), transform);
            var topRight = Geometry.TransformPointF(new PointF(normalizedRight, normalizedTop), transform);
            var bottomLeft = Geometry.TransformPointF(new PointF(normalizedLeft, normalizedBottom), transform);
            var bottomRight = Geometry.TransformPointF(new PointF(normalizedRight, normalizedBottom), transform);

            var left = Math.Min(Math.Min(topLeft.X, topRight.X), Math.Min(bottomLeft.X, bottomRight.X));
            var top = Math.Min(Math.Min(topLeft.Y, topRight.Y), Math.Min(bottomLeft.Y, bottomRight.Y));
            var right = Math.Max(Math.Max(topLeft.X, topRight.X), Math.Max(bottomLeft.X, bottomRight.X));
            var bottom = Math.Max(Math.Max(topLeft.Y, topRight.Y), Math.Max(bottomLeft.Y, bottomRight.Y));
            return (left, top, right, bottom);
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Raw value string edited in the property grid; the label shows it followed by the suffix.
        /// </summary>
        [DisplayName("Value")]
        [PropertyOrder(1)]
        public string UserValue
        {
            get => userValue;
            set => SetProperty(ref userValue, value);
        }


        [Browsable(true)]
        [PropertyOrder(10)]
        public ParameterDisplayAttributes DisplayAttributes
        {
            get => displayAttributes;
            // The handler is detached from the old instance before SetProperty swaps the field,
            // otherwise edits to a discarded object would still invalidate this footprint; null is
            // replaced by defaults so the handler always has a target, and the footprint is
            // cleared because the placement may differ.
            set
            {
                displayAttributes.PropertyChanged -= DisplayAttributes_PropertyChanged;
                SetProperty(ref displayAttributes, value ?? new ParameterDisplayAttributes());
                InvalidateFootprint();
                displayAttributes.PropertyChanged += DisplayAttributes_PropertyChanged;
            }
        }

        /// <summary>
        /// Not serialized, so a loaded parameter starts editable.
        /// </summary>
        [Browsable(false)]
        [JsonIgnore]
        public bool Editable
        {
            get => editable;
            set => SetProperty(ref editable, value);
        }

        /// <summary>
        /// Not serialized; assigning it raises no change notification and leaves any cached
        /// Footprint in place.
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public Device Device { get; set; }

        /// <summary>
        /// Forwards nested attribute changes and keeps the cached footprint in step with them.
        /// </summary>
        private void DisplayAttributes_PropertyChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ParameterDisplayAttributes.IsVisible))
            {
                // Visibility does not enter the footprint calculation, so the still-cached
                // Footprint is passed as the area to report.
                Device?.on_parameter_moved(
                    this,
                    Footprint);
            }

            // Raised with a dotted name such as DisplayAttributes.Suffix so listeners can tell
            // which attribute changed.
            OnPropertyChanged($"{nameof(DisplayAttributes)}.{e.PropertyName}");
            InvalidateFootprint();
        }


        /// <summary>
        /// Top-left corner of the label in circuit coordinates, taken from Footprint.
        /// </summary>
        public PointI Position => Footprint.TopLeft;

        /// <summary>
        /// Cached circuit-space rectangle; null means stale, and the Footprint getter rebuilds it
        /// on the next read.
        /// </summary>
        RectangleI _footprint;

        [Browsable(false)]
        public RectangleI Footprint
        {
            get
            {
                if (_footprint != null)
                    return _footprint;

                // Without a device the footprint is the stored location and size taken as circuit
                // coordinates.
                if (Device == null)
                {
                    _footprint = new(
                        DisplayAttributes.RelativeLocation,
                        DisplayAttributes.UnrotatedWidth,
                        DisplayAttributes.UnrotatedHeight);

                    return _footprint;
                }

                var (width, height) = GetSafeDeviceDimensions();

                // Annotation names keep their own size in circuit space instead of scaling with
                // the device; the absolute value, at least 1, keeps the box non-empty.
                int unscaledUnroatedWidth = PositiveAbsOrOne(DisplayAttributes.UnrotatedWidth);
                int unscaledUnroatedHeight = PositiveAbsOrOne(DisplayAttributes.UnrotatedHeight);

                float left = DisplayAttributes.RelativeLocation.X / width;
                float top = DisplayAttributes.RelativeLocation.Y / height;
                float normalizedWidth = DisplayAttributes.UnrotatedWidth / width;
                float normalizedHeight = DisplayAttributes.UnrotatedHeight / height;
                var matrixTransform = GetParameterToCircuitTransform();

                int left_int, top_int;
                int right_int;
                int bottom_int;

                // For an annotation name only the centre is transformed and the fixed-size box is
                // centred on it. Example: centre (10.4, 5.6), width 3, height 1 gives left
                // round(8.9) = 9, top round(5.1) = 5, right 12, bottom 6.
                if (IsAnnotationNameParameter)
                {
                    var center_x = left + DisplayAttributes.UnrotatedWidth * 0.5f / width;
                    var center_y = top + DisplayAttributes.UnrotatedHeight * 0.5f / height;
                    var center = Geometry.TransformPointF(new PointF(center_x, center_y), matrixTransform);
                    left_int = (int)Math.Round(center.X - unscaledUnroatedWidth * 0.5f);
                    top_int = (int)Math.Round(center.Y - unscaledUnroatedHeight * 0.5f);
                    right_int = left_int + unscaledUnroatedWidth;
                    bottom_int = top_int + unscaledUnroatedHeight;
                }
                else
                {
                    // Other parameters take the transformed bounding box; Math.Round uses banker's
                    // rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
                    var transformedBounds = GetTransformedBoundsF();
                    left_int = (int)Math.Round(transformedBounds.Left);
                    top_int = (int)Math.Round(transformedBounds.Top);
                    right_int = (int)Math.Round(transformedBounds.Right);
                    bottom_int = (int)Math.Round(transformedBounds.Bottom);
                }

                _footprint = new(
                    left_int,
                    top_int,
                    right_int,
                    bottom_int);

                return _footprint;
            }
            // A value set here is returned as is until the next invalidation replaces it with a
            // computed one.
            set => SetProperty(ref _footprint, value);
        }

        /// <summary>
        /// Labels impose no placement constraint: every move is accepted whatever the delta,
        /// rotation, flips or items to ignore.
        /// </summary>
        public bool CanMove(PointI? delta, int rotationAngle, bool horizontalFlip, bool verticalFlip, IList<IMovable> itemsToIgnore)
        {
            return true;
        }

        public bool CanMove(int deltaX, int deltaY, int rotationAngle, bool horizontalFlip, bool verticalFlip, IList<IMovable> itemsToIgnore)
        {
            return true;
        }

        /// <summary>
        /// Returns true in every case; a null or zero delta changes nothing and notifies no one.
        /// The rotationAngle and flip arguments are not used; the device's own rotation and flips
        /// are.
        /// </summary>
        public bool Move(PointI? delta, int rotationAngle, bool horizontalFlip = false, bool verticalFlip = false)
        {
            if (delta is not null && delta.Value != (0, 0))
            {
                // Captured before the change so Device.on_parameter_moved receives the area the
                // label occupied.
                var oldFootprint = Footprint;

                PointI relative_delta = delta.Value;
                if (Device != null)
                {
                    // The circuit-space delta is rotated back by the device angle and then
                    // mirrored on each flipped axis, giving a delta in the device's unrotated
                    // frame where RelativeLocation lives; e.g. on an unrotated, horizontally
                    // flipped device, (3, 0) becomes (-3, 0).
                    relative_delta = Geometry.RotateVector(delta.Value, -1 * Device.RotationAngle);
                    if (Device.HorizontallyFlipped)
                        relative_delta.X = -relative_delta.X;
                    if (Device.VerticallyFlipped)
                        relative_delta.Y = -relative_delta.Y;
                }

                // Goes through the RelativeLocation setter, so the attributes' change handler also
                // runs.
                DisplayAttributes.RelativeLocation += relative_delta;

                InvalidateFootprint();
                Device?.on_parameter_moved(this, oldFootprint);
            }
            return true;
        }

        /// <summary>
        /// Component form of the PointI overload.
        /// </summary>
        public bool Move(int deltaX, int deltaY, int rotationAngle, bool horizontalFlip = false, bool verticalFlip = false)
        {
            return Move(new PointI(deltaX, deltaY), rotationAngle, horizontalFlip, verticalFlip);
        }

        /// <summary>
        /// Creates a <see cref="DeviceTextShape"/> visual for this parameter.
        ///
        /// Annotation name parameters are rendered as top-level annotation
        /// objects, so their shape is placed at the center of <see cref="Footprint"/>
        /// without a parent device.
        ///
        /// Normal parameters are rendered by their parent device and therefore
        /// are placed in normalized device coordinates.
        /// </summary>
        internal DeviceTextShape create_shape()
        {
            if (IsAnnotationNameParameter)
            {
                var rectangle = Footprint;
                var unrotatedWidth = PositiveAbsOrOne(DisplayAttributes.UnrotatedWidth);
                var unrotatedHeight = PositiveAbsOrOne(DisplayAttributes.UnrotatedHeight);
                // Font size is scaled so the default of 12 maps to 0.65, the same factor passed to
                // the shape; e.g. 24 gives 1.3.
                return new(rectangle.Center, unrotatedWidth, unrotatedHeight, (UserValue + DisplayAttributes.Suffix), null, 0.65f)
                {
                    Color = DisplayAttributes.Color,
                    FontSize = DisplayAttributes.FontSize * 0.65f / 12,
                    HorizontalAlignment = DisplayAttributes.HorizontalTextAlignment,
                    VerticalAlignment = DisplayAttributes.VerticalTextAlignment
                };
            }

            // Position is the label's centre in normalized device coordinates, e.g. X 1 and width
            // 2 on a 4-wide device give 0.25 + 0.25 = 0.5, while width and height come from the
            // circuit-space bounds, so a rotated label gets the box it occupies after rotation.
            var (width, height) = GetSafeDeviceDimensions();
            var normalizedLeft = DisplayAttributes.RelativeLocation.X / width;
            var normalizedTop = DisplayAttributes.RelativeLocation.Y / height;
            var normalizedCenter = new PointF(
                normalizedLeft + DisplayAttributes.UnrotatedWidth * 0.5f / width,
                normalizedTop + DisplayAttributes.UnrotatedHeight * 0.5f / height);

            var transformedBounds = GetTransformedBoundsF();
            // PositiveFiniteOrFallback keeps the shape size positive when the transformed box is
            // empty or not finite.
            var visualWidth = PositiveFiniteOrFallback(transformedBounds.Right - transformedBounds.Left, DisplayAttributes.UnrotatedWidth);
            var visualHeight = PositiveFiniteOrFallback(transformedBounds.Bottom - transformedBounds.Top, DisplayAttributes.UnrotatedHeight);

            return new(normalizedCenter, visualWidth, visualHeight, (UserValue + DisplayAttributes.Suffix), Device,0.65f)
            {
                Color = DisplayAttributes.Color,
                FontSize = DisplayAttributes.FontSize * 0.65f / 12,
                HorizontalAlignment = DisplayAttributes.HorizontalTextAlignment,
                VerticalAlignment = DisplayAttributes.VerticalTextAlignment
            };
        }

        public ResizableType ResizeType()
        {
            return ResizableType.HeightAdorners;
        }

        /// <summary>
        /// Resizes in circuit space and then maps the result back into device-relative coordinates.
        /// </summary>
        public AdornerDirection Resize(AdornerDirection direction, PointI resize_position)
        {
            // All arithmetic works on the old circuit-space Footprint: the dragged handle moves
            // its edges and the opposite edges stay put. Example: left 10, width 4, TopLeft
            // dragged to X 8 gives left 8 and width 4 + 10 - 8 = 6. Directions not listed leave
            // the size unchanged.
            var oldFootprint = Footprint;
            var width = oldFootprint.Width;
            var height = oldFootprint.Height;
            var oldTop = oldFootprint.Top;
            var oldLeft = oldFootprint.Left;
            var newWidth = width;
            var newHeight = height;
            var newTop = oldTop;
            var newLeft = oldLeft;

            switch (direction)
            {
                case AdornerDirection.TopLeft:
                    newLeft = resize_position.X;
                    newTop = resize_position.Y;
                    newWidth = width + oldLeft - resize_position.X;
                    newHeight = height + oldTop - resize_position.Y;
                    break;
                case AdornerDirection.TopCenter:
                    newTop = resize_position.Y;
                    newHeight = height + oldTop - resize_position.Y;
                    break;
                case AdornerDirection.TopRight:
                    newTop = resize_position.Y;
                    newWidth = resize_position.X - oldLeft;
                    newHeight = height + oldTop - resize_position.Y;
                    break;
                case AdornerDirection.CenterRight:
                    newWidth = resize_position.X - oldLeft;
                    break;
                case AdornerDirection.BottomRight:
                    newWidth = resize_position.X - oldLeft;
                    newHeight = resize_position.Y - oldTop;
                    break;
                case AdornerDirection.BottomCenter:
                    newHeight = resize_position.Y - oldTop;
                    break;
                case AdornerDirection.BottomLeft:
                    newLeft = resize_position.X;
                    newWidth = width + oldLeft - resize_position.X;
                    newHeight = resize_position.Y - oldTop;
                    break;
                case AdornerDirection.CenterLeft:
                    newLeft = resize_position.X;
                    newWidth = width + oldLeft - resize_position.X;
                    break;
            }

            // A zero size is rejected: nothing changes, but the device is still told about the
            // current footprint.
            if (newWidth == 0 || newHeight == 0)
            {
                Device?.on_parameter_moved(this, oldFootprint);
                return direction;
            }

            // A negative size means the handle crossed the opposite edge, so the box is mirrored
            // across it. Example: left 10, width 4, CenterRight dragged to X 7 gives width 3 and
            // left 7; CenterLeft dragged to X 16 gives width 2 and left 14.
            if (newWidth < 0)
            {
                newWidth = -newWidth;
                if (direction == AdornerDirection.TopRight || direction == AdornerDirection.CenterRight || direction == AdornerDirection.BottomRight)
                    newLeft = oldLeft - newWidth;
                else
                    newLeft = oldLeft + width;
            }
            if (newHeight < 0)
            {
                newHeight = -newHeight;
                if (direction == AdornerDirection.BottomLeft || direction == AdornerDirection.BottomCenter || direction == AdornerDirection.BottomRight)
                    newTop = oldTop - newHeight;
                else
                    newTop = oldTop + height;
            }

            var resizedDisplayFootprint = new RectangleI(
                new PointI(newLeft, newTop),
                newWidth,
                newHeight);

            // Two opposite corners are mapped back to normalized device coordinates and multiplied
            // by the device size to get device units; min and max reorder them because rotation or
            // flipping can swap the corners.
            var circuitToDeviceTransform = GetCircuitToDeviceTransformForResize();

            var deviceTopLeft = Geometry.TransformPointF(
                new PointF(resizedDisplayFootprint.Left, resizedDisplayFootprint.Top),
                circuitToDeviceTransform);

            var deviceBottomRight = Geometry.TransformPointF(
                new PointF(resizedDisplayFootprint.Right, resizedDisplayFootprint.Bottom),
                circuitToDeviceTransform);

            var (deviceWidth, deviceHeight) = GetSafeDeviceDimensions();

            int left = (int)Math.Round(Math.Min(deviceTopLeft.X, deviceBottomRight.X) * deviceWidth);
            int top = (int)Math.Round(Math.Min(deviceTopLeft.Y, deviceBottomRight.Y) * deviceHeight);
            int right = (int)Math.Round(Math.Max(deviceTopLeft.X, deviceBottomRight.X) * deviceWidth);
            int bottom = (int)Math.Round(Math.Max(deviceTopLeft.Y, deviceBottomRight.Y) * deviceHeight);

            // Each assignment raises the attributes' PropertyChanged and so also invalidates the
            // footprint through the handler.
            DisplayAttributes.RelativeLocation = new PointI(left, top);
            DisplayAttributes.UnrotatedWidth = right - left;
            DisplayAttributes.UnrotatedHeight = bottom - top;

            InvalidateFootprint();
            Device?.on_parameter_moved(this, oldFootprint);
            // The handle direction is returned unchanged, even when the box was mirrored.
            return direction;
        }

        /// <summary>
        /// Clears the cache and raises a Footprint change so bindings read the recomputed
        /// rectangle.
        /// </summary>
        private void InvalidateFootprint()
        {
            _footprint = null;
            OnPropertyChanged(nameof(Footprint));
        }

        /// <summary>
        /// Returns the label's top-left and bottom-right corners in circuit coordinates.
        /// </summary>
        public (PointI, PointI) Extremities()
        {
            var footprint = Footprint;
            return (footprint.TopLeft, footprint.BottomRight);
        }
        #endregion Public Properties
    }
}
