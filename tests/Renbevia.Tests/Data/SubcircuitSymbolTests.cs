/*
 * Tests how a subcircuit takes its pins and symbol from a definition circuit, and tests
 * SubcircuitSymbolService. The service is checked on default symbol creation, synchronising after
 * a pin rename, validation messages, JSON round trips, image import, circuit-snapshot refresh and
 * SVG rasterisation. The Definition helper builds a fresh three-pin circuit for each test, because
 * the tests rename and move its pins. Temporary image files get random GUID names in the system
 * temp folder.
 */
using System.Drawing;
using System.Text.Json;
using System.Xml.Linq;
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
        /// <summary>
        /// The file names are unique per call, and these tests do not delete the files.
        /// </summary>
        static string TempFile(string ext) => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ext);

        // Electrical A and thermal T face east (the symbol's west side), rotational-mechanical M faces west.
        static Circuit Definition()
        {
            // A and T sit at rotation 0 and M at rotation 180. The asserts expect A and T on the
            // symbol's west side and M on its east side.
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
            // Pins keep the definition's order. A and T land at y = 3 and 6 on the west edge, and
            // M lands at y = 5 on the east edge of the 10 × 10 box.
            Assert.Equal(new[] { ("A", SignalType.Electrical, Direction.West, new PointI(0, 3)), ("T", SignalType.Thermal, Direction.West, new PointI(0, 6)),
                ("M", SignalType.RotationalMechanical, Direction.East, new PointI(10, 5)) },
                subcircuit.Pins.Select(p => ((string)p.Name, p.Type, p.Direction, p.Position)));
            Assert.Equal("Cell", subcircuit.LibraryItemName);
            // The body rectangle comes first among the shapes.
            Assert.IsType<DeviceRectangleShape>(subcircuit.Shapes[0]);
            Assert.Equal(2 + 3, subcircuit.Shapes.OfType<DeviceTextShape>().Count());
        }

        /// <summary>
        /// Projects each symbol pin to its name, direction and location so whole layouts can be
        /// compared as one sequence.
        /// </summary>
        static IEnumerable<(string, Direction, PointI)> Layout(SubcircuitSymbol symbol) => symbol.Pins.Select(p => (p.PinName, p.Direction, p.Location));

        [Fact]
        public void TheDefaultSymbolIsSynchronisedWithARenamedPinKeepingItsAuthoredPlace()
        {
            var definition = Definition();
            var symbol = SubcircuitSymbolService.CreateDefaultSymbol(definition);
            // The default symbol is a 10 × 10 box.
            Assert.Equal((10, 10), (symbol.Width, symbol.Height));
            Assert.Equal(new[] { ("A", Direction.West, new PointI(0, 3)), ("T", Direction.West, new PointI(0, 6)), ("M", Direction.East, new PointI(10, 5)) }, Layout(symbol));
            Assert.False(SubcircuitSymbolService.Validate(definition, symbol).HasErrors);
            // Moves T from its default (0, 6) to (0, 8) and renames that definition pin to "Heat".
            symbol.Pins[1].Location = new PointI(0, 8);
            definition.Devices[1].Name = "Heat";
            // The renamed pin keeps its moved location. The entry is linked through
            // DefinitionPinId, and clearing that id is what breaks the match in the next test.
            var synced = SubcircuitSymbolService.Synchronize(definition, symbol);
            Assert.Equal(new[] { ("A", Direction.West, new PointI(0, 3)), ("Heat", Direction.West, new PointI(0, 8)), ("M", Direction.East, new PointI(10, 5)) }, Layout(synced));
            // Synchronize returns a new symbol and leaves the input's entries unchanged.
            Assert.Equal("T", symbol.Pins[1].PinName);
            Assert.False(SubcircuitSymbolService.Validate(definition, synced).HasErrors);
        }

        [Fact]
        public void ValidateReportsAPinKnownOnlyByItsOldNameAndPinsOffTheirBorder()
        {
            var definition = Definition();
            var symbol = SubcircuitSymbolService.CreateDefaultSymbol(definition);
            definition.Devices[1].Name = "Heat";
            // Without its id, entry 'T' can only be matched by name, and that name no longer
            // exists in the definition.
            symbol.Pins[1].DefinitionPinId = null;
            // Moves M onto the west edge at A's place while its direction stays East. This gives
            // both the direction error and the overlap error.
            symbol.Pins[2].Location = new PointI(0, 3);
            // Errors are listed in this order: missing, unknown, direction, then overlap.
            Assert.Equal(new[] { "Missing symbol pin entry 'Heat'.", "Unknown symbol pin entry 'T'.", "Pin 'M' direction does not match its border location.", "Pins overlap at (0, 3): A, M." },
                SubcircuitSymbolService.Validate(definition, symbol).Errors);
        }

        [Fact]
        public void APinSavedWithoutLocationGetsItsDefaultPlaceOnSynchronise()
        {
            var definition = Definition();
            var symbol = SubcircuitSymbolService.CreateDefaultSymbol(definition);
            symbol.Pins[0].Location = new PointI(0, 8);
            // The round trip must compare content-equal before the Location property is stripped.
            var json = JsonSerializer.Serialize(symbol);
            Assert.True(symbol.ContentEquals(JsonSerializer.Deserialize<SubcircuitSymbol>(json)));
            // Removing the key text, including its trailing comma, relies on the serializer
            // writing Location without spaces and followed by another property.
            var loaded = JsonSerializer.Deserialize<SubcircuitSymbol>(json.Replace("\"Location\":{\"X\":0,\"Y\":8},", ""));
            // A pin loaded without a location gets its default (0, 3) back, not the saved (0, 8).
            Assert.Equal(new PointI(0, 3), SubcircuitSymbolService.Synchronize(definition, loaded).Pins[0].Location);
        }

        [Fact]
        public void ASmallPngIsImportedAsAnSvgImage()
        {
            string path = TempFile(".png");
            using (var bitmap = new SKBitmap(3, 2))
                File.WriteAllBytes(path, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            var result = SubcircuitSymbolService.ImportImageFile(path);
            Assert.True(result.Success);
            Assert.Equal(Path.GetFileName(path), result.FileName);
            var root = XDocument.Parse(result.SvgMarkup).Root!;
            // The viewBox matches the pixel size, and the single child element embeds the PNG as a
            // base64 data URI.
            Assert.Equal("0 0 3 2", (string)root.Attribute("viewBox"));
            Assert.StartsWith("data:image/png;base64,", (string)root.Elements().Single().Attribute("href"));
        }

        [Fact]
        public void ImportRefusesTooLargeFilesAndOtherFormats()
        {
            string large = TempFile(".png"), gif = TempFile(".gif");
            // One byte over MaxImportedImageBytes is enough to be refused as too large.
            File.WriteAllBytes(large, new byte[SubcircuitSymbolService.MaxImportedImageBytes + 1]);
            File.WriteAllBytes(gif, new byte[10]);
            Assert.Equal("Image file is too large. Maximum size is 2 MB.", SubcircuitSymbolService.ImportImageFile(large).ErrorMessage);
            Assert.Equal("Unsupported image format. Select a PNG or JPG file.", SubcircuitSymbolService.ImportImageFile(gif).ErrorMessage);
        }

        [Fact]
        public void ACircuitSnapshotSymbolIsRefreshedWithAnSvgOfTheDefinition()
        {
            var definition = Definition();
            // "<svg/>" stands as the previously generated markup.
            var symbol = new SubcircuitSymbol { ContentMode = SubcircuitSymbolContentMode.CircuitSnapshot, GeneratedSvgMarkup = "<svg/>" };
            // A successful refresh gives a null warning and returns a new symbol. The input's
            // markup stays as it was.
            var refreshed = SubcircuitSymbolService.RefreshGeneratedContent(definition, symbol, out string warning);
            Assert.Null(warning);
            Assert.Equal("<svg/>", symbol.GeneratedSvgMarkup);
            // In snapshot mode the renderable markup is the generated markup, trimmed.
            Assert.Equal(refreshed.GeneratedSvgMarkup.Trim(), SubcircuitSymbolService.GetRenderableSvgMarkup(refreshed));
            Assert.Equal(definition.ExportSvgMarkup(), refreshed.GeneratedSvgMarkup);
            Assert.NotEmpty(XDocument.Parse(refreshed.GeneratedSvgMarkup).Root!.Elements());
            // An empty circuit cannot produce a snapshot. The refresh keeps the old markup and
            // reports a warning.
            var kept = SubcircuitSymbolService.RefreshGeneratedContent(new Circuit(), symbol, out warning);
            Assert.Equal(("<svg/>", "Circuit snapshot content could not be generated."), (kept.GeneratedSvgMarkup, warning));
        }

        [Fact]
        public void AnSvgCanvasExportIsRasterisedWithItsShapesWhereTheViewBoxPutsThem()
        {
            var canvas = new SvgCanvasClass();
            canvas.AddShape(new RectangleShape(-20, 20, -10, 30, Color.Red, 1f, 1f, Color.Red));
            string svg = TempFile(".svg"), png = TempFile(".png");
            // Also with a root size twice the viewBox's: the drawing is the same.
            foreach (string size in new[] { "", "width=\"40\" height=\"40\" " })
            {
                // The second pass inserts a root width and height of 40 after "<svg ".
                File.WriteAllText(svg, canvas.ToSvgString(-20, 20, 0, 40).Replace("<svg ", "<svg " + size));
                // Renders into 20 × 20 pixels. The result follows the viewBox, so both passes must
                // draw the same image.
                SkiaSvgRasterizer.RenderSvgFileToPngFile(svg, png, 20, 20);
                using var bitmap = SKBitmap.Decode(png);
                Assert.Equal(SKColors.Red, bitmap.GetPixel(5, 5));
                // The rectangle covers pixel (5, 5), and pixel (15, 15) stays fully transparent.
                Assert.Equal(0, bitmap.GetPixel(15, 15).Alpha);
            }
        }
    }
}
