using Renbevia.Data.Drawing;
using System.ComponentModel;

namespace Renbevia.Data
{
    /// <summary>
    /// Represents a color parameter that encapsulates a hexadecimal color string and provides conversion between the
    /// string representation and a Color instance.
    /// </summary>
    /// <remarks>The ColorParameter class extends StringParameter to specifically handle color values,
    /// offering convenient conversion methods between hexadecimal strings and colors. This
    /// class is suitable for scenarios where color values need to be parameterized and manipulated as both strings and
    /// Color objects.</remarks>
    public class ColorParameter : StringParameter
    {
        /// <summary>
        /// Every constructor must call Initialize, otherwise edits to UserValue would not raise a
        /// change notice for Color.
        /// </summary>
        public ColorParameter() : base(string.Empty)
        {
            Initialize();
        }

        /// <summary>
        /// A null string is replaced by an empty string so that UserValue is never null when
        /// GetColor reads it.
        /// </summary>
        public ColorParameter(string value) : base(value ?? string.Empty)
        {
            Initialize();
        }

        public ColorParameter(System.Drawing.Color color) : base(DefaultColors.ColorToHex(color))
        {
            Initialize();
        }

        /// <summary>
        /// Forwards change notices: when UserValue changes, listeners bound to Color are told as
        /// well, because Color has no backing field of its own.
        /// </summary>
        private void Initialize()
        {
            // Subscribe to the base property change event
            this.PropertyChanged += delegate (object sender, PropertyChangedEventArgs args)
            {
                if (args.PropertyName == nameof(UserValue))
                {
                    OnPropertyChanged(nameof(Color));
                }
            };
        }

        /// <summary>
        /// Color is always derived from UserValue; the setter writes hex text, which raises the
        /// UserValue notice and then the Color notice.
        /// </summary>
        public System.Drawing.Color Color
        {
            get => GetColor();
            set => SetColor(value);
        }

        public System.Drawing.Color GetColor()
        {
            return DefaultColors.HexToColor(UserValue);
        }

        public void SetColor(System.Drawing.Color color)
        {
            UserValue = DefaultColors.ColorToHex(color);
        }

        public static implicit operator ColorParameter(string value)
            => new ColorParameter(value);

        public static implicit operator ColorParameter(System.Drawing.Color color)
            => new ColorParameter(color);

        /// <summary>
        /// A null parameter converts to Color.Empty rather than throwing.
        /// </summary>
        public static implicit operator System.Drawing.Color(ColorParameter parameter)
            => parameter?.GetColor() ?? System.Drawing.Color.Empty;
    }
}
