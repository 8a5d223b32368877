/*
 * Drives a CircuitControl through a fake canvas the way a user would, checking selection, hover,
 * dragging, wiring, placing, the context and zoom menus, SVG export and the sampling-time view.
 * TestCanvas plays the host window: it stores what the control draws in Shapes and Hud, records
 * fit, zoom and pan requests, and replays mouse input as events. Each test starts from two
 * capacitors at (0, 0) and (20, 0). Commands the control issues go to Execute, which records them
 * and carries out only the few the assertions depend on, so moves and rotations leave the circuit
 * unchanged.
 */
using System.Drawing;
using System.Globalization;
using Renbevia.Data;
using Renbevia.Data.CircuitControl;
using Renbevia.Data.Model.Annotation;
using Renbevia.Data.Model.Control.Discrete;
using Renbevia.Data.Model.Electrical.RLC;
using Renbevia.Data.Model.Utility;
using Renbevia.Drawing;
using Xunit;

namespace Renbevia.Tests.Data
{
    /// <summary>
    /// The host's side of the editor: raises mouse events in circuit coordinates (20 window
    /// pixels per grid unit) and records what the control asks of the view.
    /// </summary>
    sealed class TestCanvas : ICanvas
    {
        /// <summary>
        /// Shapes is the drawing and Hud the overlay holding menus and the legend; adding with back
        /// set inserts at index 0, so the shape is drawn behind the rest.
        /// </summary>
        public readonly List<Shape> Shapes = new(), Hud = new();
        /// <summary>
        /// Read by the control through IsCtrlKeyDown, IsShiftKeyDown and IsLeftButtonPressed; tests
        /// set Ctrl and Shift directly, while Left follows Down and Up.
        /// </summary>
        public bool Ctrl, Shift, Left;
        /// <summary>
        /// Both coordinate converters use this factor, so canvas point (3, 0.5) is window (60, 10);
        /// ClickMenu divides HUD layouts by it to get back to canvas units.
        /// </summary>
        public float Scale = 20;
        /// <summary>
        /// Only Move sets this, so the control sees the position of the last Move; the helpers
        /// below therefore move before pressing.
        /// </summary>
        public PointF? Mouse;
        /// <summary>
        /// Fitted, Zoomed and PannedTo hold the last request of each kind and stay null until one
        /// is made.
        /// </summary>
        public (float, float, float, float)? Fitted;
        public (float, float, float)? Zoomed;
        public PointF? PannedTo;
        public SizeF GetSize() => new(800, 600);
        public void Clear() => Shapes.Clear();
        public void ClearHUD() => Hud.Clear();
        public void AddShape(Shape s, bool back = false) => Shapes.Insert(back ? 0 : Shapes.Count, s);
        public void AddShapeToHUD(Shape s, bool back = false) => Hud.Insert(back ? 0 : Hud.Count, s);
        public void RemoveShape(Shape s) => Shapes.Remove(s);
        public void RemoveShapefromHUD(Shape s) => Hud.Remove(s);
        public void ZoomTo(float zoom, float x, float y) => Zoomed = (zoom, x, y);
        public void Fit(float minX, float minY, float maxX, float maxY) => Fitted = (minX, minY, maxX, maxY);
        /// <summary>
        /// Starting a pan is ignored; only the target of PanTo is recorded.
        /// </summary>
        public void StartPan(float x, float y) { }
        public void PanTo(float x, float y) => PannedTo = new(x, y);
        public PointF? GetMousePositionInCanvasCoordinate() => Mouse;
        public event MouseClickHandler MouseLeftDown, MouseLeftUp, MouseMiddleUp, MouseMiddleDown;
        public event ResizedDelegate Resized;
        public event MouseMoveHandler MouseMove;
        public event MouseWheelHandler MouseWheel;
        public bool IsLeftButtonPressed() => Left;
        public bool IsCtrlKeyDown() => Ctrl;
        public bool IsShiftKeyDown() => Shift;
        public (float X, float Y) CanvasToWindowCoordinatesConverter(float x, float y) => (x * Scale, y * Scale);
        public (float X, float Y) WindowToCanvasCoordinatesConverter(float x, float y) => (x / Scale, y / Scale);
        /// <summary>
        /// No image is rendered; PNG export always reports failure here.
        /// </summary>
        public bool SaveAsPNG(Stream stream, float minX, float minY, float maxX, float maxY, int width, int height) => false;

