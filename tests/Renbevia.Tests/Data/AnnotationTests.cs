/*
 * Checks that a rectangle annotation placed at (2, 1) and dragged by its bottom-right handle to
 * (9, 4) keeps the footprint (2, 1)–(9, 4) after being saved to a temporary SQLite file and read
 * back.
 */
using Renbevia.Data;
using Renbevia.Data.Model.Annotation;
using Renbevia.Data.Repository;
using Xunit;

namespace Renbevia.Tests.Data
{
    /// <summary>
    /// The shared License collection keeps xUnit from running this class in parallel with the other
    /// classes that switch the static licence state.
    /// </summary>
    [Collection("License")]
    public class AnnotationTests
    {
        [Fact]
        public void AResizedAnnotationKeepsItsSizeThroughSaveAndOpen()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            License.SetActiveForTesting(true);
            var repo = new SQLiteProjectRepository(null);
            var box = repo.GetDesigns()[0].Circuit.AddDevice(new RectangleAnnotation(), (2, 1), 0, true, false, false);
            ((IResizable)box).Resize(AdornerDirection.BottomRight, new PointI(9, 4));
            repo.SaveAs(path);
            var loaded = Assert.Single(new SQLiteProjectRepository(path).GetDesigns()[0].Circuit.Devices);
            Assert.Equal(new RectangleI(2, 1, 9, 4), loaded.Footprint);
        }
    }
}
