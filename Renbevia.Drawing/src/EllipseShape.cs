/*
 * Describes an ellipse by its centre and two radii, with optional stroke and fill colours, a
 * stroke width and the base Alpha. Changing the centre or a radius recomputes Footprint as the
 * bounding box and then notifies RenderingData, while changing a colour or the width only
 * notifies. Clone passes every stored value back through the constructor.
 */
using System.Drawing;

namespace Renbevia.Drawing
{
	/// <summary>
	/// An ellipse given by its centre and two radii, with an optional stroke and fill.
	/// </summary>
	public class EllipseShape : Shape
	{
        #region Members

        private PointF _center = new PointF(0f, 0f);

        public PointF Center
        {
            get { return _center; }
            set
            {
                if (value != _center)
                {
                    _center = value;
                    CalculateFootprint();
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private float _radiusX;

        public float RadiusX
        {
            get { return _radiusX; }
            set
            {
                if (value != _radiusX)
                {
                    _radiusX = value;
                    CalculateFootprint();
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private float _radiusY;

        public float RadiusY
        {
            get { return _radiusY; }
            set
            {
                if (value != _radiusY)
                {
                    _radiusY = value;
                    CalculateFootprint();
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        /// <summary>
        /// A null value is kept as null and counts as a distinct value, so switching between null
        /// and a colour notifies the renderer.
        /// </summary>
        private Color? _strokeColor;

        public Color? StrokeColor
        {
            get { return _strokeColor; }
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
        /// Starts at 1. Changing it notifies the renderer but leaves Footprint alone, because the
        /// box is built from the centre and radii only.
        /// </summary>
        private float _strokeWidth = 1f;

        public float StrokeWidth
        {
            get { return _strokeWidth; }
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
            get { return _fillColor; }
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
        /// Each argument goes through its setter, so values equal to the field defaults (a zero
        /// centre or radius, null colours, width 1) cause no recompute or notification. With centre
        /// (0,0) and both radii 0, Footprint is not assigned here. Center is set while the radii
        /// are still 0, so the first Footprint is a zero-size box at the centre.
        /// </summary>
        public EllipseShape(float centerX, float centerY, float radiusX, float radiusY, Color? strokeColor = null, float strokeWidth = 1f, float alpha = 1f, Color? fillColor = null)
		{
            Center = new PointF(centerX, centerY);
            RadiusX = radiusX;
            RadiusY = radiusY;
            StrokeColor = strokeColor;
            StrokeWidth = strokeWidth;
            FillColor = fillColor;
            Alpha = alpha;
		}

        #endregion

        private void CalculateFootprint()
        {
            // Example: centre (10,20) with radii 3 and 4 gives x 7, y 16, width 6 and height 8. No
            // absolute value is taken, so a negative radius gives a negative width or height.
            Footprint = new RectangleF(Center.X - RadiusX, Center.Y - RadiusY, 2f * RadiusX, 2f * RadiusY);
        }

        public override Shape Clone()
        {
            return new EllipseShape(Center.X, Center.Y, RadiusX, RadiusY, StrokeColor, StrokeWidth, Alpha, FillColor);
        }
    }
}