        public void Move(float x, float y) { Mouse = new(x, y); MouseMove?.Invoke(x, y); }
        public void Down(float x, float y) { Left = true; MouseLeftDown?.Invoke(x, y); }
        public void Up(float x, float y) { Left = false; MouseLeftUp?.Invoke(x, y); }
        /// <summary>
        /// A click is move, press and release at one point, so the control has hover state before
        /// the press arrives.
        /// </summary>
        public void Click(float x, float y) { Move(x, y); Down(x, y); Up(x, y); }
        /// <summary>
        /// A drag presses at the start, makes a single move to the end and releases there.
        /// </summary>
        public void Drag(float x0, float y0, float x1, float y1) { Move(x0, y0); Down(x0, y0); Move(x1, y1); Up(x1, y1); }
        public void Middle(bool down, float x, float y) => (down ? MouseMiddleDown : MouseMiddleUp)?.Invoke(x, y);
        public void Wheel(float delta, float x, float y) => MouseWheel?.Invoke(delta, x, y);
        public void Resize() => Resized?.Invoke();
    }

    public class CircuitControlTests
    {
        readonly Circuit circuit = new() { Name = "Top" };
        readonly TestCanvas canvas = new();
        /// <summary>
        /// Every command sent to Execute, in order; most tests assert on this rather than on the
        /// circuit.
        /// </summary>
        readonly List<(string Command, object Param)> executed = new();
        readonly CircuitControl control;
        readonly Capacitor c1, c2;
        bool canPaste;
        Cursors cursor;

        public CircuitControlTests()
        {
            // Capacitors are 6 wide and 2 high with P at the left end and N at the right end, at
            // height 1. So c1.N is (6, 1), c2.P is (20, 1) and the pair spans (0, 0)–(26, 2),
            // figures the tests below rely on.
            c1 = (Capacitor)circuit.AddDevice(new Capacitor(), (0, 0), 0, true, false, false);
            c2 = (Capacitor)circuit.AddDevice(new Capacitor(), (20, 0), 0, true, false, false);
            // The executability callback is true only for PasteCommand while canPaste is set, and
            // the cursor callback stores the requested cursor for the tests to read.
            control = new CircuitControl(canvas, Execute, c => (string)c == "PasteCommand" && canPaste, () => { }, c => cursor = c, false, false);
            // The command objects are the host's; here each is its own name.
            foreach (var p in typeof(CircuitControl).GetProperties().Where(p => p.PropertyType == typeof(object)))
                p.SetValue(control, p.Name);
            control.SetZoomMenuCommands();
            // By the end of the constructor the view has been fitted to (0, 0)–(26, 2), which the
            // zoom test checks before clearing it.
            control.Circuit = circuit;
            canvas.Resize();
        }

        /// <summary>
        /// Stands in for the host: records each command and mimics only adding pending devices,
        /// adding a wire, duplicating as a fresh pending capacitor, and handing label, connect and
        /// fit back to the control; anything else, such as MoveCommand, is only recorded.
        /// </summary>
        void Execute(object command, object param)
        {
            executed.Add(((string)command, param));
            switch (command)
            {
                case "AddPendingElementsToCircuit":
                    foreach (var d in control.PendingElements.OfType<Device>()) circuit.Devices.Add(d);
                    break;
                case "AddConnectionCommand":
                    // The parameter holds the wire's start and end points in grid units.
                    var (a, b) = (Tuple<PointI, PointI>)param;
                    circuit.AddConnection(a, b);
                    break;
                case "DuplicateCommand": control.PendingElements.Add(new Capacitor()); break;
                case "AddLabelCommand": control.AddLabel(); break;
                case "ConnectCommand": control.Connect(); break;
                case "ZoomToFitCommand": control.ZoomToFit(); break;
            }
        }

        /// <summary>
        /// The context menu and the zoom menu are told apart only by the colour of their text.
        /// </summary>
        IEnumerable<TextShape> Menu(Color color) => canvas.Hud.OfType<TextShape>().Where(t => t.Color == color);
        string[] ContextMenu() => Menu(Renbevia.Data.Drawing.DefaultColors.ContextMenuStroke).Select(t => t.Text).ToArray();

        void ClickMenu(string text, Color color)
        {
            var layout = Menu(color).First(t => t.Text == text).Layout;
            // HUD layouts are in window pixels, so the centre of the entry is divided by Scale to
            // click it in canvas units.
            canvas.Click((layout.X + layout.Width / 2) / canvas.Scale, (layout.Y + layout.Height / 2) / canvas.Scale);
        }

