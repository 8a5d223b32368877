/*
 * Models a text annotation drawn as two shapes. One is a DeviceTextShape centred in the box, which
 * reads its string from Text through a delegate; the other is a DeviceRectangleShape border. Five
 * observable parameters, Text, FontSize, TextColor, BorderWidth and BorderColor, wrap fields whose
 * PropertyChanged event is hooked by their properties. A UserValue change, or a new parameter
 * object, runs create_or_update_shapes, which pushes font size, colours and border stroke onto the
 * two shapes. FontSize is held to 1..100 and BorderWidth to 0..100; Resized keeps the text shape's
 * size in step with the box.
 */
using Renbevia.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;
using WpfPropertyGrid = System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Annotation;

public class TextAnnotation : Data.Annotation
{
    public override string LibraryItemName
    {
        get => "Text";
        set
        {
        }
    }

    public override ModelType ModelType => ModelType.UndefinedType;

    /// <summary>
    /// Backs FontSize; after the tenth scaling in create_or_update_shapes, 10 draws at 1f.
    /// </summary>
    [ObservableParameter]
    private DoubleParameter fontSize = 10;

    /// <summary>
    /// Backs BorderWidth. The value 0 lies inside this class's 0..100 range and gives a zero stroke
    /// width.
    /// </summary>
    [ObservableParameter]
    private DoubleParameter borderWidth = 0;

    public override string Prefix { get; set; } = "Text";

    public TextAnnotation()
    {
        // The size must be set before any shape exists, because the text shape created by the
        // first create_or_update_shapes call takes UnrotatedWidth and UnrotatedHeight at that
        // moment.
        UnrotatedHeight = (int)PersistentHeight;
        UnrotatedWidth = (int)PersistentWidth;
        // Field initialisers have run, so Shapes is empty here. Whichever of these setters, or the
        // final call, first rebuilds creates both shapes.
        FontSize = 10;
        TextColor = Color.Blue;
        BorderWidth = 0;
        BorderColor = Color.Blue;

        // Reading each parameter through its getter attaches its change handler. This is where
        // Text gets its handler, since create_or_update_shapes reads Text only later, through the
        // delegate.
        Name.set_display_attributes(false, 2, -1, 2, 1);
        Text.set_display_attributes(false, 2, 1, 2, 1);
        FontSize.set_display_attributes(false, 1, 4, 4, 1);
        TextColor.set_display_attributes(false, 2, 4, 2, 1);
        BorderWidth.set_display_attributes(false, 1, 5, 4, 1);
        BorderColor.set_display_attributes(false, 2, 5, 2, 1);

        create_or_update_shapes();
    }

