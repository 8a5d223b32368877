/*
 * Models a rectangle annotation drawn as one DeviceRectangleShape spanning the corners returned by
 * Extremities. Two observable parameters, BorderWidth and BorderColor, wrap fields whose
 * PropertyChanged event is hooked by their properties. A UserValue change, or the assignment of a
 * new parameter object, runs create_or_update_shapes, which pushes the corners, stroke width and
 * stroke colour onto the shape. BorderWidth is held to 1..100, and DuplicateSymbol copies another
 * rectangle's bounds and drawn stroke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;
using WpfPropertyGrid = System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Annotation;

public class RectangleAnnotation : Data.Annotation
{
    /// <summary>
    /// Backs BorderWidth and starts at 1, the lowest value OnBorderWidthParameterChanged accepts.
    /// </summary>
    [ObservableParameter]
    private DoubleParameter borderWidth = 1;

    public override string LibraryItemName
    {
        get => "Rectangle";
        set
        {
        }
    }

    public override ModelType ModelType => ModelType.UndefinedType;

    public override string Prefix { get; set; } = "Rect";

    public RectangleAnnotation()
    {
        // The unrotated size is taken from the persistent size before the first shape is built.
        UnrotatedHeight = (int)PersistentHeight;
        UnrotatedWidth = (int)PersistentWidth;
        // Field initialisers have run, so Shapes is an empty list here. Whichever of these
        // setters, or the final call, first runs create_or_update_shapes creates the rectangle
        // shape.
        BorderWidth = 1;
        BorderColor = System.Drawing.Color.Blue;

        // Reading the parameters through their getters here also attaches their change handlers.
        Name.set_display_attributes(false, 2, -1, 2, 1);
        BorderWidth.set_display_attributes(false, 1, 4, 4, 1);
        BorderColor.set_display_attributes(false, 2, 6, 2, 1);

        create_or_update_shapes();
    }

    /// <summary>
    /// Creates the rectangle shape when Shapes is null or empty, then sets its corners from
    /// Extremities and its stroke from the parameters. BorderWidth and BorderColor are read through
    /// their getters, which attaches any handler not yet attached.
    /// </summary>
    private void create_or_update_shapes()
    {
        var extremities = Extremities();
        var start = extremities.Item1;
        var end = extremities.Item2;
        if (Shapes == null || Shapes.Count == 0)
        {
            // The shape starts on the unit square, and its corners are overwritten straight
            // afterwards from Extremities.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceRectangleShape(new System.Drawing.PointF(0, 0), new System.Drawing.PointF(1, 1), this),
            };
        }

        var rect_shape = Shapes[0] as DeviceRectangleShape;
        if (rect_shape != null)
        {
            rect_shape.Point0 = new System.Drawing.PointF(start.X, start.Y);
            rect_shape.Point1 = new System.Drawing.PointF(end.X, end.Y);
            // The stroke is a tenth of the parameter: BorderWidth 20 gives 2f, and the range
            // 1..100 gives 0.1f..10f.
            rect_shape.StrokeWidth = (float)BorderWidth * 0.1f;
            rect_shape.StrokeColor = BorderColor.Color;

            rect_shape.UpdateCircuitCoordinates();
        }
    }

    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

    [ObservableParameter]
    private ColorParameter borderColor = Color.Blue;

    /// <summary>
    /// The getter attaches the handler on first read. The setter skips equal values; otherwise it
    /// moves the subscription from the old parameter to the new one, rebuilds the shape and raises
    /// PropertyChanged.
    /// </summary>
    [WpfPropertyGrid.PropertyOrder(2)]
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
    /// Only UserValue notifications rebuild the shape and make this annotation raise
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
    /// Uses the same subscription pattern as BorderColor. NotMapped keeps it out of Entity
    /// Framework mapping.
    /// </summary>
    [DisplayName("Border Width")]
    [NotMapped]
    [WpfPropertyGrid.PropertyOrder(1)]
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
    /// Clamps to 1..100. An out-of-range value such as 0.5 is replaced through the setter by a new
    /// parameter holding 1. The setter then re-enters this handler to rebuild with the clamped
    /// value, so the return skips a rebuild with the rejected one.
    /// </summary>
    private void OnBorderWidthParameterChanged(DoubleParameter value)
    {
        double v = value;
        double clamped = Math.Max(1.0, Math.Min(100.0, v));
        if (v != clamped)
        {
            BorderWidth = (DoubleParameter)clamped;
            return;
        }
        create_or_update_shapes();
    }

    private bool __observableParameter_BorderWidthSubscribed;

    public override void DuplicateSymbol(Data.Annotation other)
    {
        // The unrotated bounds are copied from any annotation type. For another
        // RectangleAnnotation, the stroke colour and width are also copied directly between the
        // first shapes, but only when both are Renbevia.Drawing.RectangleShape instances.
        Resize(other.UnrotatedLeft, other.UnrotatedTop, other.UnrotatedWidth, other.UnrotatedHeight);
        if (other is RectangleAnnotation other_rect)
        {
            if (Shapes[0] is Renbevia.Drawing.RectangleShape shape0 &&
                other_rect.Shapes[0] is Renbevia.Drawing.RectangleShape other_shape0)
            {
                shape0.StrokeColor = other_shape0.StrokeColor;
                shape0.StrokeWidth = other_shape0.StrokeWidth;
            }
        }
    }
}
