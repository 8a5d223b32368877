/*
 * Arrow shape defined by two endpoints, with stroke colour, width, head angle and ratio stored as
 * properties. Each setter ignores an unchanged value. A changed value calls MarkRenderDirty, and a
 * change to Start or End also recomputes Footprint as the axis-aligned box of the two endpoints.
 * The constructor assigns through these setters, so the same bookkeeping runs at creation.
 */
using System;
using System.Drawing;

namespace Renbevia.Drawing
{
    public class ArrowShape : Shape
    {
        private Color _color = Color.Black;
        public Color Color
        {
            get 
            {
                // While Disabled, reads return Shape.DisabledStrokeColor, but the stored colour is
                // kept and is returned again once Disabled is false.
                return Disabled? Shape.DisabledStrokeColor : _color; 
            }
            set
            {
                // Compares with the stored colour rather than the getter result, so a colour set
                // on a disabled arrow is still recorded.
                if (_color != value)
                {
                    _color = value;
                    MarkRenderDirty();
                }
            }
        }

        private PointF start = new PointF(0, 0);
        private PointF end = new PointF(0, 0);
        private float _width = 1;
        /// <summary>
        /// Default is π/6 radians, about 0.5236.
        /// </summary>
        private float angle = MathF.PI / 6;
        private float ratio = 0.1f;

        public PointF Start {
            get {return start;}
            set
            {
                if (value != start)
                {
                    start = value;
                    CalculateFootprint();
                    MarkRenderDirty();
                }
            }
        }
        
        public PointF End {
            get {return end; }
            set
            {
                if (value != end)
                {
                    end = value;
                    CalculateFootprint();
                    MarkRenderDirty();
                }
            }
        }
        
        public float Width
        {
            get { return _width; }
            set
            {
                if (value != _width)
                {
                    _width = value;
                    MarkRenderDirty();
                }
            }
        }
        
        public float Angle
        {
            get { return angle; }
            set
            {
                if (value != angle)
                {
                    angle = value;
                    MarkRenderDirty();
                }
            }
        }
        
        public float Ratio
        {
            get { return ratio; }
            set
            {
                if (value != ratio)
                {
                    ratio = value;
                    MarkRenderDirty();
                }
            }
        }
        
        /// <summary>
        /// Normalises the endpoints so the box never has negative width or height: Start (5,2) and
        /// End (1,8) give x 1, y 2, width 4, height 6. Width, Angle and Ratio do not enter it, and
        /// their setters do not call it.
        /// </summary>
        private void CalculateFootprint()
        {
            var xmin = MathF.Min(Start.X, End.X);
            var ymin = MathF.Min(Start.Y, End.Y);
            var maxx = MathF.Max(Start.X, End.X);
            var maxy = MathF.Max(Start.Y, End.Y);
            var width = maxx - xmin;
            var height = maxy - ymin;
            
            Footprint = new RectangleF(xmin, ymin, width, height);
        }



        /// <summary>
        /// Start and End are set before the colour, alpha and width, and alpha goes through the
        /// inherited Alpha property.
        /// </summary>
        public ArrowShape(float x1, float y1, float x2, float y2, Color color, float width = 1, float alpha = 1)
        {
            Start = new PointF(x1, y1);
            End = new PointF(x2, y2);
            Color = color;
            Alpha = alpha;
            Width = width;
        }

        /// <summary>
        /// Angle and Ratio are set after construction, so a clone keeps this arrow's head shape.
        /// The stored colour is copied, so cloning a disabled arrow keeps its real colour.
        /// </summary>
        public override Shape Clone()
        {
            return new ArrowShape(Start.X, Start.Y, End.X, End.Y, _color, Width, Alpha) { Angle = Angle, Ratio = Ratio };
        }
    }
}