        [Fact]
        public void ClickShiftClickAndRubberBandSelect()
        {
            // (3, 0.5) lies inside c1 and (23, 0.5) inside c2. With Shift held a click toggles an
            // element, so the second click on c1 leaves only c2. A click on empty space without
            // Shift clears the selection.
            canvas.Click(3, 0.5f);
            Assert.Equal(new IMovable[] { c1 }, control.SelectedElements);
            canvas.Shift = true;
            canvas.Click(23, 0.5f);
            Assert.Equal(new IMovable[] { c1, c2 }, control.SelectedElements);
            canvas.Click(3, 0.5f);
            Assert.Equal(new IMovable[] { c2 }, control.SelectedElements);
            canvas.Shift = false;
            canvas.Click(12, 8);
            Assert.Empty(control.SelectedElements);

            var wire = circuit.AddConnection(c1.N, c2.P);
            // The band from (-1, -1) to (10, 3) encloses c1 but only part of the wire, which runs
            // from (6, 1) to (20, 1), and only c1 is selected.
            canvas.Drag(-1, -1, 10, 3);
            Assert.Equal(new IMovable[] { c1 }, control.SelectedElements);
            canvas.Shift = true;
            // Dragged from bottom-left to top-right with Shift held, the band adds everything it
            // encloses, and c1 stays selected instead of being toggled off.
            canvas.Drag(-1, 7, 27, -1);
            // Sorting devices before segments, then by left edge, makes the comparison independent
            // of selection order.
            Assert.Equal(new IMovable[] { c1, c2, wire.Segments[0] }, control.SelectedElements.OrderBy(e => e is ConnectorSegment).ThenBy(e => e.Footprint.Left));
        }

        [Fact]
        public void AVisibleLabelIsHitWhereItsMovedDeviceDrawsIt()
        {
            c1.Name.DisplayAttributes.IsVisible = true;
            canvas.Click(2, 2.6f);
            c1.Move((0, 10));
            // After the device moves 10 down, its label is hit 10 lower too, at (2, 12.6), where
            // the device now draws it; a label's context menu offers only Hide.
            canvas.Click(2, 12.6f);
            Assert.Equal(new IMovable[] { c1.Name }, control.SelectedElements);
            Assert.Equal(new[] { "Hide" }, ContextMenu());
        }

        [Fact]
        public void HoveringMarksTheElementAndThePinUnderTheMouse()
        {
            canvas.Move(3, 1);
            Assert.Equal((c1, (Pin)null), (control.CircuitDrawer.MouseOverElement, control.CircuitDrawer.MouseOverPin));
            // (6.2, 1) is 0.2 from N at (6, 1) and still picks that pin, while (3, 1) on the body
            // marks the device without a pin.
            canvas.Move(6.2f, 1);
            Assert.Same(c1.N, control.CircuitDrawer.MouseOverPin);
        }

        [Fact]
        public void DraggingADeviceSendsMoveWithItemsAndDelta()
        {
            canvas.Move(23, 0.4f);
            canvas.Down(23, 0.4f);
            // c2 is grabbed at (23, 0.4) and moved to (24, 5.4), a delta of (1, 5). The preview
            // draws the moved device at half opacity, and the cursor stays an arrow because the
            // spot is free.
            canvas.Move(24, 5.4f);
            Assert.Equal(Cursors.Arrow, cursor);
            Assert.Contains(canvas.Shapes.OfType<LineShape>(), l => l.Point0 == new PointF(21, 6) && l.Alpha == 0.5f);
            // Only MoveCommand is sent, with the dragged items and the delta; Execute does not
            // carry it out, and the moved device stays selected.
            canvas.Up(24, 5.4f);
            var (command, param) = Assert.Single(executed);
            Assert.Equal("MoveCommand", command);
            var (items, delta) = (Tuple<IList<IMovable>, PointI>)param;
            Assert.Equal(new IMovable[] { c2 }, items);
            Assert.Equal(new PointI(1, 5), delta);
            Assert.Equal(new IMovable[] { c2 }, control.SelectedElements);
        }

        [Fact]
        public void AWireSegmentIsDraggedOnlyAcrossItsAxisAndADeviceNotOntoAnother()
        {
            circuit.AddConnection(c1.N, c2.P);
            // The wire from (6, 1) to (20, 1) is horizontal, so dragging it by (3, 3) keeps only
            // the vertical part of the delta, (0, 3).
            canvas.Drag(13, 1, 16, 4);
            Assert.Equal(new PointI(0, 3), ((Tuple<IList<IMovable>, PointI>)executed.Single().Param).Item2);

            canvas.Click(23, 0.5f);
            canvas.Move(23, 0.5f);
            canvas.Down(23, 0.5f);
            // Dragging c2 so far left that it would overlap c1 shows the No cursor.
            canvas.Move(5, 0.5f);
            Assert.Equal(Cursors.No, cursor);
        }

