using System;
using System.Drawing;
using Renbevia.Drawing;

namespace Renbevia.Data
{

    /// <summary>
    /// Arc stored in device-local coordinates and re-projected into circuit coordinates whenever
    /// the device moves, rotates or flips.
    /// </summary>
    public class DeviceArcShape : ArcSegmentShape, IDeviceShape
    {
        //The coordinates that are maintained for rendering as
        //they were defined when this shape was created

        private PointF _end;
        private PointF _start;
        private PointF _radius;
        private Direction _sweepDirection;

        public DeviceArcShape(float startX, float startY, float endX, float endY,
                                  float radiusX, float radiusY, float rotationAngle, Direction sweepDirection,
                                  Size arcSize, Device device, Color strokeColor, float strokeSize = 0.12f)
                                  : base(startX, startY, endX, endY, radiusX, radiusY, strokeColor, rotationAngle, strokeSize)
        {
            _start = new PointF() { X = startX, Y = startY };
            _end = new PointF() { X = endX, Y = endY };
            _radius = new PointF() { X = radiusX, Y = radiusY };
            _sweepDirection = sweepDirection;
            ArcSize = arcSize;
            Device = device;

            // Syncs the rendered geometry right away, so a new shape already follows the device
            // placement.
            UpdateCircuitCoordinates();
        }

        public DeviceArcShape(double startX, double startY, double endX, double endY,
                                  double radiusX, double radiusY, float rotationAngle, Direction sweepDirection,
                                  Size arcSize, Device device) :
                                  this((float)startX, (float)startY, (float)endX, (float)endY,
                                       (float)radiusX, (float)radiusY, rotationAngle, sweepDirection,
                                       arcSize, device, strokeColor: Color.Black, 0.12f)
        { }          

        public Device Device { get; private set; }

        public void SetColors(SignalType type) 
        {             
            Drawing.DefaultColors.SetColors(type, out Color strokeColor, out Color _);
            Color = strokeColor;            
        }

        /// <summary>
        /// After any size change, this method should be invoked to ensure
        /// the iCAS coordinate system is in sync with the device shape coords.
        /// </summary>
        public void UpdateCircuitCoordinates()
        {
            // Always starts from the stored local values, so repeated calls never apply the
            // transform twice.
            Start = _start;
            End = _end;
            RadiusX = _radius.X;
            RadiusY = _radius.Y;
            SweepDirection = _sweepDirection;
            if (Device != null)
            {
                //Transform the points from Device Local into iCAS coordinates
                //to render on the canvas in the correct location
                PointF[] p1 = { Start, End };
                Device.DeviceToCircuitMatrixTransform.TransformPoints(p1);
                Start = p1[0];
                End = p1[1];

                //Radius convert                                
                PointF r1 = new PointF(RadiusX, RadiusY);
                PointF[] p2 = { r1 };
                // TransformVectors applies rotation and scale but not translation, which suits a
                // radius. Rotation or mirroring can make a component negative, so the absolute
                // value is kept.
                Device.DeviceToCircuitMatrixTransform.TransformVectors(p2);
                RadiusX = Math.Abs(p2[0].X);
                RadiusY = Math.Abs(p2[0].Y);

                //Swap sweep when mirrored
                if ((Device.HorizontallyFlipped && !Device.VerticallyFlipped) ||
                   (!Device.HorizontallyFlipped && Device.VerticallyFlipped))
                {
                    SweepDirection = _sweepDirection == Direction.ClockWise ?
                        Direction.CounterClockWise : Direction.ClockWise;
                }
            }
            RenderingData?.UpdateRenderingData(this);          
        }
    }

    /// <summary>
    /// Ellipse kept in device-local coordinates and projected into circuit coordinates on each
    /// update.
    /// </summary>
    public class DeviceEllipseShape : EllipseShape, IDeviceShape
    {       
        private PointF _center;
        private PointF _radius;

        public Device Device { get; private set; }

