/*
 * A shape that draws text from either a fixed Text string or a GetTextHandler callback, within a
 * layout rectangle and with font, colour and alignment settings. Each styling setter assigns only
 * on change and then notifies the attached rendering data. Layout also copies itself into the base
 * Footprint. Text and GetTextHandler are plain members, so changing them sends no notification.
 * Clone chooses the constructor that matches the text source and copies the alignment and
 * vertical-text settings afterwards.
 */
using System.Drawing;

namespace Renbevia.Drawing
{
	public class TextShape : Shape
	{
        #region Enums

        /// <summary>
        /// Explicit values, so casting a FontWeight to int gives 400 or 700.
        /// </summary>
        public enum FontWeight
        {
            Normal = 400,
            Bold = 700
        }

        public enum HorizontalTextAlignment
        {
            Left,
            Center,
            Right
        }

        /// <summary>
        /// Center is another name for Middle.
        /// </summary>
        public enum VerticalTextAlignment
        {
            Top,
            Middle,
            Bottom,
            /// <summary>
            /// Center has the same value as Middle, so it compares equal to Middle. Switching
            /// between the two names triggers no update.
            /// </summary>
            Center = Middle
        }

        #endregion

        #region Members

        public delegate string GetTextDelegate();

        /// <summary>
        /// When non-null, Clone carries this callback over instead of Text.
        /// </summary>
        public GetTextDelegate GetTextHandler;

        /// <summary>
        /// Auto-property: unlike the styling setters, changing Text does not call
        /// UpdateRenderingData.
        /// </summary>
        public string Text { get; set; }

        private RectangleF _layout;

        public RectangleF Layout
        {
            get { return _layout; }
            set
            {
                if (_layout != value)
                {
                    _layout = value;
                    // Footprint's setter is protected in Shape, and this is where TextShape
                    // assigns it. It is set before the notification, so the rendering data sees
                    // both values updated.
                    Footprint = _layout;
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private bool _verticalText;

        public bool VerticalText
	    {
	        get { return _verticalText; }
	        set
	        {
	            if (_verticalText != value)
	            {
	                _verticalText = value;
	                RenderingData?.UpdateRenderingData(this);
	            }
	        }
	    }

        private string _fontFamilyName;

        public string FontFamilyName
	    { 
            get => _fontFamilyName; 
            set
            {
	            if (_fontFamilyName != value)
	            {
	                _fontFamilyName = value;
	                RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private float _fontSize;

        public float FontSize
        {
            get => _fontSize;
            set
            {
                if (_fontSize != value)
                {
                    _fontSize = value;
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private FontWeight _fontWeight;

        public FontWeight Weight
        {
            get => _fontWeight;
            set
            {
                if (_fontWeight != value)
                {
                    _fontWeight = value;
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private HorizontalTextAlignment _horizontalAlignment;

        public HorizontalTextAlignment HorizontalAlignment
        {
            get => _horizontalAlignment;
            set
            {
                if (_horizontalAlignment != value)
                {
                    _horizontalAlignment = value;
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private VerticalTextAlignment _verticalAlignment;

        public VerticalTextAlignment VerticalAlignment
        {
            get => _verticalAlignment;
            set
            {
                if (_verticalAlignment != value)
                {
                    _verticalAlignment = value;
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }

        private Color _color;

        public Color Color
        {
            get => _color;
            set
            {
                if (_color != value)
                {
                    _color = value;
                    RenderingData?.UpdateRenderingData(this);
                }
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Shared by the public constructors. RenderingData is still null here, so the setters fire
        /// no notifications. _fontWeight starts at 0, which is not a named member, so Weight is
        /// always assigned. The alignments keep their defaults of Left and Top.
        /// </summary>
        TextShape(RectangleF layout, string fontFamilyName, float fontSize, 
                  Color foregroundColor, float foregroundAlpha = 1.0f, FontWeight fontWeight = FontWeight.Normal)
            :base()
        {
            Layout = layout;
            FontFamilyName = fontFamilyName;
            FontSize = fontSize;
            Color = foregroundColor;
            Alpha = foregroundAlpha;
            Weight = fontWeight;
        }

        public TextShape(string text, RectangleF layout, string fontFamilyName, float fontSize, Color foregroundColor, float foregroundAlpha = 1.0f, FontWeight fontWeight = FontWeight.Normal)
            : this(layout, fontFamilyName, fontSize, foregroundColor, foregroundAlpha, fontWeight)
        {
            // Assigned after the chained constructor has run. GetTextHandler stays null.
            Text = text;
        }

        public TextShape(GetTextDelegate getText, RectangleF layout,
            string fontFamilyName, float fontSize, Color foregroundColor, float foregroundAlpha = 1.0f, FontWeight fontWeight = FontWeight.Normal)
            : this(layout, fontFamilyName, fontSize, foregroundColor, foregroundAlpha, fontWeight)
        {
            // Text stays null, so the callback is the only text source.
            GetTextHandler = getText;
        }

        public TextShape(string text, RectangleF layout, string fontFamilyName, float fontSize, Color foregroundColor, float alpha, FontWeight weight,
            HorizontalTextAlignment horizontalAlignment, VerticalTextAlignment verticalAlignment)
            : this(text, layout, fontFamilyName, fontSize, foregroundColor, alpha, weight)
        {
            // Only this overload sets the alignments; the other constructors leave them at Left
            // and Top.
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
        }
        #endregion

        public override Shape Clone()
        {
            // If both a handler and Text are set, only the handler is carried over and Text is
            // dropped.
            var clone = GetTextHandler != null
                ? new TextShape(GetTextHandler, Layout, FontFamilyName, FontSize, Color, Alpha, Weight)
                : new TextShape(Text, Layout, FontFamilyName, FontSize, Color, Alpha, Weight);
            // Copied after construction because the constructors chosen above take no alignment or
            // vertical-text arguments. RenderingData is not copied, so the clone starts detached
            // and these setters notify nothing.
            clone.HorizontalAlignment = HorizontalAlignment;
            clone.VerticalAlignment = VerticalAlignment;
            clone.VerticalText = VerticalText;
            return clone;
        }
    }
}
