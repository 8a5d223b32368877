/*
 * Base for drawable shapes that tells an attached IRenderingData to refresh whenever a
 * render-affecting property actually changes. Alpha and Disabled compare before assigning, so
 * setting the same value again sends no update. When no rendering data is attached, the
 * notification is skipped.
 */
using System.Drawing;

namespace Renbevia.Drawing
{
    public interface IRenderingData
    {
        void UpdateRenderingData(Shape shape);
    }
    public abstract class Shape
    {
        /// <summary>
        /// Public field; whatever is assigned here receives UpdateRenderingData(this) after each
        /// effective property change.
        /// </summary>
        public IRenderingData RenderingData;
        public abstract Shape Clone();
        public RectangleF Footprint { get; protected set; }

        private float _alpha = 1.0f;

        public float Alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                if(_alpha != value)
                {
                    _alpha = value;
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }
        /// <summary>
        /// Colour that disabled shapes return instead of their own stroke colour.
        /// </summary>
        public static Color DisabledStrokeColor { get; } = Color.Gray;

        private bool _disabled;

        public bool Disabled
        {
            get => _disabled;
            set
            {
                if (_disabled != value)
                {
                    _disabled = value;
                    MarkRenderDirty();
                }
            }
        }

        /// <summary>
        /// Subclass setters call this so they all notify the same way; a null RenderingData makes
        /// it a no-op.
        /// </summary>
        protected void MarkRenderDirty() => RenderingData?.UpdateRenderingData(this);

        protected Shape() { }
    }
}