        [Fact]
        public void ADraggedWireSegmentTakesItsNeighboursAlongInThePreview()
        {
            // With c2 moved to (20, 10), the wire from (6, 1) to (20, 11) needs a bend, and (19,
            // 6) is on its vertical segment. Dragging that segment to x 15 makes the upper
            // horizontal segment end at 15 and the lower one start there.
            c2.Move((0, 10));
            circuit.AddConnection(c1.N, c2.P);
            canvas.Move(19, 6);
            canvas.Down(19, 6);
            canvas.Move(15, 6);
            var lines = canvas.Shapes.OfType<LineShape>().Select(l => (l.Point0, l.Point1)).ToList();
            Assert.Contains((new PointF(6, 1), new PointF(15, 1)), lines);
            Assert.Contains((new PointF(20, 11), new PointF(15, 11)), lines);
        }

        [Fact]
        public void AWireIsDrawnFromPinToPinOrFromAClickedSegment()
        {
            // Pressing on c1.N at (6, 1) and releasing on c2.P at (20, 1) previews the wire, then
            // sends AddConnectionCommand with both points, which Execute adds to the circuit.
            canvas.Move(6, 1);
            canvas.Down(6, 1);
            canvas.Move(20, 1);
            Assert.Contains(canvas.Shapes.OfType<LineShape>(), l => l.Point0 == new PointF(6, 1) && l.Point1 == new PointF(20, 1));
            canvas.Up(20, 1);
            Assert.Equal(("AddConnectionCommand", (object)Tuple.Create(new PointI(6, 1), new PointI(20, 1))), executed.Single());
            Assert.Equal(new[] { c2.P }, circuit.GetPinsConnectedTo(c1.N));

            // The + entry on a clicked segment starts a new wire at the clicked point snapped to
            // the grid, (13, 1). Ending it at (13, 8) joins the existing connector, which then has
            // a junction there and stays the only connector.
            canvas.Click(13, 1.1f);
            ClickMenu("+", Renbevia.Data.Drawing.DefaultColors.ContextMenuStroke);
            canvas.Move(13, 8);
            canvas.Click(13, 8);
            Assert.Equal(Tuple.Create(new PointI(13, 1), new PointI(13, 8)), executed.Last().Param);
            Assert.Equal(new[] { new PointI(13, 1) }, circuit.Connectors.Single().GetJunctions());
        }

        [Fact]
        public void PendingElementsFollowTheMouseAndAClickPlacesThem()
        {
            var c3 = new Capacitor();
            control.PendingElements.Add(c3);
            // A pending capacitor follows the mouse, and over c1 the cursor shows it cannot be
            // placed there. A click on free ground asks the host to add it, with its unrotated
            // position at the click point.
            canvas.Move(2, 1);
            Assert.Equal(Cursors.No, cursor);
            canvas.Click(10, 10);
            Assert.Equal("AddPendingElementsToCircuit", executed.Single().Command);
            Assert.Empty(control.PendingElements);
            Assert.Contains(c3, circuit.Devices);
            Assert.Equal(new PointI(10, 10), c3.PositionUnrotated);
        }

        [Fact]
        public void CtrlDragDuplicatesAndPlacesTheCopy()
        {
            // With Ctrl held, dragging c1 first asks the host to duplicate it, then on release to
            // add the pending copy. The copy lands 10 units below c1, the distance dragged.
            canvas.Ctrl = true;
            canvas.Move(3, 0.5f);
            canvas.Down(3, 0.5f);
            canvas.Move(3, 0.6f);
            canvas.Move(3, 10.5f);
            canvas.Up(3, 10.5f);
            Assert.Equal(new[] { "DuplicateCommand", "AddPendingElementsToCircuit" }, executed.Select(e => e.Command));
            var copy = circuit.Devices.Last();
            Assert.Equal(3, circuit.Devices.Count);
            Assert.Equal(c1.Position + new PointI(0, 10), copy.Position);
        }

