using System;
using System.Drawing;

namespace Renbevia.Drawing
{
	/// <summary>
	/// A stroked elliptical arc from Start to End. Every geometry or style change notifies the
	/// attached renderer, and geometry changes also recompute Footprint.
	/// </summary>
	public class ArcSegmentShape : Shape 
	{
		#region Enums

		public enum Direction
		{
			ClockWise,
			CounterClockWise
		}

		public enum Size
		{
			Small,
			Large
		}

        #endregion

        #region Members

        private PointF _start = new PointF(0f, 0f);

        public PointF Start
        {
            get { return _start; }
            set
            {
                // Setting an equal value returns early, so the renderer is notified only on an
                // actual change.
                if (value != _start)
                {
                    _start = value;
                    // Footprint is recomputed before the renderer is notified, so during the
                    // callback Footprint already holds the new bounds.
                    CalculateFootprint();
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private PointF _end = new PointF(0f, 0f);

        public PointF End
        {
            get { return _end; }
            set
            {
                if (value != _end)
                {
                    _end = value;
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

        private float _rotationAngle;

        public float RotationAngle
        {
            get { return _rotationAngle; }
            set
            {
                if (value != _rotationAngle)
                {
                    _rotationAngle = value;
                    CalculateFootprint();
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private Direction _sweepDirection;

        public Direction SweepDirection
        {
            get { return _sweepDirection; }
            set
            {
                if (value != _sweepDirection)
                {
                    _sweepDirection = value;
                    CalculateFootprint();
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private Size _arcSize;

        public Size ArcSize
        {
            get { return _arcSize; }
            set
            {
                if (value != _arcSize)
                {
                    _arcSize = value;
                    CalculateFootprint();
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private Color _color;

        public Color Color
        {
            get { return _color; }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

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

        #endregion

        #region Constructor

        public ArcSegmentShape(float startX, float startY, float endX, float endY,
                               float radiusX, float radiusY, Color strokeColor, float rotationAngle = 0f, 
                               float strokeWidth = 1f, float strokeAlpha = 1f)
        {
            Start = new PointF(startX, startY);
            End = new PointF(endX, endY);
            RadiusX = radiusX;
            RadiusY = radiusY;
            RotationAngle = rotationAngle;
            Color = strokeColor;
            Alpha = strokeAlpha;
            StrokeWidth = strokeWidth;
        }

        #endregion

        private void CalculateFootprint()
        {
            Footprint = new RectangleF(Math.Min(Start.X, End.X), Math.Min(Start.Y, End.Y),
                                       Math.Abs(End.X - Start.X), Math.Abs(End.Y - Start.Y));
        }

        public override Shape Clone()
        {
            var clone = new ArcSegmentShape(Start.X, Start.Y, End.X, End.Y,
                                       RadiusX, RadiusY, Color, RotationAngle,
                                       StrokeWidth, Alpha);
            clone.SweepDirection = SweepDirection;
            clone.ArcSize = ArcSize;
            return clone;
        }
    }
}
