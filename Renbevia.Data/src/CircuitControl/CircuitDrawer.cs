/*
 * Keeps an ICanvas in step with a Circuit. Redraw clears the canvas and adds the shapes of
 * devices, pins and connectors again, then adds the selection, resize-handle, drag-preview and
 * hover shapes, which this class keeps in its own lists so they are not lost by the clear. The
 * hover, pin and target setters each remove the shapes they added before adding new ones.
 * Rubber-band selection is drawn on the canvas HUD in window coordinates and is converted back to
 * canvas coordinates when it ends. An optional sampling-time mode recolours devices, saves their
 * original colours so they can be restored, and draws a legend on the HUD.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Renbevia.Drawing;
using System.Collections.ObjectModel;
using System.Drawing;
using static Renbevia.Drawing.Shape;
using static Renbevia.Drawing.TextShape;

namespace Renbevia.Data.CircuitControl
{
    /// <summary>
    /// Every Canvas call made here goes to the ICanvas given to the constructor. Shapes are removed
    /// by reference, so each list below must hold the exact instances that were added.
    /// </summary>
    public class CircuitDrawer
    {


        #region Fields

        /// <summary>
        /// Set by BeginUpdate and cleared by EndUpdate; Redraw returns at once while it is true.
        /// Because it is volatile, every read sees the latest write made from any thread.
        /// </summary>
        private volatile bool _canvasUpdatePaused = false;

        /// <summary>
        /// Drag-preview shapes. UpdateTemporaryElements replaces them, and Redraw adds them back
        /// after clearing the canvas.
        /// </summary>
        private List<Shape> MovingShapes { get; set; } = new List<Shape>();

        /// <summary>
        /// Highlight rectangles for the selected elements, plus arrows from selected parameters to
        /// their owning device.
        /// </summary>
        private List<Shape> SelectedElementsShapes { get; set; } = new List<Shape>();

        /// <summary>
        /// Resize handles for a single selected resizable element. AdornerAt turns a position in
        /// this list into an AdornerDirection, so the order in which handles are added is part of
        /// the contract.
        /// </summary>
        private List<Shape> SelectedElementAdornersShapes { get; set; } = new List<Shape>();

        private ICanvas Canvas { get; set; }

        /// <summary>
        /// Lives on the HUD in window coordinates. It is null whenever no rubber-band drag is in
        /// progress, and IsSelectionStarted tests exactly that.
        /// </summary>
        private RectangleShape? RubberbandSelection = null;

        private PointI? _target = null;

        private Circuit? _circuit = null;

        private IMovable? _mouseOverElement = null;

        private Shape? mouseOverElementShape = null;

        private Pin? _mouseOverPin = null;

        /// <summary>
        /// The shapes currently drawn for the hovered pin; null when no pin is hovered.
        /// </summary>
        private List<Shape>? mouseOverPinShapes = null;

        /// <summary>
        /// The shapes currently drawn for the target point; null when there is no target.
        /// </summary>
        private List<Shape>? targetShapes = null;

        private bool _samplingTimeHighlightEnabled = false;

        /// <summary>
        /// Colours each device shape had before highlighting was applied. Only the first capture of
        /// a shape is kept, so a second apply cannot record highlight colours as originals.
        /// </summary>
        private readonly Dictionary<Shape, ShapeColorState> _samplingTimeHighlightOriginalColors = new();

        /// <summary>
        /// The highlight colour and label for each control device. It is filled by
        /// BuildSamplingTimeHighlightInfos and emptied by RestoreSamplingTimeHighlightColors.
        /// </summary>
        private readonly Dictionary<ControlDevice, SamplingTimeHighlightInfo> _samplingTimeHighlightInfos = new();

        /// <summary>
        /// HUD shapes of the legend, kept so that ClearSamplingTimeHighlightLegend can remove
        /// exactly these shapes.
        /// </summary>
        private readonly List<Shape> _samplingTimeHighlightLegendShapes = new();

        #endregion

        #region Properties

        public Circuit Circuit
        {
            get => _circuit;
            set
            {
                // The saved colours belong to shapes of the old circuit, so they must be restored
                // before _circuit is overwritten. Assigning the same instance again skips the
                // restore, but still reapplies the highlight and redraws.
                if (!ReferenceEquals(_circuit, value))
                {
                    RestoreSamplingTimeHighlightColors();
                    ClearSamplingTimeHighlightLegend();
                }

                _circuit = value;
                if (_samplingTimeHighlightEnabled)
                    ApplySamplingTimeHighlightColors();
                Redraw();
            }
        }

        public bool SamplingTimeHighlightEnabled
        {
            get => _samplingTimeHighlightEnabled;
            set
            {
                // Setting the current value again does nothing, so it does not force a redraw.
                if (_samplingTimeHighlightEnabled == value) return;

                _samplingTimeHighlightEnabled = value;
                if (value)
                    ApplySamplingTimeHighlightColors();
                else
                {
                    RestoreSamplingTimeHighlightColors();
                    ClearSamplingTimeHighlightLegend();
                }

                Redraw();
            }
        }

        public IMovable? MouseOverElement
        {
            get => _mouseOverElement;
            set
            {
                // The old hover rectangle is removed even when the same element is assigned again,
                // and a fresh one is then built from its current footprint.
                _mouseOverElement = value;
                if (mouseOverElementShape != null)
                    Canvas.RemoveShape(mouseOverElementShape);
                if (value == null)
                    mouseOverElementShape = null;
                else
                {
                    // The rectangle extends 0.3 units past each side of the footprint. For
                    // example, Left 2 and Right 5 give a rectangle from 1.7 to 5.3. It is half
                    // transparent and sent to the back so the element stays visible on top.
                    var delta = 0.3f;
                    mouseOverElementShape = new RectangleShape(value.Footprint.Left - delta, value.Footprint.Top - delta, value.Footprint.Right + delta, value.Footprint.Bottom + delta, strokeWidth: 0f, alpha: 0.5f, fillColor: Data.Drawing.DefaultColors.MouseOverBackgroundFill);
                    Canvas.AddShape(mouseOverElementShape, sendToBack: true);
                }
            }
        }

        public Pin? MouseOverPin
        {
            get => _mouseOverPin;
            set
            {
                // Only a change of instance redraws anything, so repeated hover events over the
                // same pin do not touch the canvas.
                if (!ReferenceEquals(_mouseOverPin, value))
                {
                    _mouseOverPin = value;
                    if (mouseOverPinShapes != null)
                    {
                        foreach (var s in mouseOverPinShapes)
                            Canvas.RemoveShape(s);
                        mouseOverPinShapes = null;
                    }
                    if (value == null)
                        return;
                    
                    // With mouseOver true, PinShapes also returns shapes for pins it would
                    // otherwise hide, such as connected pins, and gives them a thicker stroke.
                    mouseOverPinShapes = PinShapes(value, mouseOver: true);
                    foreach (var s in mouseOverPinShapes)
                        Canvas.AddShape(s);
                }
            }
        }

        public PointI? Target
        {
            get => _target;
            set
            {
                // PointI? is compared by value, so moving to the same grid point does nothing.
                if (_target != value)
                {
                    _target = value;
                    if (targetShapes != null)
                    {
                        foreach (var s in targetShapes)
                            Canvas.RemoveShape(s);
                        targetShapes = null;
                    }

                    if (_target.HasValue)
                    {
                        targetShapes = TargetShapes(_target.Value); 
                        foreach(var s in targetShapes)
                            Canvas.AddShape(s, sendToBack: true);
                    }
                    
                }
            }
        }
        #endregion

        /// <summary>
        /// Replaces the drag preview. Passing null or an empty list simply removes it. Device
        /// previews reuse the device's own Shape objects, so setting Alpha changes those instances;
        /// DrawShape resets them to 1 on the next Redraw.
        /// </summary>
        public void UpdateTemporaryElements(List<IMovable>? temporaryItems = null)
        {
            foreach (var shape in MovingShapes)
                Canvas.RemoveShape(shape);

            MovingShapes.Clear();

            if (temporaryItems != null)
            {
                foreach (var element in temporaryItems)
                {
                    if (element is Device device)
                        foreach (var shape in device.Shapes.OfType<Shape>())
                        {
                            // SVG device shapes get 0.85 opacity and every other shape 0.5.
                            shape.Alpha = shape is DeviceSVGShape ? 0.85f : 0.5f;
                            MovingShapes.Add(shape);
                            Canvas.AddShape(shape);
                        }

                    if (element is ConnectorSegment segment)
                    {
                        // A segment preview is a new line drawn in the unconnected-connector
                        // colour, regardless of the connector's type.
                        var shape = ConnectorSegmentShape(segment, Data.Drawing.DefaultColors.UnconnectedConnectorStroke);
                        shape.Alpha = 0.5f;
                        MovingShapes.Add(shape);
                        Canvas.AddShape(shape);
                    }

                    if(element is ParameterBase parameter)
                    {
                        // create_shape returns a new shape, and its circuit coordinates are
                        // updated before it is added.
                        var shape = parameter.create_shape();
                        shape.Alpha = 0.5f;
                        shape.UpdateCircuitCoordinates();
                        MovingShapes.Add(shape);
                        Canvas.AddShape(shape);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds all selection shapes from scratch, so calling it with an empty collection
        /// removes every highlight and handle.
        /// </summary>
        public void UpdateSelectedElements(Collection<IMovable> SelectedElements)
        {
            foreach (var shape in SelectedElementsShapes)
                Canvas.RemoveShape(shape);

            SelectedElementsShapes.Clear();

            foreach (var shape in SelectedElementAdornersShapes)
                Canvas.RemoveShape(shape);

            SelectedElementAdornersShapes.Clear();

            var singleResizable = SelectedElements.Count == 1 && SelectedElements.First() is IResizable;
            // A single resizable element gets no padding, so its handles sit exactly on the
            // footprint edges. Any other selection is padded by 0.3 units on each side.
            var delta = singleResizable ? 0 : 0.3f;
            foreach (var element in SelectedElements)
            {
                var shape = new RectangleShape(element.Footprint.Left - delta, element.Footprint.Top - delta, element.Footprint.Right + delta, element.Footprint.Bottom + delta, fillColor: Data.Drawing.DefaultColors.ItemSelectedBackgroundFill);
                Canvas.AddShape(shape, true);
                SelectedElementsShapes.Add(shape);

                if (element is ParameterBase parameter && parameter.Device is Device owner)
                {
                    // The arrow runs between the two footprints along the line joining their
                    // centres, clipped to each footprint with GetRectangleLineIntersection, so it
                    // starts and ends at the rectangle borders rather than at the centres.
                    var start = Geometry.GetRectangleLineIntersection(parameter.Footprint, owner.Footprint.Center, parameter.Footprint.Center);
                    var end = Geometry.GetRectangleLineIntersection(owner.Footprint, parameter.Footprint.Center, owner.Footprint.Center);
                    var link = new ArrowShape(start.X, start.Y, end.X, end.Y, Color.Gray, 0.05f, 0.3f);
                    Canvas.AddShape(link);
                    SelectedElementsShapes.Add(link);
                }
            }
            if (singleResizable)
            {
                var element = SelectedElements.First();

                if (element is IResizable)
                {
                    var resizable = element as IResizable;
                    var resizeType = resizable.ResizeType();
                    var footprint = resizable.Footprint;
                    // Eight handles, added clockwise from the top-left corner: top-left,
                    // top-middle, top-right, right-middle, bottom-right, bottom-middle,
                    // bottom-left, left-middle. AdornerAt casts the index in this order straight
                    // to AdornerDirection. In this branch delta is 0, so the handles lie on the
                    // footprint.
                    if (resizeType == ResizableType.HeightAdorners)
                    {
                        SelectedElementAdornersShapes.AddRange(adorner_shapes(new PointF(footprint.Left - delta, footprint.Top - delta)));
                        SelectedElementAdornersShapes.AddRange(adorner_shapes(new PointF(footprint.Center.X, footprint.Top - delta)));
                        SelectedElementAdornersShapes.AddRange(adorner_shapes(new PointF(footprint.Right + delta, footprint.Top - delta)));
                        SelectedElementAdornersShapes.AddRange(adorner_shapes(new PointF(footprint.Right + delta, footprint.Center.Y)));
                        SelectedElementAdornersShapes.AddRange(adorner_shapes(new PointF(footprint.Right + delta, footprint.Bottom + delta)));
                        SelectedElementAdornersShapes.AddRange(adorner_shapes(new PointF(footprint.Center.X, footprint.Bottom + delta)));
                        SelectedElementAdornersShapes.AddRange(adorner_shapes(new PointF(footprint.Left - delta, footprint.Bottom + delta)));
                        SelectedElementAdornersShapes.AddRange(adorner_shapes(new PointF(footprint.Left - delta, footprint.Center.Y)));
                    }
                    else if (resizeType == ResizableType.TwoAdorners)
                    {
                        // Each extremity coordinate picks a footprint edge: 0 selects Left or Top,
                        // and any other value selects Right or Bottom. For example, p1 = (0,0) and
                        // p2 = (1,1) put the handles on the top-left and bottom-right corners.
                        var (p1, p2) = resizable.Extremities();

                        var x1 = p1.X == 0 ? footprint.Left : footprint.Right;
                        var y1 = p1.Y == 0 ? footprint.Top : footprint.Bottom;
                        var x2 = p2.X == 0 ? footprint.Left : footprint.Right;
                        var y2 = p2.Y == 0 ? footprint.Top : footprint.Bottom;

                        var deltaX1 = 0f; var deltaY1 = 0f;
                        var deltaX2 = 0f; var deltaY2 = 0f;
                        // On each axis where the two handles differ, this moves each handle away
                        // from the other by delta. Because this branch only runs when delta is 0,
                        // every offset computed here is 0.
                        if (x1 != x2)
                        {
                            deltaX1 = (x1 > x2) ? delta : -delta;
                        }
                        deltaX2 = -deltaX1;
                        if (y1 != y2)
                        {
                            deltaY1 = (y1 > y2) ? delta : -delta;
                        }
                        deltaY2 = -deltaY1;

                        // The start handle is added first and the end handle second; AdornerAt
                        // maps index 0 to start and index 1 to end.
                        SelectedElementAdornersShapes.AddRange(adorner_shapes(new PointF(x1 + deltaX1, y1 + deltaY1)));
                        SelectedElementAdornersShapes.AddRange(adorner_shapes(new PointF(x2 + deltaX2, y2 + deltaY2)));

                    }

                    foreach (var shape in SelectedElementAdornersShapes)
                        Canvas.AddShape(shape);
                }
            }
        }

        /// <summary>
        /// The hit test only uses the handle shapes currently stored. The item argument decides how
        /// a handle's index is read, so it should be the element the handles were built for. A null
        /// item, or a point that lies on no handle, returns null.
        /// </summary>
        public AdornerDirection? AdornerAt(float x, float y, IResizable item)
        {
            if (item == null)
                return null;

            // The first handle whose footprint contains the point wins, so where handles overlap
            // the one added earlier is chosen.
            var shape = SelectedElementAdornersShapes.FirstOrDefault(shape => shape.Footprint.Contains(x, y));
            if (shape == null) return null;

            var index = SelectedElementAdornersShapes.IndexOf(shape);
            if (index == -1) return null;

            // This is a direct cast, so the values of AdornerDirection must follow the
            // eight-handle order used in UpdateSelectedElements.
            if (item.ResizeType() == ResizableType.HeightAdorners)
                return (AdornerDirection)SelectedElementAdornersShapes.IndexOf(shape);
            else if (item.ResizeType() == ResizableType.TwoAdorners)
            {
                if (index == 0)
                    return AdornerDirection.TwoAddornersStart;
                else if (index == 1)
                    return AdornerDirection.TwoAddornersEnd;
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Builds one handle: a 0.4-unit square centred on A. For A = (3,4) it spans 2.8–3.2 on X
        /// and 3.8–4.2 on Y.
        /// </summary>
        private List<Shape> adorner_shapes(PointF A)
        {
            return new List<Shape>
            {
                new RectangleShape
                (
                    A.X-0.2f,A.Y-0.2f,
                    A.X+0.2f,A.Y+0.2f,
                    strokeColor: Data.Drawing.DefaultColors.AdornerStroke,
                    strokeWidth:0.05f,
                    fillColor: Data.Drawing.DefaultColors.AdornerFill
                )
            };
        }

        public void StartSelection(float x,float y)
        {
            // The stroke width is in window units, because the rectangle is drawn on the HUD and
            // not in circuit space.
            var width = 2;
            // Starting a new drag throws away any rectangle that was still on the HUD.
            if(RubberbandSelection!=null)
                Canvas.RemoveShapefromHUD(RubberbandSelection);
            (var px, var py) = Canvas.CanvasToWindowCoordinatesConverter(x,y);
            // The rectangle starts with zero size at the press point; SelectionInProgress then
            // stretches it.
            RubberbandSelection = new RectangleShape(px, py, px, py, strokeColor: Data.Drawing.DefaultColors.RubberBandSelectionStroke, strokeWidth: width, alpha: 0.5f, fillColor: Data.Drawing.DefaultColors.RubberBandSelectionBackgroundFill);
            Canvas.AddShapeToHUD(RubberbandSelection);
        }

        public bool IsSelectionStarted()
        {
            return RubberbandSelection != null;
        }

        public bool RubberbandSelectionExists()
        {
            if (RubberbandSelection == null)
                return false;
            // A click without a drag leaves both dimensions at 0. A drag along only one axis still
            // counts as a selection.
            if (RubberbandSelection.Size.Width == 0 && RubberbandSelection.Size.Height == 0)
                return false;
            return true;
        }

        public void SelectionInProgress(float x, float y)
        {
            if (RubberbandSelection == null)
                return;

            (var px, var py) = Canvas.CanvasToWindowCoordinatesConverter(x,y);
            // Only Point1 follows the pointer; the other corner stays at the press point.
            RubberbandSelection.Point1 = new PointF(px, py);
        }

        /// <summary>
        /// Returns the dragged area in canvas coordinates by converting the TopLeft and BottomRight
        /// corners back from window coordinates. It returns RectangleF.Empty when no drag was
        /// started. The field is reset, so IsSelectionStarted then reports false.
        /// </summary>
        public RectangleF EndSelection()
        {
            if (RubberbandSelection == null) 
                return RectangleF.Empty;

            Canvas.RemoveShapefromHUD(RubberbandSelection);
            (var originX, var originY) = Canvas.WindowToCanvasCoordinatesConverter(RubberbandSelection.TopLeft.X,RubberbandSelection.TopLeft.Y);
            (var farX, var farY) = Canvas.WindowToCanvasCoordinatesConverter(RubberbandSelection.BottomRight.X,RubberbandSelection.BottomRight.Y);

            var selection = new RectangleF(originX,originY, farX-originX, farY-originY);
            RubberbandSelection = null;
            return selection;
        }

        /// <summary>
        /// This is a single flag, not a counter: after several BeginUpdate calls, one EndUpdate
        /// resumes drawing.
        /// </summary>
        public void BeginUpdate()
        {
            _canvasUpdatePaused = true;
        }

        public void EndUpdate()
        {
            _canvasUpdatePaused = false;
            // Any changes made while drawing was paused are drawn here, in one pass.
            Redraw();
        }

        public bool IsDrawingPaused()
        {
            return _canvasUpdatePaused;
        }

        /// <summary>
        /// Rebuilds the whole canvas. The overlay lists are added again because Canvas.Clear drops
        /// every shape, including those the setters and the Update methods added earlier.
        /// </summary>
        public void Redraw()
        {
            if (_canvasUpdatePaused)
                return;

            // The legend is removed first, even when there is no circuit, so a stale legend never
            // stays on the HUD.
            ClearSamplingTimeHighlightLegend();

            if (Circuit == null)
                return;

            var circuit = Circuit;
            // Colours are applied before any shape is added, so the device shapes below are drawn
            // with their highlight colours.
            if (_samplingTimeHighlightEnabled)
                ApplySamplingTimeHighlightColors();

            Canvas.Clear();

            // Devices are added before connectors, so connector lines and junction dots are added
            // after the device shapes.
            DrawDevices(circuit);
            DrawConnectors(circuit);

            // Draw selection on top of circuit drawing
            foreach (var shape in SelectedElementsShapes)
                Canvas.AddShape(shape, sendToBack: true);

            foreach (var shape in SelectedElementAdornersShapes)
                Canvas.AddShape(shape);

            // Moving shapes
            foreach (var shape in MovingShapes)
                Canvas.AddShape(shape);

            if (mouseOverElementShape != null)
                Canvas.AddShape(mouseOverElementShape, sendToBack: true);

            // The legend is built last, from the infos that ApplySamplingTimeHighlightColors just
            // computed.
            if (_samplingTimeHighlightEnabled)
                DrawSamplingTimeHighlightLegend();
        }

        /// <summary>
        /// Marks the target grid point with a single small, half-transparent circle of radius 0.05
        /// and stroke width 0.1.
        /// </summary>
        private List<Shape> TargetShapes(PointI target)
        {
            var shapes = new List<Shape>();

            var ellipse = new EllipseShape(
                target.X,target.Y,
                0.05f,
                0.05f,
                strokeWidth: 0.1f,
                alpha:0.5f,
                strokeColor: Data.Drawing.DefaultColors.UnconnectedConnectorStroke
                );

            shapes.Add(ellipse);

            return shapes;
        }

        /// <summary>
        /// No circuit is set yet, so this Redraw only clears the (empty) legend and returns.
        /// </summary>
        public CircuitDrawer(ICanvas canvas)
        {
            Canvas = canvas;

            Redraw();
        }

        #region Drawing

        private void DrawConnectors(Circuit circuit)
        {
            foreach (var connector in circuit.Connectors)
            {
                // Connectors whose Circuit is a different instance are skipped.
                if (connector.Circuit == circuit)
                {
                    foreach (var shape in ConnectorShapes(connector))
                        Canvas.AddShape(shape);
                }
            }
        }

        private List<Shape> ConnectorShapes(Connector connector)
        {
            // Builds the segment lines, loose-end pin markers and junction dots for one connector,
            // all in one colour derived from its type.
            var shapes = new List<Shape>();

            // Connector
            Data.Drawing.DefaultColors.SetColors(connector.Type(), out var strokeColor, out var fillColor);
            // A sampling-time colour replaces the type's stroke colour; a null result keeps the
            // type colour.
            if (_samplingTimeHighlightEnabled && GetSamplingTimeHighlightColor(connector) is Color highlightColor)
                strokeColor = highlightColor;

            // The disabled colour wins over both the type colour and the highlight colour.
            var finalColor = connector.IsDisabled() ? Shape.DisabledStrokeColor : strokeColor;
            foreach (var segment in connector.Segments)
                shapes.Add(ConnectorSegmentShape(segment, finalColor));

            // Input or output loose ends
            foreach (var pin in connector.GetLooseEnds())
            {
                foreach (var s in PinShapes(pin))
                    shapes.Add(s);
            }
            foreach (var junction in connector.GetJunctions())
            {
                // Each junction is a 0.2-unit circle drawn with the connector's final colour.
                var point = new PointF(junction.X, junction.Y);
                float junctionSize = 0.2f;
                var ellipse = new EllipseShape(point.X, point.Y, junctionSize, junctionSize, strokeColor: finalColor);
                shapes.Add(ellipse);
            }
            return shapes;
        }

        private Shape ConnectorSegmentShape(ConnectorSegment segment, Color color)
        {
            return new LineShape(segment.StartX, segment.StartY, segment.EndX, segment.EndY, color: color, width: 0.12f, alpha: 1.0f);
        }

        /// <summary>
        /// For each device, draws its own shapes, then its parameter shapes, then the pin markers
        /// that PinShapes decides to show.
        /// </summary>
        private void DrawDevices(Circuit circuit)
        {
            foreach (var device in circuit.Devices)
            {
                if (device.Shapes != null)
                    foreach (var shape in device.Shapes)
                        DrawShape(shape);
                if (device.ParameterShapes != null)
                    foreach (var shape in device.ParameterShapes)
                        DrawShape(shape);
                foreach (var pin in device.Pins)
                    foreach (var shape in PinShapes(pin))
                        Canvas.AddShape(shape);
            }
        }

        private void DrawShape(IDeviceShape deviceShape)
        {
            // Device shapes that are not Shape instances are never drawn.
            if (deviceShape is Shape shape)
            {
                shape.Alpha = 1; // Device shapes can have an Alpha defined in their file to draw them as templates
                Canvas.AddShape(shape);
            }
        }

        /// <summary>
        /// Returns an empty list when there is no circuit, and for pins that need no marker.
        /// Connected non-control device pins are hidden, and so are connector pins that lie on a
        /// device pin, unless the pin is hovered. Control pins are drawn as triangles and all other
        /// pins as circles.
        /// </summary>
        private List<Shape> PinShapes(Pin pin, bool mouseOver=false)
        {
            var shapes = new List<Shape>();
            if (Circuit is not Circuit circuit)
                return shapes;

            var isControlSignal = (pin.Type == SignalType.ControlIn || pin.Type == SignalType.ControlOut);
            var isDevicePin = pin is DevicePin;
            var isConnectorPin = pin is ConnectorPin;
            // Only device pins are checked against the circuit's connections; connector pins
            // always count as unconnected here.
            var isPinConnected = isDevicePin && circuit.IsConnected(pin);
            if (isPinConnected && !isControlSignal && !mouseOver)
                return shapes;
            if (isConnectorPin && circuit.GetDevicePinsAt(pin.Position).Count>0 && !mouseOver)
                return shapes;

            

            // Control pins share one colour whatever their direction. Other types pick a colour by
            // signal type, and any unlisted type falls back to the automatic colour.
            var fillColor =
                isControlSignal ? Data.Drawing.DefaultColors.ControlDevice :
                pin.Type switch
                {
                    SignalType.Electrical => Data.Drawing.DefaultColors.ElectricalDevice,
                    SignalType.RotationalMechanical => Data.Drawing.DefaultColors.RotationalMechanicalDevice,
                    SignalType.Thermal => Data.Drawing.DefaultColors.ThermalDevice,
                    SignalType.Magnetic => Data.Drawing.DefaultColors.MagneticDevice,
                    _ => Data.Drawing.DefaultColors.AutomaticType
                };

            if (_samplingTimeHighlightEnabled && GetSamplingTimeHighlightColor(pin) is Color highlightColor)
                fillColor = highlightColor;


            // Hovered pins get a stroke 2.5 times thicker: 0.25 instead of 0.1.
            float strokeWidth = mouseOver ? 0.25f : 0.1f;
            if (isControlSignal)
            {
                var direction = pin.Direction;
                // The integer value of Direction is treated as degrees: adding 180 modulo 360
                // gives the opposite angle, so 270 becomes 90. A result that matches none of the
                // cases below reaches the default and throws.
                if (pin.Type == SignalType.ControlIn)
                    direction = (Direction)(((int)direction + 180) % 360);

                PointF pt1, pt2, pt3;
                var sqrt2 = (float)Math.Sqrt(2);
                // The apex pt1 lies 0.2 units from the pin in the chosen direction. The two base
                // corners lie 0.2·√2 ≈ 0.283 units back on either side of it. South moves the apex
                // toward +Y, and North toward −Y.
                switch (direction)
                {
                    case Direction.South:
                        pt1 = new PointF { X = pin.Position.X, Y = pin.Position.Y + 0.2f };
                        pt2 = new PointF { X = pin.Position.X - 0.2f * sqrt2, Y = pin.Position.Y - 0.2f * sqrt2 };
                        pt3 = new PointF { X = pin.Position.X + 0.2f * sqrt2, Y = pin.Position.Y - 0.2f * sqrt2 };
                        break;
                    case Direction.West:
                        pt1 = new PointF { X = pin.Position.X - 0.2f, Y = pin.Position.Y };
                        pt2 = new PointF { X = pin.Position.X + 0.2f * sqrt2, Y = pin.Position.Y - 0.2f * sqrt2 };
                        pt3 = new PointF { X = pin.Position.X + 0.2f * sqrt2, Y = pin.Position.Y + 0.2f * sqrt2 };
                        break;
                    case Direction.North:
                        pt1 = new PointF { X = pin.Position.X, Y = pin.Position.Y - 0.2f };
                        pt2 = new PointF { X = pin.Position.X - 0.2f * sqrt2, Y = pin.Position.Y + 0.2f * sqrt2 };
                        pt3 = new PointF { X = pin.Position.X + 0.2f * sqrt2, Y = pin.Position.Y + 0.2f * sqrt2 };
                        break;
                    case Direction.East:
                        pt1 = new PointF { X = pin.Position.X + 0.2f, Y = pin.Position.Y };
                        pt2 = new PointF { X = pin.Position.X - 0.2f * sqrt2, Y = pin.Position.Y - 0.2f * sqrt2 };
                        pt3 = new PointF { X = pin.Position.X - 0.2f * sqrt2, Y = pin.Position.Y + 0.2f * sqrt2 };
                        break;
                    default:
                        throw new System.Exception("Undefined orientation");
                }
                // A connected control pin is a solid triangle. An unconnected one is filled with
                // the background colour, so only its outline shows.
                var triangle = isPinConnected ? 
                    new TriangleShape(pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y,
                    strokeColor:fillColor, strokeWidth:strokeWidth, fillColor:fillColor, strokeAlpha:1) :
                    new TriangleShape(pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y,
                    strokeColor: fillColor, strokeWidth: strokeWidth, fillColor: Data.Drawing.DefaultColors.CircuitBackground, strokeAlpha: 1);

                shapes.Add(triangle);
            }
            else
            {
                // A hovered connected pin is drawn as an outline ring in the type colour. Every
                // other pin is a filled dot with a background-coloured rim.
                var ellipse = (isPinConnected&&mouseOver)?
                    new EllipseShape(pin.Position.X, pin.Position.Y, 0.2f, 0.2f, strokeColor: fillColor)
                    : new EllipseShape(pin.Position.X, pin.Position.Y, 0.2f, 0.2f, fillColor: fillColor, strokeWidth: strokeWidth, alpha: 1, strokeColor: Data.Drawing.DefaultColors.CircuitBackground);
                shapes.Add(ellipse);
            }

            return shapes;
        }

        #endregion

        #region Sampling time highlighting

        /// <summary>
        /// Explicit covers both numeric values and free-form expressions. Auto is read from the
        /// device's upstream source, and None means the device has no sampling time.
        /// </summary>
        private enum SamplingTimeKind
        {
            None,
            Auto,
            Explicit
        }

        /// <summary>
        /// Only the properties that apply to each shape type are set. Line-like shapes and text use
        /// Color; filled shapes use StrokeColor and FillColor.
        /// </summary>
        private sealed class ShapeColorState
        {
            public Color? Color { get; init; }
            public Color? StrokeColor { get; init; }
            public Color? FillColor { get; init; }
        }

        /// <summary>
        /// Key groups devices that share a sampling time, Label is the text shown in the legend,
        /// and NumericValue is set only for parsed numbers.
        /// </summary>
        private sealed class SamplingTimeDescriptor
        {
            public SamplingTimeDescriptor(SamplingTimeKind kind, string key, string label, double? numericValue = null)
            {
                Kind = kind;
                Key = key;
                Label = label;
                NumericValue = numericValue;
            }

            public SamplingTimeKind Kind { get; }
            public string Key { get; }
            public string Label { get; }
            public double? NumericValue { get; }
        }

        /// <summary>
        /// The resolved result for one control device: the colour its shapes get and the legend
        /// label for its group.
        /// </summary>
        private sealed class SamplingTimeHighlightInfo
        {
            public SamplingTimeHighlightInfo(SamplingTimeKind kind, string key, string label, Color color)
            {
                Kind = kind;
                Key = key;
                Label = label;
                Color = color;
            }

            public SamplingTimeKind Kind { get; }
            public string Key { get; }
            public string Label { get; }
            public Color Color { get; }
        }

        private sealed class SamplingTimeLegendEntry
        {
            public SamplingTimeLegendEntry(string label, Color color)
            {
                Label = label;
                Color = color;
            }

            public string Label { get; }
            public Color Color { get; }
        }

        /// <summary>
        /// Restores saved colours first, so every capture below records the true original rather
        /// than an earlier highlight colour. It then recomputes the infos and recolours the
        /// foreground of each enabled device and parameter shape.
        /// </summary>
        private void ApplySamplingTimeHighlightColors()
        {
            if (_circuit is null)
                return;

            if (_samplingTimeHighlightOriginalColors.Count > 0)
                RestoreSamplingTimeHighlightColors();

            BuildSamplingTimeHighlightInfos(_circuit);

            foreach (var device in _circuit.Devices)
            {
                // Control devices get their group colour; every other device gets the shared
                // background colour. The later `!` holds because both branches of
                // GetSamplingTimeHighlightColor(Device) return a colour.
                var highlightColor = device is ControlDevice controlDevice ?
                    GetSamplingTimeHighlightColor(controlDevice) :
                    (Color?)Data.Drawing.DefaultColors.SamplingTimeBackgroundDevice;

                foreach (var shape in device.Shapes.Concat(device.ParameterShapes).OfType<Shape>())
                {
                    // Disabled shapes keep their colours and are never recorded, so restoring does
                    // not touch them.
                    if (shape.Disabled)
                        continue;

                    if (!_samplingTimeHighlightOriginalColors.ContainsKey(shape))
                        _samplingTimeHighlightOriginalColors[shape] = CaptureShapeColors(shape);

                    ReplaceShapeForegroundColors(shape, highlightColor!.Value);
                }
            }
        }

        /// <summary>
        /// Puts back every captured colour and then empties both maps. Colour lookups then fall
        /// back to the defaults until the next apply.
        /// </summary>
        private void RestoreSamplingTimeHighlightColors()
        {
            foreach (var (shape, colors) in _samplingTimeHighlightOriginalColors)
                RestoreShapeColors(shape, colors);

            _samplingTimeHighlightOriginalColors.Clear();
            _samplingTimeHighlightInfos.Clear();
        }

        /// <summary>
        /// Every auto device whose upstream time resolves is turned into a numeric descriptor, so
        /// it shares a colour with explicit devices that have the same value. Each distinct
        /// explicit key then gets a palette colour according to its place in ordinal key order.
        /// </summary>
        private void BuildSamplingTimeHighlightInfos(Circuit circuit)
        {
            _samplingTimeHighlightInfos.Clear();

            var controlDevices = circuit.Devices.OfType<ControlDevice>().ToList();
            var descriptors = controlDevices.ToDictionary(device => device, GetSamplingTimeDescriptor);
            // Only auto devices start a resolution, but explicit upstream devices reached along
            // the way are in the result too. They are ignored here because the test below checks
            // the kind first.
            var resolvedAutomaticSamplingTimes = ResolveAutomaticSamplingTimes(circuit, descriptors);

            var effectiveDescriptors = controlDevices.ToDictionary(
                device => device,
                device => descriptors[device].Kind == SamplingTimeKind.Auto &&
                    resolvedAutomaticSamplingTimes.TryGetValue(device, out var automaticSamplingTime)
                        ? CreateNumericSamplingTimeDescriptor(automaticSamplingTime)
                        : descriptors[device]);

            // Ordinal sorting makes the colour choice independent of device order. For example,
            // "expression:…" keys sort before "numeric:…" keys, and "numeric:0.001" sorts before
            // "numeric:0.01", so those two get palette colours 0 and 1.
            var explicitGroups = effectiveDescriptors.Values
                .Where(descriptor => descriptor.Kind == SamplingTimeKind.Explicit)
                .GroupBy(descriptor => descriptor.Key, StringComparer.Ordinal)
                .OrderBy(group => group.Key, StringComparer.Ordinal)
                .ToList();

            var colorsByKey = new Dictionary<string, SamplingTimeHighlightInfo>(StringComparer.Ordinal);
            for (var i = 0; i < explicitGroups.Count; i++)
            {
                // Every descriptor in a group has the same key, and so the same label, so the
                // first one stands for the whole group.
                var descriptor = explicitGroups[i].First();
                colorsByKey[descriptor.Key] = new SamplingTimeHighlightInfo(
                    SamplingTimeKind.Explicit,
                    descriptor.Key,
                    descriptor.Label,
                    Data.Drawing.DefaultColors.SamplingTimePaletteColor(i));
            }

            foreach (var device in controlDevices)
            {
                var descriptor = effectiveDescriptors[device];
                // None and unresolved Auto devices get fixed colours that match the first two
                // legend rows. Every Explicit key has an entry in colorsByKey, because those
                // entries were built from these same descriptors.
                _samplingTimeHighlightInfos[device] = descriptor.Kind switch
                {
                    SamplingTimeKind.None => new SamplingTimeHighlightInfo(
                        descriptor.Kind,
                        descriptor.Key,
                        "none",
                        Data.Drawing.DefaultColors.ControlDevice),
                    SamplingTimeKind.Auto => new SamplingTimeHighlightInfo(
                        descriptor.Kind,
                        descriptor.Key,
                        "auto",
                        Data.Drawing.DefaultColors.ControlDeviceWithSamplingTime),
                    _ => colorsByKey[descriptor.Key]
                };
            }
        }

        private static SamplingTimeDescriptor GetSamplingTimeDescriptor(ControlDevice device)
        {
            // A null user value is treated as an empty string, and surrounding spaces are ignored.
            var rawValue = device.SamplingTime.UserValue?.Trim() ?? string.Empty;

            // "none" and "auto" match in any letter case, before any attempt to parse a number.
            if (string.Equals(rawValue, "none", StringComparison.OrdinalIgnoreCase))
                return new SamplingTimeDescriptor(SamplingTimeKind.None, "none", "none");

            if (string.Equals(rawValue, "auto", StringComparison.OrdinalIgnoreCase))
                return new SamplingTimeDescriptor(SamplingTimeKind.Auto, "auto", "auto");

            // Any finite number becomes a numeric descriptor, including zero and negative values;
            // only upstream resolution rejects values that are not positive.
            if (device.SamplingTime.TryParseValue(out var numericValue) && double.IsFinite(numericValue))
                return CreateNumericSamplingTimeDescriptor(numericValue);

            // Upper-casing makes expressions that differ only in case share a key and a colour. An
            // empty value gets its own fixed label.
            var normalized = rawValue.ToUpperInvariant();
            return new SamplingTimeDescriptor(
                SamplingTimeKind.Explicit,
                "expression:" + normalized,
                string.IsNullOrEmpty(rawValue) ? "(vide)" : normalized);
        }

        /// <summary>
        /// The round-trip "R" format in the invariant culture gives equal doubles equal keys,
        /// whatever the current culture.
        /// </summary>
        private static SamplingTimeDescriptor CreateNumericSamplingTimeDescriptor(double samplingTime)
        {
            return new SamplingTimeDescriptor(
                SamplingTimeKind.Explicit,
                "numeric:" + samplingTime.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                FormatSamplingTime(samplingTime),
                samplingTime);
        }

        /// <summary>
        /// Memoised depth-first walk along control links. An auto device takes the smallest
        /// sampling time among the upstream sources it can resolve. It returns only the devices
        /// that ended up with a value.
        /// </summary>
        private static Dictionary<ControlDevice, double> ResolveAutomaticSamplingTimes(
            Circuit circuit,
            IReadOnlyDictionary<ControlDevice, SamplingTimeDescriptor> descriptors)
        {
            var resolved = new Dictionary<ControlDevice, double?>();
            var resolving = new HashSet<ControlDevice>();

            double? ResolveDeviceSamplingTime(ControlDevice device)
            {
                if (resolved.TryGetValue(device, out var cachedValue))
                    return cachedValue;

                // A device reached again while it is still being resolved has come back through a
                // cycle; it yields null, and nothing is cached for that visit. For example, with A
                // auto fed by B auto fed by A, B skips that input, caches null, and A resolves to
                // null.
                if (!resolving.Add(device))
                    return null;

                double? value = null;
                var descriptor = descriptors[device];

                // Only strictly positive numeric values resolve. None, expressions and
                // non-positive numbers give null, and that null is cached.
                if (descriptor.Kind == SamplingTimeKind.Explicit &&
                    descriptor.NumericValue is double numericValue &&
                    numericValue > 0)
                {
                    value = numericValue;
                }
                else if (descriptor.Kind == SamplingTimeKind.Auto)
                {
                    value = ResolveUpstreamSamplingTime(device);
                }

                // The device is removed from the in-progress set before its result is cached, so
                // later visits use the cache instead of the cycle check.
                resolving.Remove(device);
                resolved[device] = value;
                return value;
            }

            double? ResolveUpstreamSamplingTime(ControlDevice device)
            {
                double? result = null;

                // Each control input is examined on its own, and the results are combined by
                // taking the minimum.
                foreach (var inputPin in device.Pins.Where(pin => pin.Type == SignalType.ControlIn))
                {
                    var upstreamPins = circuit.GetPinsConnectedTo(inputPin)
                        .OfType<DevicePin>()
                        .Where(pin => pin.Type == SignalType.ControlOut)
                        .Distinct()
                        .ToList();

                    // An input with no control output feeding it is skipped and does not affect
                    // the result.
                    if (upstreamPins.Count == 0)
                        continue;

                    // Keep automatic resolution deterministic. A clock can feed several
                    // logic blocks with different function types; auto remains unresolved
                    // when this link is ambiguous.
                    if (upstreamPins.Count != 1 || upstreamPins[0].Device is not ControlDevice upstreamDevice)
                        return null;

                    // An upstream source that does not resolve is skipped, so the other inputs can
                    // still decide the result.
                    if (ResolveDeviceSamplingTime(upstreamDevice) is not double upstreamValue)
                        continue;

                    // Example: inputs fed at 0.01 s and 0.001 s give 0.001.
                    result = result is null
                        ? upstreamValue
                        : Math.Min(result.Value, upstreamValue);
                }

                return result;
            }

            // Only auto devices are resolved from here; any other device is resolved only when an
            // auto device reaches it.
            foreach (var device in descriptors.Keys.Where(key => descriptors[key].Kind == SamplingTimeKind.Auto))
                ResolveDeviceSamplingTime(device);

            return resolved
                .Where(pair => pair.Value is double)
                .ToDictionary(pair => pair.Key, pair => pair.Value!.Value);
        }

        /// <summary>
        /// Picks the largest SI prefix whose factor is at most |value| and writes up to three
        /// decimals. For example, 0.0025 gives "2.5 ms" and 1500 gives "1.5 ks". The pico scale
        /// accepts any value too small for the others, so 0 gives "0 ps".
        /// </summary>
        private static string FormatSamplingTime(double value)
        {
            var scales = new[]
            {
                (Factor: 1e9, Prefix: "G"),
                (Factor: 1e6, Prefix: "M"),
                (Factor: 1e3, Prefix: "k"),
                (Factor: 1.0, Prefix: ""),
                (Factor: 1e-3, Prefix: "m"),
                (Factor: 1e-6, Prefix: "µ"),
                (Factor: 1e-9, Prefix: "n"),
                (Factor: 1e-12, Prefix: "p")
            };

            var absolute = Math.Abs(value);
            foreach (var scale in scales)
            {
                if (absolute >= scale.Factor || scale.Factor == 1e-12)
                {
                    return (value / scale.Factor).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture) +
                        " " + scale.Prefix + "s";
                }
            }

            return value.ToString("G", System.Globalization.CultureInfo.InvariantCulture) + " s";
        }

        /// <summary>
        /// Device pins take their device's colour and connector pins take their connector's colour.
        /// A null result leaves the normal fill in place.
        /// </summary>
        private Color? GetSamplingTimeHighlightColor(Pin pin)
        {
            if (pin is DevicePin devicePin)
                return GetSamplingTimeHighlightColor(devicePin.Device);

            if (pin is ConnectorPin connectorPin && connectorPin.ConnectorSegment.Connector is Connector connector)
                return GetSamplingTimeHighlightColor(connector);

            return null;
        }

        /// <summary>
        /// A control device with no computed info falls back to the default control colour.
        /// Non-control devices always get the background colour.
        /// </summary>
        private Color? GetSamplingTimeHighlightColor(Device device)
        {
            return device is ControlDevice controlDevice
                ? _samplingTimeHighlightInfos.TryGetValue(controlDevice, out var info)
                    ? info.Color
                    : Data.Drawing.DefaultColors.ControlDevice
                : Data.Drawing.DefaultColors.SamplingTimeBackgroundDevice;
        }

        private Color? GetSamplingTimeHighlightColor(Connector connector)
        {
            var connectedDevicePins = connector.GetConnectedDevicePins();
            // The first control output attached to the connector is treated as the signal source,
            // and its device's colour is used.
            var controlOutputPin = connectedDevicePins.FirstOrDefault(pin => pin.Type == SignalType.ControlOut && pin.Device is ControlDevice);
            if (controlOutputPin is not null)
                return GetSamplingTimeHighlightColor(controlOutputPin.Device);

            // When there is no control source, any attached non-control device gives the
            // background colour. Otherwise the result is null, and the connector keeps its type
            // colour, for example a connector that only joins control inputs.
            return connectedDevicePins.Any(pin => pin.Device is not ControlDevice)
                ? Data.Drawing.DefaultColors.SamplingTimeBackgroundDevice
                : null;
        }

        private void DrawSamplingTimeHighlightLegend()
        {
            // One legend row per distinct explicit key, in the same ordinal order used when
            // palette colours were assigned, so rows and colours line up.
            var entries = _samplingTimeHighlightInfos.Values
                .Where(info => info.Kind == SamplingTimeKind.Explicit)
                .GroupBy(info => info.Key, StringComparer.Ordinal)
                .Select(group => group.First())
                .OrderBy(info => info.Key, StringComparer.Ordinal)
                .ToList();

            // The "none" and "auto" rows are always listed first, even when no device uses them.
            var legendEntries = new List<SamplingTimeLegendEntry>
            {
                new("none", Data.Drawing.DefaultColors.ControlDevice),
                new("auto", Data.Drawing.DefaultColors.ControlDeviceWithSamplingTime)
            };
            legendEntries.AddRange(entries.Select(info => new SamplingTimeLegendEntry(info.Label, info.Color)));

            var contentWidth = legendEntries.Max(entry => entry.Label.Length);
            // The width allows 7 pixels per character of the longest label plus 54, clamped to
            // between 170 and 360. For example, 10 characters give 124, which becomes 170, and 30
            // characters give 264. The height allows 40 plus 18 per row, so 4 rows give 112.
            var width = Math.Max(170f, Math.Min(360f, 54f + contentWidth * 7f));
            var height = 40f + legendEntries.Count * 18f;
            var canvasSize = Canvas.GetSize();
            // The legend is anchored 12 pixels from the bottom-right corner of the canvas, but
            // never placed closer than 12 pixels to the top or left edge.
            var left = Math.Max(12f, canvasSize.Width - width - 12f);
            var top = Math.Max(12f, canvasSize.Height - height - 12f);

            AddSamplingTimeHighlightLegendShape(new RoundedRectangleShape(
                left,
                top,
                left + width,
                top + height,
                5f,
                5f,
                strokeColor: Data.Drawing.DefaultColors.SamplingTimeLegendStroke,
                strokeWidth: 1f,
                alpha: 0.96f,
                fillColor: Data.Drawing.DefaultColors.SamplingTimeLegendFill));

            AddSamplingTimeHighlightLegendShape(new TextShape(
                "Sampling time",
                new RectangleF(left + 10f, top + 10f, width - 20f, 20f),
                "Arial",
                12f,
                Data.Drawing.DefaultColors.SamplingTimeLegendText,
                alpha: 1f,
                weight: FontWeight.Bold,
                horizontalAlignment: HorizontalTextAlignment.Left,
                verticalAlignment: VerticalTextAlignment.Middle));

            for (var i = 0; i < legendEntries.Count; i++)
            {
                var entry = legendEntries[i];
                // Rows start below a 20-pixel title band that begins 10 pixels from the top of the
                // box.
                var entryTop = top + 10f + 20f + i * 18f;

                // A circular swatch of radius 5, centred 15 pixels from the left edge and
                // vertically in the middle of the row.
                AddSamplingTimeHighlightLegendShape(new EllipseShape(
                    left + 10f + 5f,
                    entryTop + 9f,
                    5f,
                    5f,
                    fillColor: entry.Color,
                    strokeWidth: 1f,
                    alpha: 1f,
                    strokeColor: entry.Color));

                // The label starts 28 pixels from the left edge, just past the swatch, and takes
                // the remaining width.
                AddSamplingTimeHighlightLegendShape(new TextShape(
                    entry.Label,
                    new RectangleF(left + 10f + 10f + 8f, entryTop, width - 20f - 10f - 8f, 18f),
                    "Arial",
                    12f,
                    Data.Drawing.DefaultColors.SamplingTimeLegendText,
                    alpha: 1f,
                    weight: FontWeight.Normal,
                    horizontalAlignment: HorizontalTextAlignment.Left,
                    verticalAlignment: VerticalTextAlignment.Middle));
            }
        }

        private void AddSamplingTimeHighlightLegendShape(Shape shape)
        {
            _samplingTimeHighlightLegendShapes.Add(shape);
            Canvas.AddShapeToHUD(shape);
        }

        private void ClearSamplingTimeHighlightLegend()
        {
            foreach (var shape in _samplingTimeHighlightLegendShapes)
                Canvas.RemoveShapefromHUD(shape);

            _samplingTimeHighlightLegendShapes.Clear();
        }

        /// <summary>
        /// RoundedRectangleShape is tested before RectangleShape, so a rounded rectangle is matched
        /// by its own case first. Unlisted shape types get an empty state, and restoring it does
        /// nothing because RestoreShapeColors has no case for them.
        /// </summary>
        private static ShapeColorState CaptureShapeColors(Shape shape)
        {
            return shape switch
            {
                LineShape line => new ShapeColorState { Color = line.Color },
                ArrowShape arrow => new ShapeColorState { Color = arrow.Color },
                ArcSegmentShape arc => new ShapeColorState { Color = arc.Color },
                TextShape text => new ShapeColorState { Color = text.Color },
                RoundedRectangleShape rounded => new ShapeColorState { StrokeColor = rounded.StrokeColor, FillColor = rounded.FillColor },
                RectangleShape rectangle => new ShapeColorState { StrokeColor = rectangle.StrokeColor, FillColor = rectangle.FillColor },
                EllipseShape ellipse => new ShapeColorState { StrokeColor = ellipse.StrokeColor, FillColor = ellipse.FillColor },
                TriangleShape triangle => new ShapeColorState { StrokeColor = triangle.StrokeColor, FillColor = triangle.FillColor },
                SVGShape svg => new ShapeColorState { StrokeColor = svg.StrokeColor, FillColor = svg.FillColor },
                _ => new ShapeColorState()
            };
        }

        /// <summary>
        /// Single-colour shapes keep their current colour when the captured value is null. Stroke
        /// and fill shapes are set directly, so a null that was captured is restored as null.
        /// </summary>
        private static void RestoreShapeColors(Shape shape, ShapeColorState colors)
        {
            switch (shape)
            {
                case LineShape line:
                    line.Color = colors.Color ?? line.Color;
                    break;
                case ArrowShape arrow:
                    arrow.Color = colors.Color ?? arrow.Color;
                    break;
                case ArcSegmentShape arc:
                    arc.Color = colors.Color ?? arc.Color;
                    break;
                case TextShape text:
                    text.Color = colors.Color ?? text.Color;
                    break;
                case RoundedRectangleShape rounded:
                    rounded.StrokeColor = colors.StrokeColor;
                    rounded.FillColor = colors.FillColor;
                    break;
                case RectangleShape rectangle:
                    rectangle.StrokeColor = colors.StrokeColor;
                    rectangle.FillColor = colors.FillColor;
                    break;
                case EllipseShape ellipse:
                    ellipse.StrokeColor = colors.StrokeColor;
                    ellipse.FillColor = colors.FillColor;
                    break;
                case TriangleShape triangle:
                    triangle.StrokeColor = colors.StrokeColor;
                    triangle.FillColor = colors.FillColor;
                    break;
                case SVGShape svg:
                    svg.StrokeColor = colors.StrokeColor;
                    svg.FillColor = colors.FillColor;
                    break;
            }
        }

        /// <summary>
        /// Only stroke or line colours change; fills are left as they are, so a filled shape keeps
        /// its body colour and only its outline shows the highlight.
        /// </summary>
        private static void ReplaceShapeForegroundColors(Shape shape, Color color)
        {
            switch (shape)
            {
                case LineShape line:
                    line.Color = color;
                    break;
                case ArrowShape arrow:
                    arrow.Color = color;
                    break;
                case ArcSegmentShape arc:
                    arc.Color = color;
                    break;
                case TextShape text:
                    text.Color = color;
                    break;
                case RoundedRectangleShape rounded:
                    rounded.StrokeColor = color;
                    break;
                case RectangleShape rectangle:
                    rectangle.StrokeColor = color;
                    break;
                case EllipseShape ellipse:
                    ellipse.StrokeColor = color;
                    break;
                case TriangleShape triangle:
                    triangle.StrokeColor = color;
                    break;
                case SVGShape svg:
                    svg.StrokeColor = color;
                    break;
            }
        }

        #endregion
    }
}
