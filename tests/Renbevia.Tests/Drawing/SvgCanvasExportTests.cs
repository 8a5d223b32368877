/*
 * Builds canvases of shapes, exports them to SVG and XAML, and parses the output with LINQ to XML
 * to check element order, geometry, colours and text. Most tests share CanvasWithEveryShape, which
 * adds one shape of each kind in a fixed order, so the expected child lists match that order index
 * by index. Other tests cover arc direction, embedded SVG markup, multi-line text, fitting the
 * view and shape bounds.
 */
using System.Drawing;
using System.Xml.Linq;
using Renbevia.Drawing;
using Xunit;
using SvgCanvasClass = Renbevia.SvgCanvas.Canvas;

namespace Renbevia.Tests.Drawing
{
    public class SvgCanvasExportTests
    {
        /// <summary>
        /// Exported SVG elements are in the SVG namespace and XAML elements in the WPF presentation
        /// namespace, so lookups by element name must use these.
        /// </summary>
        static readonly XNamespace Svg = "http://www.w3.org/2000/svg";
        static readonly XNamespace Pres = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        static SvgCanvasClass CanvasWithEveryShape()
        {
            var canvas = new SvgCanvasClass();
            canvas.AddShape(new LineShape(0, 0, 10, 0, Color.Red, 2f, 0.5f));
            canvas.AddShape(new RectangleShape(20, 30, 10, 10, Color.Blue, 1f, 1f, Color.Yellow));
            canvas.AddShape(new RoundedRectangleShape(0, 40, 20, 50, 2, 3, Color.Black, 1f, 1f, null));
            canvas.AddShape(new EllipseShape(50, 50, 5, 4, Color.Green, 1f, 1f, Color.White));
            canvas.AddShape(new TriangleShape(0, 60, 10, 60, 5, 70, Color.Black, 1f, 1f, Color.Gray));
            canvas.AddShape(new ArrowShape(0, 80, 10, 80, Color.Black));
            canvas.AddShape(new ArcSegmentShape(0, 90, 10, 90, 5, 5, Color.Black) { SweepDirection = ArcSegmentShape.Direction.ClockWise });
            canvas.AddShape(new SVGShape(60, 0, 80, 20, 10, 10, "M 0 0 L 10 10", Color.Black, 1f, 1f, null));
            canvas.AddShape(new TextShape("C1\n1µF", new RectangleF(60, 60, 20, 10), "Arial", 4f, Color.Black));
            return canvas;
        }

        /// <summary>
        /// Writes XAML for the square from (0,0) to (size,size), requires SaveAsXaml to return
        /// true, rewinds the stream and returns the parsed root element.
        /// </summary>
        static XElement Xaml(SvgCanvasClass canvas, float size)
        {
            var stream = new MemoryStream();
            Assert.True(canvas.SaveAsXaml(stream, 0, 0, size, size));
            stream.Position = 0;
            return XDocument.Load(stream).Root!;
        }

        [Fact]
        public void EveryShapeTypeIsExportedToSvgWithItsGeometryAndColours()
        {
            var canvas = CanvasWithEveryShape();
            string text = canvas.ToSvgString(0, 0, 100, 100);
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"", text);
            var stream = new MemoryStream();
            Assert.True(canvas.SaveAsSvg(stream, 0, 0, 100, 100));
            stream.Position = 0;
            // Both sides are reparsed before comparing, so the string export and the stream export
            // must hold the same XML, while whitespace may differ.
            Assert.Equal(XDocument.Parse(text).ToString(), XDocument.Load(stream).ToString());
            var root = XDocument.Parse(text).Root!;
            Assert.Equal("0 0 100 100", (string)root.Attribute("viewBox"));
            var children = root.Elements().ToList();
            Assert.Equal(new[] { "line", "rect", "rect", "ellipse", "polygon", "g", "path", "g", "text" },
                children.Select(e => e.Name.LocalName));

