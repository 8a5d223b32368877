/*
 * Picks a renderer from the shape's runtime type and returns a new instance on each call, starting
 * with an identity transform. Any other shape type gives null.
 */
using Renbevia.Drawing;

namespace Renbevia.SvgCanvas
{
    internal static class RendererFactory
    {
        public static Renderer? Create(Shape s) => s switch
        {
            ArcSegmentShape => new ArcSegmentRenderer(),
            ArrowShape => new ArrowRenderer(),
            EllipseShape => new EllipseRenderer(),
            LineShape => new LineRenderer(),
            RectangleShape => new RectangleRenderer(),
            RoundedRectangleShape => new RoundedRectangleRenderer(),
            SVGShape => new SvgShapeRenderer(),
            TextShape => new TextRenderer(),
            TriangleShape => new TriangleRenderer(),
            _ => null
        };
    }
}
