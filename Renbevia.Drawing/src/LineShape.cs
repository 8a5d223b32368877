using System;
using System.Drawing;

namespace Renbevia.Drawing
{
	/// <summary>
	/// A straight segment from Point0 to Point1, drawn in a single colour.
	/// </summary>
	public class LineShape : Shape
	{
        #region Members

        private Color _color;

        public Color Color
	    {
	        get { return _color;  }
	        set
	        {
	            if (_color != value)
	            {
	                _color = value;
	                RenderingData?.UpdateRenderingData(this);
	            }
	        }
	    }

        private PointF _point0 = new PointF(0f, 0f);

	    public PointF Point0
	    {
	        get => _point0;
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

        private PointF _point1 = new PointF(0f, 0f);

        public PointF Point1
	    {
	        get => _point1;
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

        private float _width = 1f;

	    public float Width
	    {
	        get => _width;
	        set
	        {
	            if (value != _width)
	            {
	                // Width is the stroke width and does not affect Footprint.
	                _width = value;
	                RenderingData?.UpdateRenderingData(this);
                }
	        }
	    }

        #endregion

        #region Constructor

        public LineShape(float x1, float y1, float x2, float y2, Color color, float width = 1f, float alpha = 1f) 
			: base()
		{
            Point0 = new PointF(x1, y1);
            Point1 = new PointF(x2, y2);
            Color = color;
            Alpha = alpha;
            Width = width;
		}

        #endregion

        private void CalculateFootprint()
        {
            var left = Math.Min(Point0.X, Point1.X);
            var top = Math.Min(Point0.Y, Point1.Y);
            var right = Math.Max(Point0.X, Point1.X);
            var bottom = Math.Max(Point0.Y, Point1.Y);
            var width = right - left;
            var height = bottom - top;
            Footprint = new RectangleF(left, top, width, height);
        }

        public override Shape Clone()
        {
            return new LineShape(Point0.X, Point0.Y, Point1.X, Point1.Y, Color, Width, Alpha);
        }
    }
}