        public DeviceEllipseShape(
            float centerX, float centerY, float radiusX, float radiusY, Device device)
            : base(centerX, centerY, radiusX, radiusY, strokeColor: Color.Black, strokeWidth: 0.12f)
        {
            _center = new PointF() { X = centerX, Y = centerY };
            _radius = new PointF() { X = radiusX, Y = radiusY };
            Device = device;
        }
        /// <summary>
        /// Unlike the other shapes, this one does not sync in its constructor.
        /// UpdateCircuitCoordinates must be called before its circuit coordinates follow the
        /// device.
        /// </summary>
        public DeviceEllipseShape(
            double centerX, double centerY, double radiusX, double radiusY, Device device)
            : this((float)centerX, (float)centerY, (float)radiusX, (float)radiusY, device)
        { }

        /// <summary>
        /// After any size change, this method should be invoked to ensure
        /// the iCAS coordinate system is in sync with the device shape coords.
        /// </summary>
        public void UpdateCircuitCoordinates()
        {
            Center = _center;
            RadiusX = _radius.X;
            RadiusY = _radius.Y;
            if (Device != null)
            {
                //Transform the points from a block into iCAS coordinates
                //(we never modify the block pin coords- only sync to render in CAS)
                PointF[] p1 = { Center };
                Device.DeviceToCircuitMatrixTransform.TransformPoints(p1);
                Center = p1[0];

                //Radius
                PointF r1 = new PointF(RadiusX, RadiusY);
                PointF[] r2 = { r1 };
                Device.DeviceToCircuitMatrixTransform.TransformVectors(r2);
                RadiusX = Math.Abs(r2[0].X);
                RadiusY = Math.Abs(r2[0].Y);
            }

            RenderingData?.UpdateRenderingData(this);            
        }
        public void SetColors(SignalType type)
        {
            Drawing.DefaultColors.SetColors(type, out Color strokeColor, out Color fillColor);
            StrokeColor = strokeColor;
            FillColor = fillColor;
        }
    }

    /// <summary>
    /// Axis-aligned rectangle kept as local corners and re-projected on each update.
    /// </summary>
    public class DeviceRectangleShape : RectangleShape, IDeviceShape
    {         
        private PointF _topLeft;
        private PointF _bottomRight;

        public DeviceRectangleShape(float left, float top, float right, float bottom, Device device = null)
            : base(left, top, right, bottom, strokeColor: Color.Black, strokeWidth: 0.12f)
        {
            _topLeft = new PointF(left, top);
            _bottomRight = new PointF(right, bottom);
            Device = device;
            UpdateCircuitCoordinates();
        }

        public DeviceRectangleShape(double left, double top, double right, double bottom, Device device = null)
            : this((float)left, (float)top, (float)right, (float)bottom, device)
        { }

        public DeviceRectangleShape(PointF topLeft, PointF bottomRight, Device device = null) 
            : this(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y, device)
        { }

        public DeviceRectangleShape((double x, double y) p1, (double x, double y) p2, Device device) 
            : this(new PointF((float)p1.x, (float)p1.y), new PointF((float)p2.x, (float)p2.y), device)
        { }

        /// <summary>
        /// Reference to the parent device
        /// </summary>
        public Device Device { get; private set; }        

        /// <summary>
        /// After any size change, this method should be invoked to ensure
        /// the iCAS coordinate system is in sync with the device shape coords.
        /// </summary>
        public void UpdateCircuitCoordinates()
        {
            Point0 = _topLeft;
            Point1 = _bottomRight;
            // The transform may not exist yet, for example while the device is being built. Local
            // coordinates are then used unchanged.
            if (Device != null && Device.DeviceToCircuitMatrixTransform != null)
            {
                //Transform the points from a device into iCAS coordinates
                PointF[] p = { _topLeft, _bottomRight };
                Device.DeviceToCircuitMatrixTransform.TransformPoints(p);

                //Potential to mirror, so check the orientation
                //mark coordinates are different after reflection.  
                float x0 = Math.Min(p[0].X, p[1].X);
                float x1 = Math.Max(p[0].X, p[1].X);
                float y0 = Math.Min(p[0].Y, p[1].Y);
                float y1 = Math.Max(p[0].Y, p[1].Y);

                Point0 = new PointF(x0, y0);
                Point1 = new PointF(x1, y1);
            }
            RenderingData?.UpdateRenderingData(this);            
        }

