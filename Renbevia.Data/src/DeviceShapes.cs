using System.Drawing;
using Renbevia.Drawing;

namespace Renbevia.Data
{
    /// <summary>
    /// Text centred on a point of the device's unit square, in a box of circuit units. Without a
    /// device the centre is already in circuit coordinates.
    /// </summary>
    public class DeviceTextShape : TextShape, IDeviceShape
    {
        /// <summary>
        /// Kept in device coordinates so each UpdateCircuitCoordinates call starts from the
        /// original point, and repeated updates do not apply the transform twice.
        /// </summary>
        private PointF _center;

        /// <summary>
        /// The text height also serves as the width, so this overload gives a square box.
        /// </summary>
        public DeviceTextShape(PointF center, float textHeight, string text, Device device, float fontSize = 0.65f)
            : this(center, textHeight, textHeight, text, device, fontSize)
        { }

        public DeviceTextShape(PointF center, float textHeight, GetTextDelegate getText, Device device, float fontSize = 0.65f)
            : this(center, textHeight, textHeight, getText, device, fontSize)
        { }

        public DeviceTextShape((double X, double Y) center, float textHeight, string text, Device device, float fontSize = 0.65f)
            : this(new PointF((float)center.X, (float)center.Y), textHeight, text, device, fontSize)
        { }

        public DeviceTextShape((double X, double Y) center, float textHeight, GetTextDelegate getText, Device device, float fontSize = 0.65f)
            : this(new PointF((float)center.X, (float)center.Y), textHeight, getText, device, fontSize)
        { }

        public DeviceTextShape(PointF center, float width, float height, string text, Device device, float fontSize)
            : base(text, RectangleF.Empty, "Arial", fontSize, Color.Black)
        {
            Initialize(center, width, height, device);
        }

        public DeviceTextShape(PointF center, float width, float height, GetTextDelegate getText, Device device, float fontSize)
            : base(getText, RectangleF.Empty, "Arial", fontSize, Color.Black)
        {
            Initialize(center, width, height, device);
        }

        /// <summary>
        /// Device, Width and Height must all be set before UpdateCircuitCoordinates runs, because
        /// the layout is built from them.
        /// </summary>
        private void Initialize(PointF center, float width, float height, Device device)
        {
            _center = center;
            Width = width;
            Height = height;
            Device = device;
            HorizontalAlignment = HorizontalTextAlignment.Center;
            VerticalAlignment = VerticalTextAlignment.Middle;
            UpdateCircuitCoordinates();
        }

        public Device Device { get; private set; }

        /// <summary>
        /// Size of the text box, in circuit units.
        /// </summary>
        public float Width { get; set; }

        public float Height { get; set; }

        public bool RotateWithDevice { get; set; }

        /// <summary>
        /// Only the centre is transformed; the box keeps its Width and Height, so a rotated device
        /// moves the box but does not turn or stretch it. For example, a centre mapped to (10, 20)
        /// with Width 2 and Height 1 gives Layout (9, 19.5, 2, 1).
        /// </summary>
        public void UpdateCircuitCoordinates()
        {
            // The point goes into an array because the transform writes its result back into that
            // array, which is read as center[0] below.
            PointF[] center = { _center };
            Device?.DeviceToCircuitMatrixTransform.TransformPoints(center);
            Layout = new RectangleF(center[0].X - Width / 2, center[0].Y - Height / 2, Width, Height);
        }

        public void SetColors(SignalType type)
        {
            // The fill colour is discarded; text takes only the stroke colour of its signal type.
            Drawing.DefaultColors.SetColors(type, out Color strokeColor, out Color _);
            Color = strokeColor;
        }
    }

    /// <summary>
    /// SVG path drawn into a box of the device's unit square. It is a logo that keeps its own
    /// colours, so SetColors leaves it as it is.
    /// </summary>
    public class DeviceSVGShape : SVGShape, IDeviceShape
    {
        /// <summary>
        /// The corners stay in device coordinates so the box can be rebuilt whenever the device
        /// moves.
        /// </summary>
        private PointF _point0;
        private PointF _point1;

        public DeviceSVGShape(float x1, float y1, float x2, float y2, float svgWidth, float svgHeight, string d, Device device)
            : base(x1, y1, x2, y2, svgWidth, svgHeight, d)
        {
            _point0 = new PointF(x1, y1);
            _point1 = new PointF(x2, y2);
            Device = device;
            UpdateCircuitCoordinates();
        }

        public Device Device { get; private set; }

        public void UpdateCircuitCoordinates()
        {
            PointF[] p = { _point0, _point1 };
            Device?.DeviceToCircuitMatrixTransform.TransformPoints(p);
            // Rotating or mirroring can swap the corners, so min and max make Point0 the top-left
            // and Point1 the bottom-right corner. For example, corners mapped to (5, 3) and (2, 4)
            // give Point0 (2, 3) and Point1 (5, 4).
            Point0 = new PointF(Math.Min(p[0].X, p[1].X), Math.Min(p[0].Y, p[1].Y));
            Point1 = new PointF(Math.Max(p[0].X, p[1].X), Math.Max(p[0].Y, p[1].Y));
        }

        public void SetColors(SignalType type)
        {
        }
    }

    /// <summary>
    /// Arrow between two points of the device's unit square.
    /// </summary>
    public class DeviceArrowShape : ArrowShape, IDeviceShape
    {
        /// <summary>
        /// A change to these public fields shows on screen only after the next
        /// UpdateCircuitCoordinates call.
        /// </summary>
        public PointF start_device_coordinates;
        public PointF end_device_coordinates;

        /// <summary>
        /// The base receives the device-space points, and UpdateCircuitCoordinates replaces Start
        /// and End straight away.
        /// </summary>
        public DeviceArrowShape(PointF start, PointF end, Device device)
            : base(start.X, start.Y, end.X, end.Y, Color.Black, 0.12f)
        {
            start_device_coordinates = start;
            end_device_coordinates = end;
            Device = device;
            UpdateCircuitCoordinates();
        }

        public Device Device { get; private set; }

        public void UpdateCircuitCoordinates()
        {
            PointF[] p = { start_device_coordinates, end_device_coordinates };
            Device?.DeviceToCircuitMatrixTransform.TransformPoints(p);
            // Start and End are not reordered, so the arrow keeps pointing the same way after any
            // transform.
            Start = p[0];
            End = p[1];
        }

        public void SetColors(SignalType type)
        {
            // The fill colour is discarded; the arrow takes only the stroke colour.
            Drawing.DefaultColors.SetColors(type, out Color strokeColor, out Color _);
            Color = strokeColor;
        }
    }
}
