/*
 * Collects drawing shapes in paint order and writes them out as vector documents instead of
 * drawing them on screen. Callers add or remove shapes, may call Fit to set the transform, and
 * then export. SVG export passes each shape, with the current matrix, to a renderer from
 * RendererFactory. XAML export converts each shape itself and shifts its coordinates so the given
 * minimum corner becomes the origin. Both exports walk the main shape list in order, so later
 * shapes come after earlier ones in the document and paint over them, and shapes that produce no
 * element are left out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using System.Xml.Linq;
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    /// <summary>
    /// Canvas implementation with no window behind it: shapes are only stored, and exports turn
    /// them into SVG or XAML text.
    /// </summary>
    public sealed class Canvas : ICanvas
    {
        /// <summary>
        /// Main shape list in paint order. Index 0 is written first, so it ends up underneath
        /// everything after it. Both exports read only this list.
        /// </summary>
        private readonly List<Shape> _shapes = new();
        /// <summary>
        /// Separate overlay list with its own add, remove and clear methods. The exports shown here
        /// never read it.
        /// </summary>
        private readonly List<Shape> _hudShapes = new();
        /// <summary>
        /// World-to-output transform set by Fit and handed to every SVG renderer. Any change to it
        /// must be followed by Recalculate so the derived fields stay in step.
        /// </summary>
        private Matrix3x2 _matrix = Matrix3x2.Identity;
        /// <summary>
        /// Inverse of _matrix, rebuilt only by Recalculate.
        /// </summary>
        private Matrix3x2 _invMatrix = Matrix3x2.Identity;
        /// <summary>
        /// Scale factor taken from _matrix.M11, which equals the uniform scale because Fit builds
        /// no rotation or skew.
        /// </summary>
        private float _zoom = 1;
        private Vector2 _panAnchor;

        /// <summary>
        /// Rebuilds the fields derived from _matrix. If the matrix cannot be inverted (for example
        /// a zero scale), the inverse falls back to Identity instead of holding undefined values.
        /// </summary>
        private void Recalculate()
        {
            _invMatrix = Matrix3x2.Invert(_matrix, out Matrix3x2 inv) ? inv : Matrix3x2.Identity;
            _zoom = _matrix.M11;
        }

        /// <summary>
        /// Fits the bounds into a fixed 1000 by 1000 output area.
        /// </summary>
        public void Fit(float minX, float minY, float maxX, float maxY)
        {
            Fit(minX, minY, maxX, maxY, 1000, 1000);
        }

        /// <summary>
        /// Builds a matrix that maps the box from (minX,minY) to (maxX,maxY) into a width by height
        /// area, keeps the aspect ratio, fills 75% of the tighter axis and centres the result.
        /// Example: bounds 0..200 by 0..100 into 1000x1000 gives scale 0.75*min(5,10)=3.75, offsetX
        /// (1000-750)/2=125 and offsetY (1000-375)/2=312.5, so the corner (200,100) maps to
        /// (875,687.5).
        /// </summary>
        public void Fit(float minX, float minY, float maxX, float maxY, int width, int height)
        {
            double boundsWidth = maxX - minX;
            double boundsHeight = maxY - minY;

            // An empty or inverted box would give an infinite or negative scale. The method
            // returns here and leaves the previous matrix in place.
            if (boundsWidth <= 0 || boundsHeight <= 0)
            {
                return;
            }

            float scale = 0.75f * (float)Math.Min(width / boundsWidth, height / boundsHeight);
            float offsetX = (float)((width - (boundsWidth * scale)) / 2);
            float offsetY = (float)((height - (boundsHeight * scale)) / 2);

            // System.Numerics multiplies row vectors, so these factors apply left to right: move
            // the minimum corner to the origin, scale, then shift into the centre.
            _matrix = Matrix3x2.CreateTranslation(-minX, -minY) *
                Matrix3x2.CreateScale(scale) *
                Matrix3x2.CreateTranslation(offsetX, offsetY);
            Recalculate();
        }

        public void Clear()
        {
            _shapes.Clear();
        }

        public void ClearHUD()
        {
            _hudShapes.Clear();
        }

        /// <summary>
        /// Adds a shape to the exported list. With sendToBack it goes to index 0 and is written
        /// first, so it sits beneath existing shapes. The same instance can be added more than
        /// once.
        /// </summary>
        public void AddShape(Shape s, bool sendToBack = false)
        {
            ArgumentNullException.ThrowIfNull(s);
            if (sendToBack)
            {
                _shapes.Insert(0, s);
            }
            else
            {
                _shapes.Add(s);
            }
        }

        /// <summary>
        /// Same ordering rule as AddShape, but for the overlay list.
        /// </summary>
        public void AddShapeToHUD(Shape s, bool sendToBack = false)
        {
            ArgumentNullException.ThrowIfNull(s);
            if (sendToBack)
            {
                _hudShapes.Insert(0, s);
            }
            else
            {
                _hudShapes.Add(s);
            }
        }

        /// <summary>
        /// List.Remove drops only the first matching entry and does nothing if the shape is absent.
        /// A shape added twice needs two calls.
        /// </summary>
        public void RemoveShape(Shape s)
        {
            _shapes.Remove(s);
        }

        public void RemoveShapefromHUD(Shape s)
        {
            _hudShapes.Remove(s);
        }

        public void ZoomTo(float zoom, float x, float y) { }
        public void StartPan(float x, float y) => _panAnchor = new Vector2(x, y);
        public void PanTo(float x, float y) { }
        public PointF? GetMousePositionInCanvasCoordinate() => null;
        public bool IsLeftButtonPressed() => false;

        public (float X, float Y) CanvasToWindowCoordinatesConverter(float x, float y) => (x, y);
        public (float X, float Y) WindowToCanvasCoordinatesConverter(float x, float y) => (x, y);

        public event MouseClickHandler MouseLeftDown { add { } remove { } }
        public event MouseClickHandler MouseLeftUp { add { } remove { } }
        public event MouseClickHandler MouseMiddleUp { add { } remove { } }
        public event MouseClickHandler MouseMiddleDown { add { } remove { } }
        public event ResizedDelegate Resized { add { } remove { } }
        public event MouseMoveHandler MouseMove { add { } remove { } }
        public event MouseWheelHandler MouseWheel { add { } remove { } }

        public bool IsCtrlKeyDown() => false;
        public bool IsShiftKeyDown() => false;

        /// <summary>
        /// Returns the SVG as a string. The writer reports UTF-8, so the XML declaration says utf-8
        /// instead of the utf-16 a plain StringWriter would declare.
        /// </summary>
        public string ToSvgString(float minX, float minY, float maxX, float maxY)
        {
            using var writer = new Utf8StringWriter();
            CreateSvgDocument(minX, minY, maxX, maxY).Save(writer);
            return writer.ToString();
        }

        /// <summary>
        /// Computes the union of all shape footprints. The accumulators start at opposite
        /// infinities so the first footprint replaces them. Returns false when the list is empty,
        /// when every shape or footprint is null, or when the union has zero width or height. For
        /// example, footprints that are all flat horizontal lines give maxY == minY and so false.
        /// </summary>
        public bool TryGetShapeBounds(out float minX, out float minY, out float maxX, out float maxY)
        {
            minX = float.PositiveInfinity;
            minY = float.PositiveInfinity;
            maxX = float.NegativeInfinity;
            maxY = float.NegativeInfinity;
            foreach (var shape in _shapes)
            {
                // Null shapes and shapes without a footprint add nothing to the bounds.
                if (shape?.Footprint is not { } box)
                {
                    continue;
                }
                minX = Math.Min(minX, box.Left);
                minY = Math.Min(minY, box.Top);
                maxX = Math.Max(maxX, box.Right);
                maxY = Math.Max(maxY, box.Bottom);
            }

            return float.IsFinite(minX) && float.IsFinite(minY) && float.IsFinite(maxX) &&
                float.IsFinite(maxY) && maxX > minX && maxY > minY;
        }

        /// <summary>
        /// Writes the same document that ToSvgString produces straight to the stream. It returns
        /// true whenever Save does not throw, and exceptions from the stream propagate to the
        /// caller.
        /// </summary>
        public bool SaveAsSvg(Stream stream, float minX, float minY, float maxX, float maxY)
        {
            ArgumentNullException.ThrowIfNull(stream);
            CreateSvgDocument(minX, minY, maxX, maxY).Save(stream);
            return true;
        }

        public bool SaveAsPNG(Stream stream, float minX, float minY, float maxX, float maxY, int width, int height) =>
            throw new NotSupportedException("SvgCanvas exports SVG only.");

        /// <summary>
        /// Writes a XAML Canvas whose size is the given bounds. Shape coordinates are shifted by
        /// minX and minY rather than passed through _matrix as the SVG path does. Shapes that
        /// ToXamlElement cannot express are left out.
        /// </summary>
        public bool SaveAsXaml(Stream stream, float minX, float minY, float maxX, float maxY)
        {
            ArgumentNullException.ThrowIfNull(stream);

            XNamespace pres = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
            XNamespace xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

            // The x prefix is declared on the root. Elements and attached properties are all built
            // in the presentation namespace passed to ToXamlElement.
            var root = new XElement(pres + "Canvas",
                new XAttribute(XNamespace.Xmlns + "x", xaml),
                new XAttribute("Width", maxX - minX),
                new XAttribute("Height", maxY - minY));

            foreach (Shape shape in _shapes)
            {
                XElement child = ToXamlElement(shape, minX, minY, pres);
                if (child is not null)
                {
                    root.Add(child);
                }
            }

            var doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root);
            doc.Save(stream);
            return true;
        }

        /// <summary>
        /// Formats a colour as XAML hex, scaling its alpha by alphaMul and truncating toward zero.
        /// Example: A=255 with alphaMul 0.5 gives 127.5, which becomes byte 127 and the output
        /// "#7FRRGGBB". An alpha of 255 after scaling drops the alpha pair and yields the six-digit
        /// form.
        /// </summary>
        private static string ColorToXaml(Color c, float alphaMul = 1)
        {
            byte a = (byte)(c.A * alphaMul);
            return a >= 255
                ? $"#{c.R:X2}{c.G:X2}{c.B:X2}"
                : $"#{a:X2}{c.R:X2}{c.G:X2}{c.B:X2}";
        }

        /// <summary>
        /// Builds the SVG root whose viewBox is the given bounds. Each shape is rendered by the
        /// renderer that RendererFactory picks for it. Shapes with no renderer, or whose renderer
        /// returns null, are left out.
        /// </summary>
        private XDocument CreateSvgDocument(float minX, float minY, float maxX, float maxY)
        {
            XNamespace svgNs = "http://www.w3.org/2000/svg";
            // Invariant culture keeps "." as the decimal separator, so locales that use commas
            // cannot corrupt the viewBox. Bounds (10,20) to (110,70) give "10 20 100 50".
            string viewBox = string.Create(CultureInfo.InvariantCulture, $"{minX} {minY} {maxX - minX} {maxY - minY}");
            var rootElement = new XElement(svgNs + "svg",
                new XAttribute("version", "1.1"),
                new XAttribute("viewBox", viewBox),
                new XAttribute("preserveAspectRatio", "xMidYMid meet"));

            foreach (Shape shape in _shapes)
            {
                Renderer renderer = RendererFactory.Create(shape);
                if (renderer is null)
                {
                    continue;
                }
                // Each renderer gets the namespace and the current matrix before ToSvg. Calling
                // Fit first changes every shape's output coordinates.
                renderer.SvgNamespace = svgNs;
                renderer.TransformMatrix = _matrix;
                XElement element = renderer.ToSvg(shape);
                if (element is not null)
                {
                    rootElement.Add(element);
                }
            }

            XDeclaration decl = new XDeclaration("1.0", "utf-8", "yes");
            return new XDocument(decl, rootElement);
        }

        // ---- XAML export helpers ------------

        /// <summary>
        /// Converts one shape into an approximated XAML element. Returns null for
        /// shapes that cannot be expressed as a simple Canvas child.
        /// </summary>
        private XElement ToXamlElement(Shape s, float minX, float minY, XNamespace xaml)
        {
            switch (s)
            {
                case LineShape l:
                    {
                        // Both endpoints are shifted by the bounds origin. The stroke colour takes
                        // the shape's Alpha as a multiplier.
                        var el = new XElement(xaml + "Line",
                            new XAttribute("X1", l.Point0.X - minX), new XAttribute("Y1", l.Point0.Y - minY),
                            new XAttribute("X2", l.Point1.X - minX), new XAttribute("Y2", l.Point1.Y - minY),
                            new XAttribute("Stroke", ColorToXaml(l.Color, l.Alpha)),
                            new XAttribute("StrokeThickness", l.Width));
                        el.SetAttributeValue("StrokeStartLineCap", "Round");
                        el.SetAttributeValue("StrokeEndLineCap", "Round");
                        return el;
                    }
                case RectangleShape r:
                    {
                        // Min of the two corners gives the top-left and Abs gives the size, so the
                        // corners may come in any order. Point0 (30,40) and Point1 (10,10) with a
                        // zero origin give Left 10, Top 10, Width 20, Height 30.
                        float left = MathF.Min(r.Point0.X, r.Point1.X) - minX;
                        float top = MathF.Min(r.Point0.Y, r.Point1.Y) - minY;
                        float w = MathF.Abs(r.Point1.X - r.Point0.X);
                        float h = MathF.Abs(r.Point1.Y - r.Point0.Y);
                        var rect = new XElement(xaml + "Rectangle",
                            new XAttribute("Width", w), new XAttribute("Height", h));
                        rect.SetAttributeValue(xaml + "Canvas.Left", left);
                        rect.SetAttributeValue(xaml + "Canvas.Top", top);
                        // Fill is always written, as "Transparent" when no colour is set. Stroke
                        // is added only when a stroke colour exists, so a shape with neither
                        // paints nothing.
                        if (r.FillColor.HasValue)
                        {
                            rect.SetAttributeValue("Fill", ColorToXaml(r.FillColor.Value, r.Alpha));
                        }
                        else
                        {
                            rect.SetAttributeValue("Fill", "Transparent");
                        }
                        if (r.StrokeColor.HasValue)
                        {
                            rect.SetAttributeValue("Stroke", ColorToXaml(r.StrokeColor.Value, r.Alpha));
                            rect.SetAttributeValue("StrokeThickness", r.StrokeWidth);
                        }
                        return rect;
                    }
                case RoundedRectangleShape rr:
                    {
                        // Same corner normalisation as the plain rectangle, plus the corner radii
                        // taken unchanged from the Radius vector.
                        float left = MathF.Min(rr.Point0.X, rr.Point1.X) - minX;
                        float top = MathF.Min(rr.Point0.Y, rr.Point1.Y) - minY;
                        float w = MathF.Abs(rr.Point1.X - rr.Point0.X);
                        float h = MathF.Abs(rr.Point1.Y - rr.Point0.Y);
                        var rect = new XElement(xaml + "Rectangle",
                            new XAttribute("Width", w), new XAttribute("Height", h),
                            new XAttribute("RadiusX", rr.Radius.X), new XAttribute("RadiusY", rr.Radius.Y));
                        rect.SetAttributeValue(xaml + "Canvas.Left", left);
                        rect.SetAttributeValue(xaml + "Canvas.Top", top);
                        if (rr.FillColor.HasValue)
                        {
                            rect.SetAttributeValue("Fill", ColorToXaml(rr.FillColor.Value, rr.Alpha));
                        }
                        else
                        {
                            rect.SetAttributeValue("Fill", "Transparent");
                        }
                        if (rr.StrokeColor.HasValue)
                        {
                            rect.SetAttributeValue("Stroke", ColorToXaml(rr.StrokeColor.Value, rr.Alpha));
                            rect.SetAttributeValue("StrokeThickness", rr.StrokeWidth);
                        }
                        return rect;
                    }
                case EllipseShape e:
                    {
                        // XAML ellipses are placed by their bounding box, so the top-left is
                        // centre minus radius. Centre (50,50) with radii 20 and 10 gives Left 30,
                        // Top 40, Width 40, Height 20.
                        float cx = e.Center.X - minX;
                        float cy = e.Center.Y - minY;
                        float rx = e.RadiusX;
                        float ry = e.RadiusY;
                        var el = new XElement(xaml + "Ellipse",
                            new XAttribute("Width", 2 * rx), new XAttribute("Height", 2 * ry));
                        el.SetAttributeValue(xaml + "Canvas.Left", cx - rx);
                        el.SetAttributeValue(xaml + "Canvas.Top", cy - ry);
                        if (e.FillColor.HasValue)
                        {
                            el.SetAttributeValue("Fill", ColorToXaml(e.FillColor.Value, e.Alpha));
                        }
                        else
                        {
                            el.SetAttributeValue("Fill", "Transparent");
                        }
                        if (e.StrokeColor.HasValue)
                        {
                            el.SetAttributeValue("Stroke", ColorToXaml(e.StrokeColor.Value, e.Alpha));
                            el.SetAttributeValue("StrokeThickness", e.StrokeWidth);
                        }
                        return el;
                    }
                case TriangleShape t:
                    {
                        // Produces "x,y x,y x,y" in invariant culture so commas only separate
                        // coordinates, never decimals.
                        string pts = string.Create(CultureInfo.InvariantCulture,
                            $"{t.Point0.X - minX},{t.Point0.Y - minY} " +
                            $"{t.Point1.X - minX},{t.Point1.Y - minY} " +
                            $"{t.Point2.X - minX},{t.Point2.Y - minY}");
                        var el = new XElement(xaml + "Polygon", new XAttribute("Points", pts));
                        if (t.FillColor.HasValue)
                        {
                            el.SetAttributeValue("Fill", ColorToXaml(t.FillColor.Value, t.Alpha));
                        }
                        else
                        {
                            el.SetAttributeValue("Fill", "Transparent");
                        }
                        if (t.StrokeColor.HasValue)
                        {
                            el.SetAttributeValue("Stroke", ColorToXaml(t.StrokeColor.Value, t.Alpha));
                            el.SetAttributeValue("StrokeThickness", t.StrokeWidth);
                        }
                        return el;
                    }
                case ArrowShape a:
                    {
                        float sx = a.Start.X - minX, sy = a.Start.Y - minY;
                        float ex = a.End.X - minX, ey = a.End.Y - minY;
                        float dx = ex - sx, dy = ey - sy;
                        float L = MathF.Sqrt(dx * dx + dy * dy);
                        // A zero-length arrow has no direction. Returning null avoids dividing by
                        // zero below, and the arrow is left out of the output.
                        if (L == 0)
                        {
                            return null;
                        }
                        float ux = dx / L, uy = dy / L;
                        // The head length is a fraction of the whole arrow. With start (0,0), end
                        // (10,0) and Ratio 0.2, headLength = 2, so the shaft stops at the head base, headLength * cos(Angle)
                        // back from the tip.
                        float headLength = a.Ratio * L;
                        // Angle is in radians and is the half-angle of the head. The shaft ends at
                        // hb, which lies headLength*cos(Angle) back from the tip along the shaft.
                        // The head corners v1 and v2 lie headLength back from the tip along the
                        // direction rotated by +Angle and -Angle. For (0,0) to (10,0) with Ratio
                        // 0.2 and Angle π/6: hb=(8.268,0), v1=(8.268,-1), v2=(8.268,1).
                        float c = MathF.Cos(a.Angle), sn = MathF.Sin(a.Angle);
                        float hbx = ex - headLength * c * ux, hby = ey - headLength * c * uy;
                        float wx = c * ux + sn * uy, wy = -sn * ux + c * uy;
                        float v2x = ex - headLength * wx, v2y = ey - headLength * wy;
                        float v1x = ex - headLength * (c * ux - sn * uy), v1y = ey - headLength * (sn * ux + c * uy);
                        var line = new XElement(xaml + "Line",
                            new XAttribute("X1", sx), new XAttribute("Y1", sy),
                            new XAttribute("X2", hbx), new XAttribute("Y2", hby),
                            new XAttribute("Stroke", ColorToXaml(a.Color, a.Alpha)),
                            new XAttribute("StrokeThickness", a.Width),
                            new XAttribute("StrokeStartLineCap", "Round"), new XAttribute("StrokeEndLineCap", "Round"));
                        var head = new XElement(xaml + "Polygon",
                            new XAttribute("Points", string.Create(CultureInfo.InvariantCulture,
                                $"{ex},{ey} {v1x},{v1y} {v2x},{v2y}")),
                            new XAttribute("Fill", ColorToXaml(a.Color, a.Alpha)));
                        // The shaft and the filled head are grouped in a nested Canvas so they
                        // come out as a single child element.
                        return new XElement(xaml + "Canvas", line, head);
                    }
                case ArcSegmentShape seg:
                    {
                        // Only the endpoints are shifted. Radii and rotation are lengths and
                        // angles, so they are copied unchanged.
                        float sx = seg.Start.X - minX, sy = seg.Start.Y - minY;
                        float ex = seg.End.X - minX, ey = seg.End.Y - minY;
                        int largeArc = seg.ArcSize == ArcSegmentShape.Size.Large ? 1 : 0;
                        // In the path data, sweep flag 1 means clockwise and 0 means
                        // counterclockwise. The large-arc flag is 1 only for Size.Large.
                        int sweep = seg.SweepDirection == ArcSegmentShape.Direction.ClockWise ? 1 : 0;
                        string d = string.Create(CultureInfo.InvariantCulture,
                            $"M {sx} {sy} A {seg.RadiusX} {seg.RadiusY} {seg.RotationAngle} {largeArc} {sweep} {ex} {ey}");
                        // The fill is transparent, so only the stroked curve is visible.
                        return new XElement(xaml + "Path",
                            new XAttribute("Data", d),
                            new XAttribute("Fill", "Transparent"),
                            new XAttribute("Stroke", ColorToXaml(seg.Color, seg.Alpha)),
                            new XAttribute("StrokeThickness", seg.StrokeWidth));
                    }
                case SVGShape vp:
                    {
                        // The path data string is copied verbatim. Its coordinates are moved by
                        // the TranslateTransform added below, not by rewriting the string.
                        var path = new XElement(xaml + "Path",
                            new XAttribute("Data", vp.SVG_d));
                        if (vp.FillColor.HasValue)
                        {
                            path.SetAttributeValue("Fill", ColorToXaml(vp.FillColor.Value, vp.Alpha));
                        }
                        else
                        {
                            path.SetAttributeValue("Fill", "Transparent");
                        }
                        if (vp.StrokeColor.HasValue)
                        {
                            path.SetAttributeValue("Stroke", ColorToXaml(vp.StrokeColor.Value, vp.Alpha));
                            path.SetAttributeValue("StrokeThickness", vp.StrokeWidth);
                        }
                        // The offset places the path's own origin at Point0, relative to the
                        // bounds origin.
                        float txInside = vp.Point0.X - minX;
                        float tyInside = vp.Point0.Y - minY;
                        path.Add(new XElement(xaml + "Path.RenderTransform",
                            new XElement(xaml + "TranslateTransform",
                                new XAttribute("X", txInside), new XAttribute("Y", tyInside))));
                        return path;
                    }
                case TextShape txt:
                    {
                        // Position the text element at the layout origin.
                        // For centred or right-aligned text the textblock should
                        // be placed at its left layout edge and let WPF position.
                        float lx = txt.Layout.Left - minX;
                        float ly = txt.Layout.Top - minY;
                        float width = txt.Layout.Right - txt.Layout.Left;
                        float height = txt.Layout.Bottom - txt.Layout.Top;
                        float fontSize = txt.FontSize;

                        // Resolve the display text.
                        string resolvedText = txt.GetTextHandler?.Invoke() ?? txt.Text ?? string.Empty;

                        // Wrap the text block in a Border so it can carry the
                        // Canvas layout. Border has a transparent Background so it
                        // does not paint a rectangle.
                        var border = new XElement(xaml + "Border",
                            new XAttribute("Width", width), new XAttribute("Height", height),
                            new XAttribute("Background", "Transparent"));
                        border.SetAttributeValue(xaml + "Canvas.Left", lx);
                        border.SetAttributeValue(xaml + "Canvas.Top", ly);

                        // Both HorizontalAlignment and TextAlignment come from the shape's
                        // horizontal setting: the first places the block inside the Border, the
                        // second aligns lines within the block.
                        var textBlock = new XElement(xaml + "TextBlock",
                            new XAttribute("Text", resolvedText),
                            new XAttribute("FontFamily", txt.FontFamilyName),
                            new XAttribute("FontSize", fontSize),
                            new XAttribute("Foreground", ColorToXaml(txt.Color, txt.Alpha)),
                            new XAttribute("HorizontalAlignment", ToXamlHorizontalAlignment(txt.HorizontalAlignment)),
                            new XAttribute("VerticalAlignment", ToXamlVerticalAlignment(txt.VerticalAlignment)),
                            new XAttribute("TextAlignment", ToXamlTextAlignment(txt.HorizontalAlignment)));

                        if (txt.VerticalText)
                        {
                            // Rotates by -90 degrees, which in XAML is counterclockwise, about the
                            // point at half the layout width and height.
                            textBlock.Add(new XElement(xaml + "TextBlock.RenderTransform",
                                new XElement(xaml + "RotateTransform",
                                    new XAttribute("Angle", -90),
                                    new XAttribute("CenterX", width / 2),
                                    new XAttribute("CenterY", height / 2))));
                        }

                        border.Add(textBlock);
                        return border;
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Left and Right map directly. Every other value, including centre and any future member,
        /// maps to "Center".
        /// </summary>
        private static string ToXamlHorizontalAlignment(TextShape.HorizontalTextAlignment alignment)
        {
            return alignment switch
            {
                TextShape.HorizontalTextAlignment.Left => "Left",
                TextShape.HorizontalTextAlignment.Right => "Right",
                _ => "Center"
            };
        }

        /// <summary>
        /// Top and Bottom map directly. Any other vertical value falls back to "Center".
        /// </summary>
        private static string ToXamlVerticalAlignment(TextShape.VerticalTextAlignment alignment)
        {
            return alignment switch
            {
                TextShape.VerticalTextAlignment.Top => "Top",
                TextShape.VerticalTextAlignment.Bottom => "Bottom",
                _ => "Center"
            };
        }

        /// <summary>
        /// Same mapping as the horizontal alignment, used for line alignment inside the TextBlock.
        /// Unmatched values become "Center".
        /// </summary>
        private static string ToXamlTextAlignment(TextShape.HorizontalTextAlignment alignment)
        {
            return alignment switch
            {
                TextShape.HorizontalTextAlignment.Left => "Left",
                TextShape.HorizontalTextAlignment.Right => "Right",
                _ => "Center"
            };
        }

        public SizeF GetSize() => new SizeF(0, 0);

        public void Dispose()
        {
        }

        /// <summary>
        /// Overrides only the reported encoding so XDocument writes utf-8 in the declaration. The
        /// text is still held as an ordinary .NET string.
        /// </summary>
        private sealed class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}
