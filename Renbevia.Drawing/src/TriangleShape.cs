/*
 * Keeps three vertices, optional stroke and fill colours and a stroke width for a triangle. Moving
 * any vertex rebuilds Footprint from TopLeft and Size, which take the minimum and maximum over all
 * three points, and then notifies RenderingData; colour and width changes only notify. Clone
 * passes the vertices in their stored order, together with the style values and Alpha.
 */
using System;
using System.Drawing;

namespace Renbevia.Drawing
{
	/// <summary>
	/// A triangle defined by three points. Its bounds are the min and max over all three vertices.
	/// </summary>
	public class TriangleShape : Shape
	{
        #region Members

        PointF _point0 = new PointF(0f, 0f);

        public PointF Point0
        {
            get { return _point0; }
            set
            {
                if (value != _point0)
                {
                    _point0 = value;
                    CalculateFootprint();
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        PointF _point1 = new PointF(0f, 0f);

        public PointF Point1
        {
            get { return _point1; }
            set
            {
                if (value != _point1)
                {
                    _point1 = value;
                    CalculateFootprint();
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        PointF _point2 = new PointF(0f, 0f);

        public PointF Point2
        {
            get { return _point2; }
            set
            {
                if (value != _point2)
                {
                    _point2 = value;
                    CalculateFootprint();
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private Color? _strokeColor;

        public Color? StrokeColor
	    {
	        get { return _strokeColor;  }
	        set
	        {
	            if (_strokeColor != value)
	            {
	                _strokeColor = value;
	                RenderingData?.UpdateRenderingData(this);
	            }
	        }
	    }

        /// <summary>
        /// Starts at 1, matching the constructor default, so passing 1 causes no notification.
        /// </summary>
        private float _strokeWidth = 1f;

        public float StrokeWidth
	    {
	        get => _strokeWidth;
	        set
	        {
	            if (value != _strokeWidth)
	            {
	                _strokeWidth = value;
	                RenderingData?.UpdateRenderingData(this);
                }
	        }
	    }

        private Color? _fillColor;

        public Color? FillColor
	    {
	        get { return _fillColor;  }
	        set
	        {
                if (_fillColor != value)
	            {
	                _fillColor = value;
	                RenderingData?.UpdateRenderingData(this);
                }
	        }
	    }

        #endregion

        #region Constructor

        /// <summary>
        /// Vertices are set one at a time. The first Footprint covers Point0 and the origin, the
        /// second adds Point1, and the box spans all three vertices only after Point2 is set. If
        /// all three vertices are (0,0), no setter changes a value and Footprint is not assigned
        /// here.
        /// </summary>
        public TriangleShape(float x1, float y1, float x2, float y2, float x3, float y3,
                             Color? strokeColor = null, float strokeWidth = 1f, float strokeAlpha = 1f, Color? fillColor = null)
        {
            Point0 = new PointF(x1, y1);
            Point1 = new PointF(x2, y2);
            Point2 = new PointF(x3, y3);
            StrokeColor = strokeColor;
            StrokeWidth = strokeWidth;
            FillColor = fillColor;
            // The parameter is named strokeAlpha, but it sets the shared Alpha property, which
            // also applies to the fill.
            Alpha = strokeAlpha;
        }

        #endregion

        private void CalculateFootprint()
        {
            // When all three vertices lie on one horizontal or vertical line, the resulting
            // Footprint has a zero height or width.
            Footprint = new RectangleF(TopLeft, Size);
        }

        public override Shape Clone()
        {
            return new TriangleShape(Point0.X, Point0.Y, Point1.X, Point1.Y, Point2.X, Point2.Y, 
                                     StrokeColor, StrokeWidth, Alpha, FillColor);
        }

        /// <summary>
        /// Example: vertices (3,0), (0,4) and (5,6) give Left 0, Right 5, Top 0 and Bottom 6, so
        /// TopLeft is (0,0) and Size is (5,6).
        /// </summary>
        public float Left => Math.Min(Math.Min(Point0.X, Point1.X), Point2.X);
        public float Right => Math.Max(Math.Max(Point0.X, Point1.X), Point2.X);
        public float Top => Math.Min(Math.Min(Point0.Y, Point1.Y), Point2.Y);
        public float Bottom => Math.Max(Math.Max(Point0.Y, Point1.Y), Point2.Y);

        /// <summary>
        /// BottomRight is derived on demand from the same extremes and does not feed Footprint.
        /// </summary>
        public PointF BottomRight => new PointF(Right, Bottom);
        public PointF TopLeft => new PointF(Left, Top);
        public SizeF Size => new SizeF(Right - Left, Bottom - Top);
    }
}