        public void SetColors(SignalType type) 
        {
            Drawing.DefaultColors.SetColors(type, out Color strokeColor, out Color fillColor);
            StrokeColor = strokeColor;
            FillColor = fillColor;
        }
    }

    /// <summary>
    /// Line segment kept in local coordinates and projected into circuit coordinates on each
    /// update.
    /// </summary>
    public class DeviceSegmentShape : LineShape, IDeviceShape
    {
        //Track start- and end-points of the line shape (before
        //any iCAS coordinate translation)
        private PointF _start;
        private PointF _end;

        /// <summary>
        /// Arguments are ordered x1, x2, y1, y2, not point by point. The PointF overload passes
        /// them in that order.
        /// </summary>
        public DeviceSegmentShape(float x1, float x2, float y1, float y2, Device device)
            : base(x1, y1, x2, y2, Color.Black, 0.12f)
        {
            _start = new PointF(x1, y1);
            _end = new PointF(x2, y2);
            Device = device;
            UpdateCircuitCoordinates();
        }
        public DeviceSegmentShape(double x1, double x2, double y1, double y2, Device device)
            : this((float)x1, (float)x2, (float)y1, (float)y2, device)
        { }
        public DeviceSegmentShape(PointF start, PointF end, Device device)
            : this(start.X, end.X, start.Y, end.Y, device)
        { }

        public void SetColors(SignalType type) 
        {
            Drawing.DefaultColors.SetColors(type, out Color strokeColor, out Color _);
            Color = strokeColor;            
        }

        public Device Device { get; private set; }

        /// <summary>
        /// After any size change, this method should be invoked to ensure
        /// the iCAS coordinate system is in sync with the device shape coords.
        /// </summary>
        public void UpdateCircuitCoordinates()
        {            
            Point0 = _start;
            Point1 = _end;
            if (Device != null && Device.DeviceToCircuitMatrixTransform != null)
            {
                //Transform the points from a block into iCAS coordinates
                //(we never modify the block pin coords- only sync to render in CAS)
                PointF[] p = { _start, _end };
                Device.DeviceToCircuitMatrixTransform.TransformPoints(p);
                Point0 = p[0];
                Point1 = p[1];
            }

            RenderingData?.UpdateRenderingData(this);            
        }
    }

    /// <summary>
    /// Triangle kept as local vertices A, B and C and projected into circuit coordinates on each
    /// update.
    /// </summary>
    public class DeviceTriangleShape : TriangleShape, IDeviceShape
    {
        //The coordinates that are maintained for rendering as
        //they were defined when this shape was created
        private PointF A;
        private PointF B;
        private PointF C;
        public DeviceTriangleShape(PointF P1, PointF P2, PointF P3, Device device)
            : base(P1.X, P1.Y, P2.X, P2.Y, P3.X, P3.Y, strokeColor: Color.Black, strokeWidth: 0.12f)
        {
            A = P1;
            B = P2;
            C = P3;
            Device = device;
            UpdateCircuitCoordinates();
        }
        public Device Device { get; private set; }

        /// <summary>
        /// After any size change, this method should be invoked to ensure
        /// the iCAS coordinate system is in sync with the device shape coords.
        /// </summary>
        public void UpdateCircuitCoordinates()
        {
            // The vertices are reset from local values first, so the transform below acts on local
            // points rather than on a result already transformed.
            Point0 = A;
            Point1 = B;
            Point2 = C;
            if (Device != null && Device.DeviceToCircuitMatrixTransform != null)
            {
                //Transform the points from a block into iCAS coordinates
                //(we never modify the block pin coords- only sync to render in CAS)
                PointF[] p = { Point0, Point1, Point2 };
                Device.DeviceToCircuitMatrixTransform.TransformPoints(p);
                Point0 = p[0];
                Point1 = p[1];
                Point2 = p[2];
            }            

            RenderingData?.UpdateRenderingData(this);            
        }
        public void SetColors(SignalType type)
        {
            Drawing.DefaultColors.SetColors(type, out Color strokeColor, out Color fillColor);
            StrokeColor = strokeColor;
            FillColor = fillColor;
        }
    }
}
