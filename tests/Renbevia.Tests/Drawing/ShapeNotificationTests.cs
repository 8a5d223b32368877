/*
 * Checks how shapes report changes to the IRenderingData set in their RenderingData property.
 * Recorder keeps every shape passed to UpdateRenderingData together with the footprint it had at
 * that moment, so the tests can count notifications and see the state a renderer would read. The
 * remaining tests check the colour of disabled shapes and the cloning of text layout.
 */
using System.Drawing;
using Renbevia.Drawing;
using Xunit;

namespace Renbevia.Tests.Drawing
{
    public class ShapeNotificationTests
    {
        sealed class Recorder : IRenderingData
        {
            public readonly List<Shape> Updates = new();
            public readonly List<RectangleF> Footprints = new();
            public void UpdateRenderingData(Shape shape)
            {
                Updates.Add(shape);
                Footprints.Add(shape.Footprint);
            }
        }

        [Fact]
        public void TheRendererSeesTheNewFootprint()
        {
            var recorder = new Recorder();
            var triangle = new TriangleShape(0, 0, 1, 0, 0, 1, Color.Black) { RenderingData = recorder };
            // Moving the second vertex from (0,1) to (0,5) gives the points (0,0), (1,0) and
            // (0,5). Single() requires exactly one notification, and the footprint it recorded
            // must already include the moved point, so the shape reports only after it has
            // changed.
            triangle.Point2 = new PointF(0, 5);
            Assert.Equal(new RectangleF(0, 0, 1, 5), recorder.Footprints.Single());
        }

        [Fact]
        public void EachEffectiveChangeIsReportedOnce()
        {
            var recorder = new Recorder();
            var arrow = new ArrowShape(0, 0, 1, 1, Color.Black) { RenderingData = recorder };
            arrow.Width = 3;
            arrow.Width = 3;
            arrow.Alpha = 0.5f;
            arrow.Disabled = true;
            arrow.Disabled = true;
            // Repeating Width = 3 and Disabled = true adds nothing, so these five assignments give
            // three updates.
            Assert.Equal(3, recorder.Updates.Count);
            Assert.All(recorder.Updates, s => Assert.Same(arrow, s));

            var text = new TextShape("x", new RectangleF(0, 0, 1, 1), "Arial", 1, Color.Black) { RenderingData = recorder };
            text.VerticalAlignment = TextShape.VerticalTextAlignment.Center;
            text.VerticalAlignment = TextShape.VerticalTextAlignment.Middle;
            text.HorizontalAlignment = TextShape.HorizontalTextAlignment.Right;
            text.Text = "not reported";
            // The four assignments on the text shape add only two updates to the running total of
            // three.
            Assert.Equal(5, recorder.Updates.Count);
        }

        [Fact]
        public void DisabledShapesReturnTheDisabledColourAndKeepTheirOwn()
        {
            var svg = new SVGShape(0, 0, 1, 1, 1, 1, "M 0 0", Color.Red);
            svg.Disabled = true;
            // While the shape is disabled, StrokeColor returns the shared disabled colour. Red is
            // still stored and returns once the shape is enabled again.
            Assert.Equal(Shape.DisabledStrokeColor, svg.StrokeColor);
            svg.Disabled = false;
            Assert.Equal(Color.Red, svg.StrokeColor);
        }

        [Fact]
        public void TextCloneKeepsAlignment()
        {
            var text = new TextShape("x", new RectangleF(0, 0, 1, 1), "Arial", 1, Color.Black)
            {
                HorizontalAlignment = TextShape.HorizontalTextAlignment.Center,
                VerticalAlignment = TextShape.VerticalTextAlignment.Bottom,
                VerticalText = true
            };
            var clone = (TextShape)text.Clone();
            Assert.Equal((text.HorizontalAlignment, text.VerticalAlignment, true), (clone.HorizontalAlignment, clone.VerticalAlignment, clone.VerticalText));
        }
    }
}
