/*
 * Holds how a parameter's label is drawn: visibility, device-relative location and unrotated size,
 * suffix, colour, font size and text alignment, each stored through BindableBase's SetProperty.
 * Location and colour serialize through custom JSON converters.
 */
using Renbevia.Drawing;
using Renbevia.Helper;
using System;
using System.Drawing;
using System.Text.Json.Serialization;
using System.Windows.Controls.WpfPropertyGrid;
using static Renbevia.Drawing.TextShape;

namespace Renbevia.Data
{
    public class ParameterDisplayAttributes : BindableBase, ICloneable
    {
        #region Private Fields

        /// <summary>
        /// Defaults place a 2 by 1 label at (1, 2), the same values set_display_attributes uses as
        /// its defaults.
        /// </summary>
        private PointI relativeLocation = new() { X = 1, Y = 2 };
        private Color color = Color.Black;
        private string suffix = string.Empty;

        private int width = 2;
        private int height = 1;
        private int font_size = 12;
        private HorizontalTextAlignment horizontalTextAlignment = HorizontalTextAlignment.Center;
        private VerticalTextAlignment verticalTextAlignment = VerticalTextAlignment.Middle;

        #endregion Private Fields

        #region Public Methods

        public ParameterDisplayAttributes() { }

        /// <summary>
        /// Copies every setting except UnrotatedWidth and UnrotatedHeight, which keep their
        /// defaults of 2 and 1.
        /// </summary>
        public ParameterDisplayAttributes(ParameterDisplayAttributes param)
        {
            IsVisible = param.IsVisible;
            RelativeLocation = param.RelativeLocation;
            Color = param.Color;
            Suffix = param.Suffix;
            FontSize = param.FontSize;
            HorizontalTextAlignment = param.HorizontalTextAlignment;
            VerticalTextAlignment = param.VerticalTextAlignment;
        }
        #endregion Public Methods

        #region Bindable Properties

        /// <summary>
        /// False by default, so a new label starts hidden.
        /// </summary>
        private bool isVisible;
        public bool IsVisible { get => isVisible; set => SetProperty(ref isVisible, value); }

        public string Suffix { get => suffix; set => SetProperty(ref suffix, value); }

        [JsonConverter(typeof(Repository.PointIConverter))]
        public PointI RelativeLocation { get => relativeLocation; set => SetProperty(ref relativeLocation, value); }

        public int UnrotatedWidth { get => width; set => SetProperty(ref width, value); }

        public int UnrotatedHeight { get => height; set => SetProperty(ref height, value); }

        /// <summary>
        /// Clamped to 4 through 32 before storing, also when set during deserialization; e.g. 40
        /// becomes 32 and 1 becomes 4.
        /// </summary>
        public int FontSize { get => font_size; set { value = Math.Min(value, 32); value = Math.Max(value, 4); SetProperty(ref font_size, value); } }

        public HorizontalTextAlignment HorizontalTextAlignment { get => horizontalTextAlignment; set => SetProperty(ref horizontalTextAlignment, value); }

        public VerticalTextAlignment VerticalTextAlignment { get => verticalTextAlignment; set => SetProperty(ref verticalTextAlignment, value); }

        [JsonConverter(typeof(Repository.ColorConverter))]
        public Color Color { get => color; set => SetProperty(ref color, value); }


        #endregion Bindable Properties

        /// <summary>
        /// MemberwiseClone copies all fields; location and colour are value types and strings are
        /// immutable, so the copy's settings change independently of the source.
        /// </summary>
        public object Clone() { return MemberwiseClone(); }
    }
}
