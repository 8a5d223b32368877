/*
 * Shape that places SVG path data or markup inside a rectangle spanned by two corner points, with
 * optional stroke and fill colours. Each setter ignores an unchanged value and otherwise calls
 * MarkRenderDirty. The point, size, path and markup setters also recompute Footprint. The derived
 * Left, Right, Top and Bottom properties normalise the corners, so either point may be any corner.
 * Disabled changes only the stroke colour that is read back, never the fill.
 */
using System;
using System.Drawing;

namespace Renbevia.Drawing
{
    public class SVGShape : Shape
    {
        private PointF _point0 = new PointF(0, 0);
        private PointF _point1 = new PointF(0, 0);
        private float _svg_width;
        private float _svg_height;
        /// <summary>
        /// Path data and markup start empty, and their setters turn null into an empty string, so
        /// neither property ever returns null.
        /// </summary>
        private string _svg_d = "";
        private string _svg_markup = "";
        private float _strokeWidth = 1;
        /// <summary>
        /// Null means no colour is set, and the getters return that null unchanged.
        /// </summary>
        private Color? _strokeColor = null;
        private Color? _fillColor = null;

        public PointF Point0
        {
            get { return _point0; }
            set
            {
                if (value != _point0)
                {
                    _point0 = value;
                    CalculateFootprint();
                    MarkRenderDirty();
                }
            }
        }

        public PointF Point1
        {
            get { return _point1; }
            set
            {
                if (value != _point1)
                {
                    _point1 = value;
                    CalculateFootprint();
                    MarkRenderDirty();
                }
            }
        }

        public float SVG_width
        {
            get { return _svg_width; }
            set
            {
                if (value != _svg_width)
                {
                    _svg_width = value;
                    CalculateFootprint();
                    MarkRenderDirty();
                }
            }
        }

        public float SVG_height
        {
            get { return _svg_height; }
            set
            {
                if (value != _svg_height)
                {
                    _svg_height = value;
                    CalculateFootprint();
                    MarkRenderDirty();
                }
            }
        }

        public string SVG_d
        {
            get { return _svg_d; }
            set
            {
                if (value == null) value = string.Empty;
                if (value != _svg_d)
                {
                    _svg_d = value;
                    CalculateFootprint();
                    MarkRenderDirty();
                }
            }
        }

        public string SVG_markup
        {
            get { return _svg_markup; }
            set
            {
                if (value == null) value = string.Empty;
                if (value != _svg_markup)
                {
                    _svg_markup = value;
                    CalculateFootprint();
                    MarkRenderDirty();
                }
            }
        }

        public Color? StrokeColor
        {
            // Only a non-null stroke colour is replaced while Disabled, so a shape with no stroke
            // colour still reads back null rather than the disabled colour.
            get { return Disabled && (_strokeColor!=null)? Shape.DisabledStrokeColor : _strokeColor; }
            set
            {
                // Compares the stored value rather than the getter result, so a colour assigned
                // while disabled is still recorded.
                if (_strokeColor != value)
                {
                    _strokeColor = value;
                    MarkRenderDirty();
                }
            }
        }

        public float StrokeWidth
        {
            get { return _strokeWidth; }
            set
            {
                if (value != _strokeWidth)
                {
                    _strokeWidth = value;
                    MarkRenderDirty();
                }
            }
        }

        public Color? FillColor
        {
            get { return _fillColor; }
            set
            {
                if (_fillColor != value)
                {
                    _fillColor = value;
                    MarkRenderDirty();
                }
            }
        }

        /// <summary>
        /// Uses the normalised TopLeft and Size, so only Point0 and Point1 decide the box: Point0
        /// (10,4) and Point1 (2,9) give Left 2, Top 4 and Size 8 by 5. SVG_width, SVG_height, SVG_d
        /// and SVG_markup do not change it.
        /// </summary>
        private void CalculateFootprint()
        {
            Footprint = new RectangleF(TopLeft, Size);
        }

        /// <summary>
        /// The points are assigned first so the footprint is computed from them. The remaining
        /// arguments pass through their setters, and a null d or svgMarkup ends up as an empty
        /// string.
        /// </summary>
        public SVGShape(float x1, float y1, float x2, float y2, float svg_width, float svg_height, string d, Color? strokeColor = null, float strokeWidth = 1, float alpha = 1, Color? fillColor = null, string svgMarkup = null)
        {
            Point0 = new PointF(x1, y1);
            Point1 = new PointF(x2, y2);
            StrokeColor = strokeColor;
            StrokeWidth = strokeWidth;
            FillColor = fillColor;
            Alpha = alpha;
            SVG_width = svg_width;
            SVG_height = svg_height;
            SVG_d = d;
            SVG_markup = svgMarkup ?? string.Empty;
        }

        public float Left { get { return MathF.Min(Point0.X, Point1.X); } }
        public float Right { get { return MathF.Max(Point0.X, Point1.X); } }
        public float Top { get { return MathF.Min(Point0.Y, Point1.Y); } }
        public float Bottom { get { return MathF.Max(Point0.Y, Point1.Y); } }
        public PointF BottomRight { get { return new PointF(Right, Bottom); } }
        public PointF TopLeft { get { return new PointF(Left, Top); } }
        /// <summary>
        /// Right minus Left and Bottom minus Top, so the size is never negative whichever way round
        /// the points are given.
        /// </summary>
        public SizeF Size { get { return new SizeF(Right - Left, Bottom - Top); } }
        public override Shape Clone()
        {
            // The stored stroke colour is copied, so cloning a disabled shape keeps its real
            // stroke colour.
            return new SVGShape(Point0.X, Point0.Y, Point1.X, Point1.Y, SVG_width, SVG_height, SVG_d, _strokeColor, StrokeWidth, Alpha, FillColor, SVG_markup);
        }
    }
}