        [Fact]
        public void LabelOnAWireGivesTheLabelOfItsSignal()
        {
            circuit.AddConnection(c1.N, c2.P);
            // A wire segment's context menu holds Cut, Copy, +, Label and Delete. Label sends
            // AddLabelCommand, which Execute hands back to AddLabel, and on an electrical wire it
            // gives an ElectricalConnectorLabel.
            canvas.Click(13, 1);
            Assert.Equal(new[] { "Cut", "Copy", "+", "Label", "Delete" }, ContextMenu());
            ClickMenu("Label", Renbevia.Data.Drawing.DefaultColors.ContextMenuStroke);
            Assert.Equal("AddLabelCommand", executed.Single().Command);
            Assert.IsType<ElectricalConnectorLabel>(Assert.Single(control.PendingElements));

            // A driven control wire gets an input label, whichever end it was drawn from.
            var zoh1 = (ZeroOrderHold)circuit.AddDevice(new ZeroOrderHold(), (0, 10), 0, true, false, false);
            var zoh2 = (ZeroOrderHold)circuit.AddDevice(new ZeroOrderHold(), (10, 10), 0, true, false, false);
            circuit.AddConnection(zoh2.In, zoh1.Out);
            // Cancelling drops the electrical label still pending, so the next AddLabel result is
            // the only pending element.
            control.CancelAction();
            // (7, 12) lies on the control wire between the two holds.
            canvas.Click(7, 12);
            control.AddLabel();
            Assert.IsType<ControlInConnectorLabel>(Assert.Single(control.PendingElements));
        }

        [Fact]
        public void AnAnnotationIsResizedByItsHandle()
        {
            var box = new RectangleAnnotation();
            circuit.AddDevice(box, (0, 10), 0, true, false, false);
            var fp = box.Footprint;
            // A click half a unit inside the top-left corner selects the box. Dragging its
            // bottom-right corner by (3, 2) then resizes it directly: the model changes and no
            // command reaches the host.
            canvas.Click(fp.Left + 0.5f, fp.Top + 0.5f);
            Assert.Equal(new IMovable[] { box }, control.SelectedElements);
            canvas.Drag(fp.Right, fp.Bottom, fp.Right + 3, fp.Bottom + 2);
            Assert.Equal(new RectangleI(fp.Left, fp.Top, fp.Right + 3, fp.Bottom + 2), box.Footprint);
            Assert.Empty(executed);
        }

        [Fact]
        public void TheContextMenuOffersWhatFitsTheClickedThing()
        {
            canvas.Click(3, 0.5f);
            // Of a device's entries, ↻ is shown to send RotateRightCommand, which Execute only
            // records.
            Assert.Equal(new[] { "Cut", "Copy", "↺", "↻", "⇆", "⇅", "Delete", "Disable" }, ContextMenu());
            ClickMenu("↻", Renbevia.Data.Drawing.DefaultColors.ContextMenuStroke);
            Assert.Equal("RotateRightCommand", executed.Single().Command);

            // Empty ground gives no menu while pasting is impossible; once the callback allows
            // pasting, the same click offers Paste and ✕, so canPaste is read when the menu is
            // built.
            canvas.Click(12, 8);
            Assert.Empty(ContextMenu());
            canPaste = true;
            canvas.Click(12, 8);
            Assert.Equal(new[] { "Paste", "✕" }, ContextMenu());
        }

        [Fact]
        public void DoubleClickOpensTheSelectedDevice()
        {
            // A second press and release at the point just clicked counts as a double click and
            // sends only OpenCommand; the first click sends nothing.
            canvas.Click(3, 0.5f);
            canvas.Down(3, 0.5f);
            canvas.Up(3, 0.5f);
            Assert.Equal("OpenCommand", executed.Single().Command);
        }

        [Fact]
        public void WheelZoomsMiddleDragPansAndFitShowsTheCircuit()
        {
            // The initial fit covers both capacitors, (0, 0)–(26, 2); clearing it lets the last
            // assertion prove that Fit fits again.
            Assert.Equal((0f, 0f, 26f, 2f), canvas.Fitted);
            canvas.Fitted = null;
            // One wheel step of 120 at (5, 6) asks for zoom 1.12 about that point.
            canvas.Wheel(120, 5, 6);
            Assert.Equal((1.12f, 5f, 6f), canvas.Zoomed);
            // While the middle button is held, moving pans to the mouse position and shows the
            // ScrollAll cursor.
            canvas.Middle(true, 5, 6);
            canvas.Move(8, 9);
            Assert.Equal((new PointF(8, 9), Cursors.ScrollAll), (canvas.PannedTo, cursor));
            canvas.Middle(false, 8, 9);
            // The Fit entry of the zoom menu sends ZoomToFitCommand, which Execute hands back to
            // ZoomToFit.
            ClickMenu("Fit", Renbevia.Data.Drawing.DefaultColors.ZoomMenuStroke);
            Assert.Equal("ZoomToFitCommand", executed.Single().Command);
            Assert.Equal((0f, 0f, 26f, 2f), canvas.Fitted);
        }