    /// <summary>
    /// Builds the text shape and the border shape once, when Shapes is empty, then refreshes both
    /// from the parameters. FontSize, TextColor, BorderWidth and BorderColor are read through their
    /// getters, which attaches any handler not yet attached.
    /// </summary>
    private void create_or_update_shapes()
    {
        var extremities = Extremities();
        var start = extremities.Item1;
        var end = extremities.Item2;
        if (Shapes.Count == 0)
        {
            // Text is passed as a delegate, so the shape reads the current string whenever it
            // needs it. The box size is copied only once here and is refreshed later by Resized.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceTextShape(new(0.5f, 0.5f),
                    UnrotatedWidth, UnrotatedHeight,
                    () => (string)Text,
                    this, 0.65f),
                new DeviceRectangleShape(new System.Drawing.PointF(0, 0), new System.Drawing.PointF(1, 1), this),
            };
        }

        // Both shapes are updated only while the list holds the text shape first and the rectangle
        // second; any other layout leaves them untouched.
        if (Shapes.Count >= 2 && Shapes[0] is DeviceTextShape text_shape &&
            Shapes[1] is DeviceRectangleShape rect_shape)
        {
            // Sizes map to tenths: FontSize 10 gives 1f, BorderWidth 0 gives 0f and BorderWidth
            // 100 gives 10f.
            text_shape.FontSize = (float)FontSize * 0.1f;
            text_shape.Color = TextColor.Color;
            text_shape.UpdateCircuitCoordinates();

            // Only the rectangle takes its corners from Extremities; the text shape keeps the
            // centre it was created with.
            rect_shape.Point0 = new System.Drawing.PointF(start.X, start.Y);
            rect_shape.Point1 = new System.Drawing.PointF(end.X, end.Y);
            rect_shape.StrokeWidth = (float)BorderWidth * 0.1f;
            rect_shape.StrokeColor = BorderColor.Color;

            rect_shape.UpdateCircuitCoordinates();
        }
    }

    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

    [ObservableParameter]
    private TextParameter text = "Text";

    [ObservableParameter]
    private ColorParameter textColor = Color.Blue;

    [ObservableParameter]
    private ColorParameter borderColor = Color.Blue;

    /// <summary>
    /// The getter attaches the handler on first read. The setter skips equal values; otherwise it
    /// moves the subscription to the new parameter, rebuilds the shapes and raises PropertyChanged.
    /// </summary>
    [WpfPropertyGrid.PropertyOrder(4)]
    [DisplayName("Border Color")]
    public ColorParameter BorderColor
    {
        get
        {
            if (!__observableParameter_BorderColorSubscribed && borderColor is not null)
            {
                borderColor.PropertyChanged += OnBorderColorParameterChanged;
                __observableParameter_BorderColorSubscribed = true;
            }
            return borderColor;
        }
        set
        {
            if (!EqualityComparer<ColorParameter>.Default.Equals(borderColor, value))
            {
                // Unsubscribe from old value
                if (borderColor is not null)
                {
                    borderColor.PropertyChanged -= OnBorderColorParameterChanged;
                    __observableParameter_BorderColorSubscribed = false;
                }
                borderColor = value;
                // Subscribe to new value
                if (value is not null)
                {
                    value.PropertyChanged += OnBorderColorParameterChanged;
                    __observableParameter_BorderColorSubscribed = true;
                    OnBorderColorParameterChanged(value);
                }
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// Only UserValue notifications rebuild the shapes and make this annotation raise
    /// PropertyChanged.
    /// </summary>
    private void OnBorderColorParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            if (borderColor is not null)
            {
                OnBorderColorParameterChanged(borderColor);
            }
            OnPropertyChanged();
        }
    }

    private void OnBorderColorParameterChanged(ColorParameter value)
    {
        create_or_update_shapes();
    }

    private bool __observableParameter_BorderColorSubscribed;

    /// <summary>
    /// Shown as "Border Size" and uses the same subscription pattern as BorderColor. NotMapped
    /// keeps it out of Entity Framework mapping.
    /// </summary>
    [DisplayName("Border Size")]
    [NotMapped]
    [WpfPropertyGrid.PropertyOrder(3)]
    public DoubleParameter BorderWidth
    {
        get
        {
            if (!__observableParameter_BorderWidthSubscribed && borderWidth is not null)
            {
                borderWidth.PropertyChanged += OnBorderWidthParameterChanged;
                __observableParameter_BorderWidthSubscribed = true;
            }
            return borderWidth;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(borderWidth, value))
            {
                // Unsubscribe from old value
                if (borderWidth is not null)
                {
                    borderWidth.PropertyChanged -= OnBorderWidthParameterChanged;
                    __observableParameter_BorderWidthSubscribed = false;
                }
                borderWidth = value;
                // Subscribe to new value
                if (value is not null)
                {
                    value.PropertyChanged += OnBorderWidthParameterChanged;
                    __observableParameter_BorderWidthSubscribed = true;
                    OnBorderWidthParameterChanged(value);
                }
                OnPropertyChanged();
            }
        }
    }

    private void OnBorderWidthParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            if (borderWidth is not null)
            {
                OnBorderWidthParameterChanged(borderWidth);
            }
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Clamps to 0..100, so the border can be set to nothing: -3 becomes 0 and 150 becomes 100. An
    /// out-of-range value is swapped through the setter for a new parameter, and the setter calls
    /// this handler again with the clamped value. The early return avoids a rebuild with the
    /// rejected value.
    /// </summary>
    private void OnBorderWidthParameterChanged(DoubleParameter value)
    {
        double v = value;
        double clamped = Math.Max(0.0, Math.Min(100.0, v));
        if (v != clamped)
        {
            BorderWidth = (DoubleParameter)clamped;
            return;
        }
        create_or_update_shapes();
    }

    private bool __observableParameter_BorderWidthSubscribed;

    /// <summary>
    /// Uses the same subscription pattern as BorderColor. NotMapped keeps it out of Entity
    /// Framework mapping.
    /// </summary>
    [DisplayName("Font Size")]
    [NotMapped]
    [WpfPropertyGrid.PropertyOrder(1)]
    public DoubleParameter FontSize
    {
        get
        {
            if (!__observableParameter_FontSizeSubscribed && fontSize is not null)
            {
                fontSize.PropertyChanged += OnFontSizeParameterChanged;
                __observableParameter_FontSizeSubscribed = true;
            }
            return fontSize;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(fontSize, value))
            {
                // Unsubscribe from old value
                if (fontSize is not null)
                {
                    fontSize.PropertyChanged -= OnFontSizeParameterChanged;
                    __observableParameter_FontSizeSubscribed = false;
                }
                fontSize = value;
                // Subscribe to new value
                if (value is not null)
                {
                    value.PropertyChanged += OnFontSizeParameterChanged;
                    __observableParameter_FontSizeSubscribed = true;
                    OnFontSizeParameterChanged(value);
                }
                OnPropertyChanged();
            }
        }
    }

    private void OnFontSizeParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            if (fontSize is not null)
            {
                OnFontSizeParameterChanged(fontSize);
            }
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Clamps to 1..100, so the smallest drawn font size is 0.1f. For example, 0 is replaced by 1
    /// through the setter, which re-runs this handler and rebuilds.
    /// </summary>
    private void OnFontSizeParameterChanged(DoubleParameter value)
    {
        double v = value;
        double clamped = Math.Max(1.0, Math.Min(100.0, v));
        if (v != clamped)
        {
            FontSize = (DoubleParameter)clamped;
            return;
        }
        create_or_update_shapes();
    }

    private bool __observableParameter_FontSizeSubscribed;

    /// <summary>
    /// A UserValue change rebuilds the shapes and raises PropertyChanged, while the new string
    /// reaches the text shape through its delegate.
    /// </summary>
    [WpfPropertyGrid.PropertyOrder(0)]
    [Category("Text")]
    public TextParameter Text
    {
        get
        {
            if (!__observableParameter_TextSubscribed && text is not null)
            {
                text.PropertyChanged += OnTextParameterChanged;
                __observableParameter_TextSubscribed = true;
            }
            return text;
        }
        set
        {
            if (!EqualityComparer<TextParameter>.Default.Equals(text, value))
            {
                // Unsubscribe from old value
                if (text is not null)
                {
                    text.PropertyChanged -= OnTextParameterChanged;
                    __observableParameter_TextSubscribed = false;
                }
                text = value;
                // Subscribe to new value
                if (value is not null)
                {
                    value.PropertyChanged += OnTextParameterChanged;
                    __observableParameter_TextSubscribed = true;
                    OnTextParameterChanged(value);
                }
                OnPropertyChanged();
            }
        }
    }

    private void OnTextParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            if (text is not null)
            {
                OnTextParameterChanged(text);
            }
            OnPropertyChanged();
        }
    }

    private void OnTextParameterChanged(TextParameter value)
    {
        create_or_update_shapes();
    }

    private bool __observableParameter_TextSubscribed;

    /// <summary>
    /// Uses the same subscription pattern as BorderColor. Its Color value becomes the text shape's
    /// colour on each rebuild.
    /// </summary>
    [WpfPropertyGrid.PropertyOrder(2)]
    [DisplayName("Text Color")]
    public ColorParameter TextColor
    {
        get
        {
            if (!__observableParameter_TextColorSubscribed && textColor is not null)
            {
                textColor.PropertyChanged += OnTextColorParameterChanged;
                __observableParameter_TextColorSubscribed = true;
            }
            return textColor;
        }
        set
        {
            if (!EqualityComparer<ColorParameter>.Default.Equals(textColor, value))
            {
                // Unsubscribe from old value
                if (textColor is not null)
                {
                    textColor.PropertyChanged -= OnTextColorParameterChanged;
                    __observableParameter_TextColorSubscribed = false;
                }
                textColor = value;
                // Subscribe to new value
                if (value is not null)
                {
                    value.PropertyChanged += OnTextColorParameterChanged;
                    __observableParameter_TextColorSubscribed = true;
                    OnTextColorParameterChanged(value);
                }
                OnPropertyChanged();
            }
        }
    }

    private void OnTextColorParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            if (textColor is not null)
            {
                OnTextColorParameterChanged(textColor);
            }
            OnPropertyChanged();
        }
    }

    private void OnTextColorParameterChanged(ColorParameter value)
    {
        create_or_update_shapes();
    }

    private bool __observableParameter_TextColorSubscribed;

    /// <summary>
    /// Copies bounds, text and the drawn style from another text box. Style is copied into the
    /// FontSize, colour and border parameters of this item as well as onto its shapes.
    /// </summary>
    public override void DuplicateSymbol(Data.Annotation other)
    {
        Resize(other.UnrotatedLeft, other.UnrotatedTop, other.UnrotatedWidth, other.UnrotatedHeight);
        if (other is TextAnnotation other_text)
        {
            // Each parameter is reached through its getter, which attaches its handler first, so
            // each copied value can trigger a rebuild through the UserValue notification. Text is
            // copied through its string conversion; the others copy UserValue directly.
            Text.UserValue = (string)other_text.Text;
            FontSize.UserValue = other_text.FontSize.UserValue;
            TextColor.UserValue = other_text.TextColor.UserValue;
            BorderWidth.UserValue = other_text.BorderWidth.UserValue;
            BorderColor.UserValue = other_text.BorderColor.UserValue;
            // The drawn style is copied only when both annotations still have at least two shapes,
            // typed as text then rectangle.
            if (Shapes.Count >= 2 && other_text.Shapes.Count >= 2)
            {
                if (Shapes[0] is Renbevia.Drawing.TextShape shape0 &&
                    other_text.Shapes[0] is Renbevia.Drawing.TextShape other_shape0 &&
                    Shapes[1] is Renbevia.Drawing.RectangleShape shape1 &&
                    other_text.Shapes[1] is Renbevia.Drawing.RectangleShape other_shape1)
                {
                    shape0.Color = other_shape0.Color;
                    shape0.FontSize = other_shape0.FontSize;
                    shape1.StrokeColor = other_shape1.StrokeColor;
                    shape1.StrokeWidth = other_shape1.StrokeWidth;
                }
            }
        }
    }

    /// <summary>
    /// The text shape holds its own width and height, copied from the box when it was created, so
    /// they are refreshed here after a resize. This method leaves the border rectangle as it is.
    /// </summary>
    public override void Resized()
    {
        if (Shapes.Count > 0 && Shapes[0] is DeviceTextShape text_shape)
        {
            text_shape.Width = UnrotatedWidth;
            text_shape.Height = UnrotatedHeight;
            text_shape.UpdateCircuitCoordinates();
        }
    }
}
