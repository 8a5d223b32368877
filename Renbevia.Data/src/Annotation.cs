/*
 * Provides the shared base for annotation devices that can be resized, moved and selected, keeping
 * a persistent width and height parameter alongside the unrotated geometry. A drag on a resize
 * handle enters Resize(direction, Position), which rebuilds the box either from one of eight edge
 * and corner handles or, in two-handle mode, from a start and an end point. Both paths finish in
 * Resize(left, top, width, height), which records the size in the persistent parameters, passes
 * the box to the base device and then calls the Resized hook. The handle returned by a drag may
 * differ from the one passed in, because dragging past the opposite edge mirrors the box.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Renbevia.Data
{
    public abstract class Annotation : Device,
        IResizable, IMovable, ISelectable
    {
        /// <summary>
        /// Field initializers have already set both parameters to 4 when this body runs, so the
        /// display attributes are applied to those initial parameter objects.
        /// </summary>
        public Annotation()
        {
            persistent_width.set_display_attributes(false, 2, 1, 2, 1, "");
            persistent_height.set_display_attributes(false, 1, 4, 4, 1, "");
        }

        /// <summary>
        /// Initialised from the integer 4 through an implicit conversion to IntParameter;
        /// persistent_height below is set up the same way.
        /// </summary>
        private IntParameter persistent_width = 4;
        public abstract void DuplicateSymbol(Annotation other);


        #region IResizable Members

        /// <summary>
        /// Reports UndefinedType for every annotation unless a subclass overrides it.
        /// </summary>
        public override ModelType ModelType
        {
            get
            {
                return ModelType.UndefinedType;
            }
        }

        [NotMapped]
        [Browsable(false)]
        public IntParameter PersistentWidth
        {
            get { return persistent_width; }
            // After storing the new parameter, the setter copies its value into UnrotatedWidth.
            // Resize(left, top, width, height) writes UserValue on the existing parameter instead,
            // so it does not pass through this setter.
            set
            {
                SetProperty(ref persistent_width, value);
                UnrotatedWidth = persistent_width;
            }
        }

        private IntParameter persistent_height = 4;

        [NotMapped]
        [Browsable(false)]
        public IntParameter PersistentHeight
        {
            get { return persistent_height; }
            // Mirrors PersistentWidth: the new parameter's value is copied into UnrotatedHeight.
            set
            {
                SetProperty(ref persistent_height, value);
                UnrotatedHeight = persistent_height;
            }
        }

        /// <summary>
        /// HeightAdorners selects eight-handle edge and corner resizing in Resize; a subclass
        /// returning TwoAdorners gets start and end point resizing instead.
        /// </summary>
        public virtual ResizableType ResizeType()
        {
            return ResizableType.HeightAdorners;
        }

        public AdornerDirection Resize(AdornerDirection direction, PointI Position)
        {
            // The original box is kept in w, h, top and left because the new_ values start as
            // copies and are overwritten per handle, while the fixed opposite edge must still be
            // computed from the old ones.
            int w = UnrotatedWidth;
            int h = UnrotatedHeight;
            int top = UnrotatedTop;
            int left = UnrotatedLeft;

            int new_w = UnrotatedWidth;
            int new_h = UnrotatedHeight;
            int new_top = UnrotatedTop;
            int new_left = UnrotatedLeft;
            if (ResizeType() == ResizableType.HeightAdorners)
            {
                switch (direction)
                {
                    case AdornerDirection.TopLeft:
                        new_left = Position.X;
                        new_top = Position.Y;
                        // Left and top handles keep the opposite edge fixed: with left 10 and
                        // width 20 the right edge is 30, and dragging to X 15 gives new_left 15
                        // and new_w 20 + 10 - 15 = 15, still ending at 30.
                        new_w = w + left - Position.X;
                        new_h = h + top - Position.Y;
                        break;
                    case AdornerDirection.TopCenter:
                        new_top = Position.Y;
                        new_h = h + top - Position.Y;
                        break;
                    case AdornerDirection.TopRight:
                        new_top = Position.Y;
                        // Right and bottom handles keep the left or top edge and measure the size
                        // from it to the pointer.
                        new_w = Position.X - UnrotatedLeft;
                        new_h = h + top - Position.Y;
                        break;
                    case AdornerDirection.CenterRight:
                        new_w = Position.X - UnrotatedLeft;
                        break;
                    case AdornerDirection.BottomRight:
                        new_w = Position.X - UnrotatedLeft;
                        new_h = Position.Y - UnrotatedTop;
                        break;
                    case AdornerDirection.BottomCenter:
                        new_h = Position.Y - UnrotatedTop;
                        break;
                    case AdornerDirection.BottomLeft:
                        new_left = Position.X;
                        new_w = w + left - Position.X;
                        new_h = Position.Y - UnrotatedTop;
                        break;
                    case AdornerDirection.CenterLeft:
                        new_left = Position.X;
                        new_w = w + left - Position.X;
                        break;
                }

                // A zero width or height leaves the annotation untouched and keeps the same
                // handle, so a drag exactly onto the opposite edge is ignored.
                if (new_w == 0 || new_h == 0)
                {
                    return direction;
                }

                // A negative width means the pointer crossed the fixed edge. For a right handle,
                // left 10 and X 4 give -6, so the box spans 4 to 10. For a left handle, left 10,
                // width 20 and X 35 give -5, so the box starts at the old right edge 30 and spans
                // to 35.
                if (new_w < 0)
                {
                    new_w = -new_w;
                    if (direction == AdornerDirection.TopRight
                        || direction == AdornerDirection.CenterRight
                        || direction == AdornerDirection.BottomRight)
                    {
                        new_left = left - new_w;
                    }
                    else
                    {
                        new_left = left + w;
                    }
                    // Swapping to the mirrored handle lets the caller keep dragging the handle
                    // that is now on the pointer's side.
                    direction = horizontal_flip(direction);
                }
                // Tested with the possibly flipped direction; horizontal_flip keeps the top and
                // bottom rows, so the row check here still holds.
                if (new_h < 0)
                {
                    new_h = -new_h;
                    if (direction == AdornerDirection.BottomLeft
                        || direction == AdornerDirection.BottomCenter
                        || direction == AdornerDirection.BottomRight)
                    {
                        new_top = top - new_h;
                    }
                    else
                    {
                        new_top = top + h;
                    }
                    direction = vertical_flip(direction);
                }

                Resize(new_left, new_top, new_w, new_h);
            }
            else if (ResizeType() == ResizableType.TwoAdorners)
            {
                // Each extremity selects a footprint corner: a coordinate of 0 picks Left or Top,
                // anything else picks Right or Bottom. The default (0,0),(1,1) gives the top-left
                // and bottom-right corners.
                var (center_ex, arrow_ex) = Extremities();

                int center_x = center_ex.X == 0 ? Footprint.Left : Footprint.Right;
                int center_y = center_ex.Y == 0 ? Footprint.Top : Footprint.Bottom;
                int arrow_x = arrow_ex.X == 0 ? Footprint.Left : Footprint.Right;
                int arrow_y = arrow_ex.Y == 0 ? Footprint.Top : Footprint.Bottom;

                PointI center = new(center_x, center_y);
                PointI arrow = new(arrow_x, arrow_y);

                PointI start = center;
                PointI end = arrow;
                // Only the dragged end follows the pointer; any other direction leaves both points
                // at their current corners.
                switch (direction)
                {
                    case AdornerDirection.TwoAddornersStart:
                        start = Position;
                        break;
                    case AdornerDirection.TwoAddornersEnd:
                        end = Position;
                        break;
                }

                // Only arrow annotations are resized in two-handle mode; for any other subclass
                // this branch changes nothing.
                if (this is Renbevia.Data.Model.Annotation.ArrowAnnotation)
                {
                    var arrow_symbol = this as Renbevia.Data.Model.Annotation.ArrowAnnotation;
                    ArrowDirection d = (ArrowDirection)(int)arrow_symbol.Direction;

                    // The direction follows the signs of the start-to-end offset. When start and
                    // end share an X or a Y value, none of the tests match and the current
                    // direction is kept.
                    if (start.X < end.X && start.Y < end.Y)
                    {
                        d = ArrowDirection.TopLeftToBottomRight;
                    }
                    if (start.X < end.X && start.Y > end.Y)
                    {
                        d = ArrowDirection.BottomLeftToTopRight;
                    }
                    if (start.X > end.X && start.Y < end.Y)
                    {
                        d = ArrowDirection.TopRightToBottomLeft;
                    }
                    if (start.X > end.X && start.Y > end.Y)
                    {
                        d = ArrowDirection.BottomRightToTopLeft;
                    }


                    // The box is the bounding rectangle of the two points, so width and height are
                    // never negative; the arrow's orientation is carried by the direction value
                    // instead.
                    new_left = System.Math.Min(start.X, end.X);
                    new_w = System.Math.Max(start.X, end.X) - new_left;

                    new_top = System.Math.Min(start.Y, end.Y);
                    new_h = System.Math.Max(start.Y, end.Y) - new_top;

                    Resize(new_left, new_top, new_w, new_h);

                    // Written after the resize, as the enum's integer in text form.
                    arrow_symbol.Direction.UserValue = ((int)d).ToString();
                }
            }

            // In two-handle mode the direction comes back unchanged.
            return direction;
        }

        /// <summary>
        /// Sizes are written to the UserValue text of the existing parameter objects, then the base
        /// device receives the box. Resized is called last, so overrides run after base.Resize.
        /// </summary>
        public override void Resize(int new_left, int new_top, int new_width, int new_height)
        {
            PersistentWidth.UserValue = new_width.ToString();
            PersistentHeight.UserValue = new_height.ToString();

            base.Resize(new_left, new_top, new_width, new_height);

            Resized();
        }

        /// <summary>
        /// Mirrors a handle left to right. The top and bottom centre handles map to themselves, and
        /// any direction outside the eight handles throws NotSupportedException.
        /// </summary>
        private AdornerDirection horizontal_flip(AdornerDirection d)
        {
            switch (d)
            {
                case AdornerDirection.TopLeft:
                    return AdornerDirection.TopRight;
                case AdornerDirection.TopCenter:
                    return AdornerDirection.TopCenter;
                case AdornerDirection.TopRight:
                    return AdornerDirection.TopLeft;
                case AdornerDirection.CenterRight:
                    return AdornerDirection.CenterLeft;
                case AdornerDirection.BottomRight:
                    return AdornerDirection.BottomLeft;
                case AdornerDirection.BottomCenter:
                    return AdornerDirection.BottomCenter;
                case AdornerDirection.BottomLeft:
                    return AdornerDirection.BottomRight;
                case AdornerDirection.CenterLeft:
                    return AdornerDirection.CenterRight;
                default:
                    throw new System.NotSupportedException($"AdornerDirection {d} not supported (h).");
            }
        }

        /// <summary>
        /// Mirrors a handle top to bottom. The left and right centre handles map to themselves, and
        /// other directions throw.
        /// </summary>
        private AdornerDirection vertical_flip(AdornerDirection d)
        {
            switch (d)
            {
                case AdornerDirection.TopLeft:
                    return AdornerDirection.BottomLeft;
                case AdornerDirection.TopCenter:
                    return AdornerDirection.BottomCenter;
                case AdornerDirection.TopRight:
                    return AdornerDirection.BottomRight;
                case AdornerDirection.CenterRight:
                    return AdornerDirection.CenterRight;
                case AdornerDirection.BottomRight:
                    return AdornerDirection.TopRight;
                case AdornerDirection.BottomCenter:
                    return AdornerDirection.TopCenter;
                case AdornerDirection.BottomLeft:
                    return AdornerDirection.TopLeft;
                case AdornerDirection.CenterLeft:
                    return AdornerDirection.CenterLeft;
                default:
                    throw new System.NotSupportedException($"AdornerDirection {d} not supported (v).");
            }
        }

        /// <summary>
        /// Empty hook called at the end of every Resize(left, top, width, height); subclasses
        /// override it to react to a size change.
        /// </summary>
        public virtual void Resized()
        {
        }

        /// <summary>
        /// Gets the FootPrint points (using the smallest enum value allowed in the footprint) used as limits when resizing 
        /// </summary>
        /// <returns>Pair of FootPrint limit points</returns>
        public virtual (PointI, PointI) Extremities()
        {
            // The default pair selects the top-left and bottom-right footprint corners as the two
            // handles.
            return (new PointI() { X = 0, Y = 0 }, new PointI() { X = 1, Y = 1 });
        }

        #endregion

        /// <summary>
        /// Empty by default; subclasses can override it.
        /// </summary>
        public virtual void TwoAdornersFlip()
        {
        }

        /// <summary>
        /// Any move is allowed: the delta, rotation, flips and ignore list are not examined.
        /// </summary>
        public override bool CanMove(PointI? delta, int rotationAngle = 0, bool horizontalFlip = false, bool verticalFlip = false, System.Collections.Generic.IList<IMovable>? itemsToIgnore = null)
        {
            return true;
        }
    }
}
