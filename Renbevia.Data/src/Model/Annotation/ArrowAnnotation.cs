/*
 * Models an arrow annotation drawn as one DeviceArrowShape between two corners of the unit square.
 * Three observable parameters, Direction, Width and Color, each wrap a field whose PropertyChanged
 * event is hooked by its property. A change to a parameter's UserValue, or the assignment of a new
 * parameter object, runs create_or_update_shapes, which reads all three parameters and pushes
 * endpoints, stroke width and colour onto the shape. Direction selects the corner pair in
 * Extremities, and Width is held to 1..100 before it reaches the shape. DuplicateSymbol copies
 * another arrow's bounds, parameters and drawn style.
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

public class ArrowAnnotation : Data.Annotation
{
    public override string LibraryItemName
    {
        get => "Arrow";
        set
        {
        }
    }

    public override ModelType ModelType => ModelType.UndefinedType;

    /// <summary>
    /// Backs Width and starts at 1, the lowest value OnWidthParameterChanged accepts.
    /// </summary>
    [ObservableParameter]
    private DoubleParameter width = 1;

    public override string Prefix { get; set; } = "A";

    public ArrowAnnotation()
    {
        // The unrotated size is taken from the persistent size before any shape is built.
        UnrotatedHeight = (int)PersistentHeight;
        UnrotatedWidth = (int)PersistentWidth;

        // Field initialisers have already run, so direction is 0 and Shapes is an empty list at
        // this point. If this assignment counts as a change, the setter's handler builds the shape
        // here; otherwise the call at the end of the constructor builds it.
        Width = 1;
        Color = System.Drawing.Color.Blue;

        // Each call reads its parameter through the property getter, which also attaches that
        // parameter's change handler on first read.
        Name.set_display_attributes(false, 2, -1, 2, 1);
        Direction.set_display_attributes(false, 1, 2, 4, 1);
        Width.set_display_attributes(false, 2, 4, 2, 1);
        Color.set_display_attributes(false, 2, 8, 2, 1);

        // Builds the arrow shape if no setter above did, and brings it in line with the current
        // parameters.
        create_or_update_shapes();
    }

    /// <summary>
    /// Creates the single arrow shape on first use, then rewrites its endpoints, width and colour
    /// from the parameters. Direction, Width and Color are read through their getters, so this also
    /// attaches any change handler that is not yet attached. Called from the constructor and from
    /// each parameter's change handler.
    /// </summary>
    private void create_or_update_shapes()
    {
        var extremities = Extremities();
        var start = extremities.Item1;
        var end = extremities.Item2;
        // A null or empty list is replaced by one arrow shape placed between the current
        // extremities.
        if (Shapes == null || Shapes.Count == 0)
        {
            Shapes = new List<IDeviceShape>()
            {
                new DeviceArrowShape(new System.Drawing.PointF(start.X, start.Y), new System.Drawing.PointF(end.X, end.Y), this),
            };
        }

        // The update runs on every call, including the call that has just created the shape. If
        // Shapes[0] is not a DeviceArrowShape, the update is skipped.
        var arrow_shape = Shapes[0] as DeviceArrowShape;
        if (arrow_shape != null)
        {
            arrow_shape.start_device_coordinates = new System.Drawing.PointF(start.X, start.Y);
            arrow_shape.end_device_coordinates = new System.Drawing.PointF(end.X, end.Y);
            // The parameter maps to a tenth in shape units. Width 5 gives 0.5f, and the clamped
            // range 1..100 gives 0.1f..10f.
            arrow_shape.Width = (float)Width * 0.1f;
            arrow_shape.Color = Color.Color;
            arrow_shape.UpdateCircuitCoordinates();
        }
    }

    public override List<Scope> Scopes { get; set; } = new List<Scope>();

    public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

    public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

    [ObservableParameter]
    private IntParameter direction = 0;

    [ObservableParameter]
    private ColorParameter color = System.Drawing.Color.Blue;

    /// <summary>
    /// The getter attaches OnColorParameterChanged to the current parameter the first time it is
    /// read, and the flag keeps it from being added twice. The setter ignores a value equal to the
    /// current one. Otherwise it detaches the old parameter, attaches the new one, rebuilds the
    /// shape at once and raises PropertyChanged. Assigning null detaches the old parameter and
    /// leaves the shape unchanged.
    /// </summary>
    [WpfPropertyGrid.PropertyOrder(2)]
    [DisplayName("Color")]
    public ColorParameter Color
    {
        get
        {
            if (!__observableParameter_ColorSubscribed && color is not null)
            {
                color.PropertyChanged += OnColorParameterChanged;
                __observableParameter_ColorSubscribed = true;
            }
            return color;
        }
        set
        {
            if (!EqualityComparer<ColorParameter>.Default.Equals(color, value))
            {
                // Unsubscribe from old value
                if (color is not null)
                {
                    color.PropertyChanged -= OnColorParameterChanged;
                    __observableParameter_ColorSubscribed = false;
                }
                color = value;
                // Subscribe to new value
                if (value is not null)
                {
                    value.PropertyChanged += OnColorParameterChanged;
                    __observableParameter_ColorSubscribed = true;
                    OnColorParameterChanged(value);
                }
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// Only UserValue notifications are acted on; other property names are ignored. The rebuild
    /// uses the field, which is the object this handler is attached to, and then this annotation
    /// raises PropertyChanged.
    /// </summary>
    private void OnColorParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            if (color is not null)
            {
                OnColorParameterChanged(color);
            }
            OnPropertyChanged();
        }
    }

    private void OnColorParameterChanged(ColorParameter value)
    {
        create_or_update_shapes();
    }

    /// <summary>
    /// True while OnColorParameterChanged is attached to color. The getter sets it on first read,
    /// and the setter clears it and sets it again when the parameter is replaced.
    /// </summary>
    private bool __observableParameter_ColorSubscribed;

    /// <summary>
    /// Uses the same subscription pattern as Color. Browsable(false) hides it from the property
    /// grid; its integer value selects the corner pair in Extremities.
    /// </summary>
    [WpfPropertyGrid.PropertyOrder(0)]
    [System.ComponentModel.Browsable(false)]
    public IntParameter Direction
    {
        get
        {
            if (!__observableParameter_DirectionSubscribed && direction is not null)
            {
                direction.PropertyChanged += OnDirectionParameterChanged;
                __observableParameter_DirectionSubscribed = true;
            }
            return direction;
        }
        set
        {
            if (!EqualityComparer<IntParameter>.Default.Equals(direction, value))
            {
                // Unsubscribe from old value
                if (direction is not null)
                {
                    direction.PropertyChanged -= OnDirectionParameterChanged;
                    __observableParameter_DirectionSubscribed = false;
                }
                direction = value;
                // Subscribe to new value
                if (value is not null)
                {
                    value.PropertyChanged += OnDirectionParameterChanged;
                    __observableParameter_DirectionSubscribed = true;
                    OnDirectionParameterChanged(value);
                }
                OnPropertyChanged();
            }
        }
    }

    private void OnDirectionParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            if (direction is not null)
            {
                OnDirectionParameterChanged(direction);
            }
            OnPropertyChanged();
        }
    }

    private void OnDirectionParameterChanged(IntParameter value)
    {
        create_or_update_shapes();
    }

    private bool __observableParameter_DirectionSubscribed;

    /// <summary>
    /// Uses the same subscription pattern as Color. NotMapped keeps it out of Entity Framework
    /// mapping.
    /// </summary>
    [DisplayName("Width")]
    [NotMapped]
    [WpfPropertyGrid.PropertyOrder(1)]
    public DoubleParameter Width
    {
        get
        {
            if (!__observableParameter_WidthSubscribed && width is not null)
            {
                width.PropertyChanged += OnWidthParameterChanged;
                __observableParameter_WidthSubscribed = true;
            }
            return width;
        }
        set
        {
            if (!EqualityComparer<DoubleParameter>.Default.Equals(width, value))
            {
                // Unsubscribe from old value
                if (width is not null)
                {
                    width.PropertyChanged -= OnWidthParameterChanged;
                    __observableParameter_WidthSubscribed = false;
                }
                width = value;
                // Subscribe to new value
                if (value is not null)
                {
                    value.PropertyChanged += OnWidthParameterChanged;
                    __observableParameter_WidthSubscribed = true;
                    OnWidthParameterChanged(value);
                }
                OnPropertyChanged();
            }
        }
    }

    private void OnWidthParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UserValue")
        {
            if (width is not null)
            {
                OnWidthParameterChanged(width);
            }
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Holds Width to 1..100. An out-of-range value is replaced by a new parameter holding the
    /// clamped value. If the setter treats that as a change, it detaches the rejected parameter and
    /// calls this handler again, which then rebuilds with the clamped value. For example, 250
    /// becomes 100 and draws at 10f, and 0.2 becomes 1 and draws at 0.1f. The return prevents a
    /// rebuild with the rejected value.
    /// </summary>
    private void OnWidthParameterChanged(DoubleParameter value)
    {
        double v = value;
        double clamped = Math.Max(1.0, Math.Min(100.0, v));
        if (v != clamped)
        {
            Width = (DoubleParameter)clamped;
            return;
        }
        create_or_update_shapes();
    }

    private bool __observableParameter_WidthSubscribed;

    public override ResizableType ResizeType()
    {
        return ResizableType.TwoAdorners;
    }

    /// <summary>
    /// Maps Direction onto a start corner and an end corner of the unit square, pairing (0,0) with
    /// TopLeft and (1,1) with BottomRight. For example, TopRightToBottomLeft starts at (1,0) and
    /// ends at (0,1). Any value that matches none of the four cases throws, and because
    /// create_or_update_shapes calls this method, such a value makes the rebuild fail.
    /// </summary>
    public override (PointI, PointI) Extremities()
    {
        switch ((ArrowDirection)(int)Direction)
        {
            case ArrowDirection.TopLeftToBottomRight:
                return ((0, 0), (1, 1));
            case ArrowDirection.BottomRightToTopLeft:
                return ((1, 1), (0, 0));
            case ArrowDirection.TopRightToBottomLeft:
                return ((1, 0), (0, 1));
            case ArrowDirection.BottomLeftToTopRight:
                return ((0, 1), (1, 0));
            default:
                throw new Exception($"Unknown ArrowDirection {Direction}");
        }
    }

    public override void DuplicateSymbol(Data.Annotation other)
    {
        // The unrotated bounds are copied from any annotation type; parameters and drawn style are
        // copied only from another ArrowAnnotation.
        Resize(other.UnrotatedLeft, other.UnrotatedTop, other.UnrotatedWidth, other.UnrotatedHeight);
        if (other is ArrowAnnotation other_arrow)
        {
            // Each parameter is reached through its getter, which attaches its change handler
            // first, so a UserValue notification from the copied value can rebuild the shape.
            Direction.UserValue = other_arrow.Direction.UserValue;
            Color.UserValue = other_arrow.Color.UserValue;
            Width.UserValue = other_arrow.Width.UserValue;
            // Copies the Color and Width parameters, then the drawn colour and width straight
            // onto the shape.
            if (Shapes[0] is DeviceArrowShape shape0 &&
                other_arrow.Shapes[0] is DeviceArrowShape other_shape0)
            {
                shape0.Color = other_shape0.Color;
                shape0.Width = other_shape0.Width;
            }
        }
    }
}
