using System;
using System.Drawing;

namespace Renbevia.Drawing
{
    /// <summary>
    /// A rectangle with elliptical corners. Radius.X and Radius.Y are the corner radii; they are
    /// part of the geometry and trigger a Footprint recompute but do not change the result.
    /// </summary>
    public class RoundedRectangleShape : Shape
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

        /// <summary>
        /// The backing field is a nullable Color, so a fill can be removed by setting null.
        /// Until one is set, it reads as null.
        /// </summary>
        Color? _fillColor;

        public Color? FillColor
	    {
	        get => _fillColor;
	        set
	        {
                // A null value removes the fill.
                if (_fillColor != value)
	            {
	                _fillColor = value;
	                RenderingData?.UpdateRenderingData(this);
                }
	        }
	    }

        PointF _radius = new PointF(0f, 0f);

        public PointF Radius
	    {
	        get { return _radius;  }
	        set
	        {
	            if (value != _radius)
	            {
	                _radius = value;
	                CalculateFootprint();
	                RenderingData?.UpdateRenderingData(this);
                }
	        }
	    }

        #endregion

        #region Constructor

        public RoundedRectangleShape(float x1, float y1, float x2, float y2, float radiusX, float radiusY, 
                                     Color? strokeColor = null, float strokeWidth = 1f, float alpha = 1f, Color? fillColor = null)
        {
            Point0 = new PointF(x1, y1);
            Point1 = new PointF(x2, y2);
            Radius = new PointF(radiusX, radiusY);
            StrokeColor = strokeColor;
            StrokeWidth = strokeWidth;
            FillColor = fillColor;
            Alpha = alpha;
        }
        #endregion

        private void CalculateFootprint()
        {
            Footprint = new RectangleF(TopLeft, Size);
        }

        public override Shape Clone()
        {
            return new RoundedRectangleShape(Point0.X, Point0.Y, Point1.X, Point1.Y, Radius.X, Radius.Y, 
                                             StrokeColor, StrokeWidth, Alpha, FillColor);
        }

        public float Left => Math.Min(Point0.X, Point1.X);
        public float Right => Math.Max(Point0.X, Point1.X);
        public float Top => Math.Min(Point0.Y, Point1.Y);
        public float Bottom => Math.Max(Point0.Y, Point1.Y);

        public PointF BottomRight => new PointF(Right, Bottom);
        public PointF TopLeft => new PointF(Left, Top);
        public SizeF Size => new SizeF(Right - Left, Bottom - Top);
	}
}