        [Fact]
        public void CancelActionDropsPendingElementsAndTheWireInProgress()
        {
            control.PendingElements.Add(new Capacitor());
            // The pending capacitor's preview at the mouse includes a line starting at (10, 11);
            // CancelAction removes it together with the pending element.
            canvas.Move(10, 10);
            Assert.Contains(canvas.Shapes.OfType<LineShape>(), l => l.Point0 == new PointF(10, 11));
            control.CancelAction();
            Assert.Empty(control.PendingElements);
            Assert.DoesNotContain(canvas.Shapes.OfType<LineShape>(), l => l.Point0 == new PointF(10, 11));

            canvas.Move(6, 1);
            canvas.Down(6, 1);
            canvas.Move(20, 1);
            // Cancelling while a wire is being drawn means the release on c2.P sends no
            // AddConnectionCommand.
            control.CancelAction();
            canvas.Up(20, 1);
            Assert.Empty(executed);
        }

        [Fact]
        public void ExportSvgMarkupDrawsTheDevicesAndTheWire()
        {
            circuit.AddConnection(c1.N, c2.P);
            // SVG coordinates are grid units, so the wire appears as a line from (6, 1) to (20,
            // 1).
            var svg = circuit.ExportSvgMarkup();
            Assert.Contains("<svg", svg);
            Assert.Contains(">C1</tspan>", svg);
            Assert.Contains(">C2</tspan>", svg);
            Assert.Contains("<line x1=\"6\" y1=\"1\" x2=\"20\" y2=\"1\"", svg);
            // The viewBox starts at x -0.2 and is 26.4 wide, 0.2 beyond each side of the devices'
            // 0 to 26, and it is 4.9 high.
            Assert.Contains("viewBox=\"-0.2 0 26.4 4.9\"", svg);
            // Device outlines are drawn as thin as the wires, and the viewBox is the same in any culture.
            Assert.Contains("<line x1=\"2.4\" y1=\"0\" x2=\"2.4\" y2=\"2\" fill=\"none\" stroke=\"#0081BC\" stroke-width=\"0.12\"", svg);
            var culture = CultureInfo.CurrentCulture;
            // de-DE uses a decimal comma, so culture-dependent formatting would write -0,2 here;
            // the finally block restores the thread's culture even when the assertion fails.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.Contains("viewBox=\"-0.2 0 26.4 4.9\"", circuit.ExportSvgMarkup()); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void TheSamplingTimeViewColoursBlocksByTheirSamplingTimeWithALegend()
        {
            // Two holds at 1e-4 and 1e-3 seconds get palette colours 0 and 1 between them, and the
            // wire carries palette colour 0 at width 0.12. The legend writes the times as 100 µs
            // and 1 ms.
            var fast = (ZeroOrderHold)circuit.AddDevice(new ZeroOrderHold { SamplingTime = "1e-4" }, (0, 10), 0, true, false, false);
            var slow = (ZeroOrderHold)circuit.AddDevice(new ZeroOrderHold { SamplingTime = "1e-3" }, (10, 10), 0, true, false, false);
            circuit.AddConnection(fast.Out, slow.In);
            // Setting the flag redraws at once: the shapes are read straight after it without any
            // mouse event.
            control.CircuitDrawer.SamplingTimeHighlightEnabled = true;
            var colours = canvas.Shapes.OfType<RectangleShape>().Select(r => r.StrokeColor).Distinct().ToList();
            Assert.Contains(Renbevia.Data.Drawing.DefaultColors.SamplingTimePaletteColor(0), colours);
            Assert.Contains(Renbevia.Data.Drawing.DefaultColors.SamplingTimePaletteColor(1), colours);
            Assert.Contains(canvas.Shapes.OfType<LineShape>(), l => l.Width == 0.12f && l.Color == Renbevia.Data.Drawing.DefaultColors.SamplingTimePaletteColor(0));
            var legend = canvas.Hud.OfType<TextShape>().Select(t => t.Text).ToList();
            Assert.Contains("Sampling time", legend);
            Assert.Contains("100 µs", legend);
            Assert.Contains("1 ms", legend);
        }
    }
}
