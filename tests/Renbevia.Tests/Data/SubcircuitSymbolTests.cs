using System.Drawing;
using Renbevia.Data;
using Renbevia.Data.Model.Pins;
using Renbevia.Drawing;
using SkiaSharp;
using Xunit;
using SvgCanvasClass = Renbevia.SvgCanvas.Canvas;

namespace Renbevia.Tests.Data
{
    public class SubcircuitSymbolTests
    {
        static string TempFile(string ext) => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ext);

        // Electrical A and thermal T face east (the symbol's west side), rotational-mechanical M faces west.
        static Circuit Definition()
        {
            var definition = new Circuit { Name = "Cell" };
            definition.AddDevice(new ElectricalPin { Name = "A" }, (0, 0), 0, true, false, false);
            definition.AddDevice(new ThermalPin { Name = "T" }, (0, 10), 0, true, false, false);
            definition.AddDevice(new RotationalMechanicalPin { Name = "M" }, (20, 0), 180, true, false, false);
            return definition;
        }

        [Fact]
        public void ASubcircuitTakesItsPinsAndSymbolFromTheDefinition()
        {
            var subcircuit = new Subcircuit(Definition());
            Assert.Equal(new[] { ("A", SignalType.Electrical, Direction.West, new PointI(0, 3)), ("T", SignalType.Thermal, Direction.West, new PointI(0, 6)),
                ("M", SignalType.RotationalMechanical, Direction.East, new PointI(10, 5)) },
                subcircuit.Pins.Select(p => ((string)p.Name, p.Type, p.Direction, p.Position)));
            Assert.Equal("Cell", subcircuit.LibraryItemName);
            Assert.IsType<DeviceRectangleShape>(subcircuit.Shapes[0]);
            Assert.Equal(2 + 3, subcircuit.Shapes.OfType<DeviceTextShape>().Count());
        }

        [Fact]
        public void AnSvgCanvasExportIsRasterisedWithItsShapesWhereTheViewBoxPutsThem()
        {
            var canvas = new SvgCanvasClass();
            canvas.AddShape(new RectangleShape(-20, 20, -10, 30, Color.Red, 1f, 1f, Color.Red));
            string svg = TempFile(".svg"), png = TempFile(".png");
            File.WriteAllText(svg, canvas.ToSvgString(-20, 20, 0, 40));
            SkiaSvgRasterizer.RenderSvgFileToPngFile(svg, png, 20, 20);
            using var bitmap = SKBitmap.Decode(png);
            Assert.Equal(SKColors.Red, bitmap.GetPixel(5, 5));
            Assert.Equal(0, bitmap.GetPixel(15, 15).Alpha);
        }
    }
}