            var line = children[0];
            Assert.Equal("10", (string)line.Attribute("x2"));
            // Red at alpha 0.5 becomes 7F. SVG places it after RGB, while XAML places it first, as
            // the Line check in the XAML test shows.
            Assert.Equal("#FF00007F", (string)line.Attribute("stroke"));
            var rect = children[1];
            // The constructor arguments act as two corners that are normalised. From (20,30) and
            // (10,10), x and y become 10, the width 10 and the height 20.
            Assert.Equal(new[] { "10", "10", "10", "20" }, new[] { "x", "y", "width", "height" }.Select(a => (string)rect.Attribute(a)));
            // Opaque colours are written as six hex digits with no alpha part.
            Assert.Equal("#FFFF00", (string)rect.Attribute("fill"));
            Assert.Equal("#0000FF", (string)rect.Attribute("stroke"));
            Assert.Equal("2", (string)children[2].Attribute("rx"));
            Assert.Equal(new[] { "50", "50", "5", "4" }, new[] { "cx", "cy", "rx", "ry" }.Select(a => (string)children[3].Attribute(a)));
            Assert.Equal("#808080", (string)children[4].Attribute("fill"));
            // Arrows become a group holding a line and a polygon. Splitting the points on spaces
            // and commas gives x1, y1, x2 and so on, so token 2 is the x of the second vertex.
            Assert.Equal(new[] { "line", "polygon" }, children[5].Elements().Select(e => e.Name.LocalName));
            // The shaft meets the base of the head.
            Assert.Equal((string)children[5].Elements().First().Attribute("x2"), ((string)children[5].Elements().Last().Attribute("points")).Split(' ', ',')[2]);
            // With clockwise sweep, the arc flag is 1, and the centre-free form goes from start
            // (0,90) to end (10,90) with radii 5 and 5.
            Assert.Equal("M 0 90 A 5 5 0 0 1 10 90", (string)children[6].Attribute("d"));
            // In SVG the path shape is wrapped in a g element, while XAML writes it as a plain
            // Path.
            Assert.Equal("M 0 0 L 10 10", (string)children[7].Element(Svg + "path")!.Attribute("d"));
        }

        [Fact]
        public void EveryShapeTypeIsExportedToXamlWithItsGeometryAndColours()
        {
            var root = Xaml(CanvasWithEveryShape(), 100);
            Assert.Equal(Pres + "Canvas", root.Name);
            var children = root.Elements().ToList();
            Assert.Equal(new[] { "Line", "Rectangle", "Rectangle", "Ellipse", "Polygon", "Canvas", "Path", "Path", "Border" },
                children.Select(e => e.Name.LocalName));
            Assert.Equal("#7FFF0000", (string)children[0].Attribute("Stroke"));
            Assert.Equal("#FFFF00", (string)children[1].Attribute("Fill"));
            Assert.Equal("10", (string)children[1].Attribute("Width"));
            Assert.Equal((string)children[5].Elements().First().Attribute("X2"), ((string)children[5].Elements().Last().Attribute("Points")).Split(' ', ',')[2]);
            Assert.Equal("M 0 90 A 5 5 0 0 1 10 90", (string)children[6].Attribute("Data"));
            Assert.Equal("M 0 0 L 10 10", (string)children[7].Attribute("Data"));
            // Text becomes a Border holding a TextBlock, and the newline is kept inside its Text
            // attribute.
            Assert.Equal("C1\n1µF", (string)children[8].Element(Pres + "TextBlock")!.Attribute("Text"));
        }

        [Theory]
        [InlineData(ArcSegmentShape.Direction.ClockWise, "1")]
        [InlineData(ArcSegmentShape.Direction.CounterClockWise, "0")]
        public void ArcsTurnTheSameWayInSvgAndXaml(ArcSegmentShape.Direction direction, string sweep)
        {
            var canvas = new SvgCanvasClass();
            canvas.AddShape(new ArcSegmentShape(0, 0, 10, 0, 5, 5, Color.Black) { SweepDirection = direction });
            var svgPath = (string)XDocument.Parse(canvas.ToSvgString(0, 0, 10, 10)).Root!.Element(Svg + "path")!.Attribute("d");
            var xamlPath = (string)Xaml(canvas, 10).Element(Pres + "Path")!.Attribute("Data");
            // Both directions are checked, and XAML Path data must be the same string as the SVG d
            // attribute.
            Assert.Equal($"M 0 0 A 5 5 0 0 {sweep} 10 0", svgPath);
            Assert.Equal(svgPath, xamlPath);
        }

        [Fact]
        public void InlineSvgMarkupWithoutNamespaceIsEmbeddedInTheSvgNamespace()
        {
            var canvas = new SvgCanvasClass();
            canvas.AddShape(new SVGShape(0, 0, 20, 20, 0, 0, "", svgMarkup: "<svg width=\"10px\" height=\"5\"><rect width=\"10\" height=\"5\"/></svg>"));
            string text = canvas.ToSvgString(0, 0, 20, 20);
            // Markup with no namespace must not be written with an empty xmlns, which would take
            // it out of the SVG namespace.
            Assert.DoesNotContain("xmlns=\"\"", text);
            var inner = XDocument.Parse(text).Root!.Element(Svg + "svg")!;
            Assert.NotNull(inner.Element(Svg + "rect"));
            // 10x5 read from the width/height attributes ("px" accepted), fitted into 20x20.
            Assert.Equal("0 0 10 5", (string)inner.Attribute("viewBox"));
            Assert.Equal("20", (string)inner.Attribute("width"));
            // 10x5 is scaled by 2 to fill the 20 width, which makes it 20x10. It is centred
            // vertically, so y = (20 - 10) / 2 = 5.
            Assert.Equal("5", (string)inner.Attribute("y"));
        }

        [Fact]
        public void InlineSvgWithUnreadableSizeFallsBackToTheShapeSize()
        {
            var canvas = new SvgCanvasClass();
            canvas.AddShape(new SVGShape(0, 0, 20, 20, 4, 2, "", svgMarkup: "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"50%\" height=\"abc\"/>"));
            var inner = XDocument.Parse(canvas.ToSvgString(0, 0, 20, 20)).Root!.Element(Svg + "svg")!;
            // "50%" and "abc" cannot be read as sizes, so the viewBox uses the shape's own 4 and 2
            // instead.
            Assert.Equal("0 0 4 2", (string)inner.Attribute("viewBox"));
        }

        [Fact]
        public void MultiLineTextKeepsEachLineInSvg()
        {
            var canvas = new SvgCanvasClass();
            canvas.AddShape(new TextShape("C1\n1µF", new RectangleF(0, 0, 20, 10), "Arial", 4f, Color.Black)
            { VerticalAlignment = TextShape.VerticalTextAlignment.Top });
            var text = XDocument.Parse(canvas.ToSvgString(0, 0, 20, 10)).Root!.Element(Svg + "text")!;
            var lines = text.Elements(Svg + "tspan").ToList();
            Assert.Equal(new[] { "C1", "1µF" }, lines.Select(l => l.Value));
            Assert.Equal("0", (string)lines[0].Attribute("dy"));
            // Each line becomes a tspan. The first has no offset, and later lines must move down.
            Assert.True(float.Parse((string)lines[1].Attribute("dy")!, System.Globalization.CultureInfo.InvariantCulture) > 0);
        }

        [Fact]
        public void FitCentresBoundsAwayFromTheOrigin()
        {
            var canvas = new SvgCanvasClass();
            canvas.AddShape(new LineShape(10, 10, 20, 20, Color.Black));
            canvas.Fit(10, 10, 20, 20, 100, 100);
            var line = XDocument.Parse(canvas.ToSvgString(0, 0, 100, 100)).Root!.Element(Svg + "line")!;
            // The 10-unit span from 10 to 20 maps onto 75 units. That leaves 25 of the 100, or
            // 12.5 on each side, so the line goes from 12.5 to 87.5.
            Assert.Equal(new[] { "12.5", "12.5", "87.5", "87.5" }, new[] { "x1", "y1", "x2", "y2" }.Select(a => (string)line.Attribute(a)));
        }

        [Fact]
        public void ShapeBoundsSpanEveryShapeAndAreRefusedWhenEmpty()
        {
            var canvas = new SvgCanvasClass();
            Assert.False(canvas.TryGetShapeBounds(out _, out _, out _, out _));
            canvas.AddShape(new LineShape(-5, 2, 3, 2, Color.Black));
            // A single horizontal line has zero height, so the bounds are still refused.
            Assert.False(canvas.TryGetShapeBounds(out _, out _, out _, out _));
            canvas.AddShape(new EllipseShape(10, 10, 2, 3));
            canvas.AddShape(new RectangleShape(4, -1, 0, 0), sendToBack: true);
            Assert.True(canvas.TryGetShapeBounds(out float minX, out float minY, out float maxX, out float maxY));
            // The ellipse spans 8 to 12 in x and 7 to 13 in y, the rectangle with corners (4,-1)
            // and (0,0) reaches y = -1, and the line reaches x = -5. The rectangle counts even
            // though it was sent to the back.
            Assert.Equal((-5f, -1f, 12f, 13f), (minX, minY, maxX, maxY));
        }
    }
}
