/*
 * Checks the integer grid types. PointI and RectangleI compare by value, convert from tuples and
 * floats, shift by offsets and use inclusive bounds. Geometry gives exact quarter turns, and
 * ObservableRangeCollection raises one notification per bulk change and none when nothing changes.
 */
using System.Collections.Specialized;
using System.Drawing;
using Renbevia.Data;
using Renbevia.Helper;
using Xunit;

namespace Renbevia.Tests.Data
{
    public class GridGeometryTests
    {
        [Fact]
        public void PointsAreEqualByValueAndServeAsDictionaryKeys()
        {
            // The tuple converts to PointI, and the lookup hits because equality and hashing go by
            // value.
            var cells = new Dictionary<PointI, string> { [(3, 4)] = "wire" };
            PointI moved = new PointI(1, 1) + (2, 3);
            Assert.True(cells.ContainsKey(moved));
            Assert.True(moved == (3, 4));
            // moved minus (3,4) is (0,0), which differs from (1,0).
            Assert.True(moved - (3, 4) != (1, 0));
            moved += (1, 0);
            Assert.Equal("(4, 4)", moved.ToString());
        }

        [Theory]
        [InlineData(2.4f, -2.6f, 2, -3)]
        [InlineData(2.6f, 0.4f, 3, 0)]
        public void PointFRoundsToTheNearestGridPoint(float x, float y, int gridX, int gridY)
        {
            PointI p = new PointF(x, y);
            Assert.Equal(new PointI(gridX, gridY), p);
        }

        [Fact]
        public void RectangleBoundsAreInclusiveForContainmentOverlapAndDistance()
        {
            var r = new RectangleI(new PointI(0, 0), 4, 2);
            // With width 4 and height 2 from (0,0), the inclusive right and bottom are 4 and 2,
            // and the centre is (2,1).
            Assert.Equal((4, 2, new PointF(2, 1)), (r.Right, r.Bottom, r.Center));
            Assert.True(new RectangleI(1, 1, 4, 2).IsContainedIn(r));
            // A right edge of 5 goes past r's right edge of 4.
            Assert.False(new RectangleI(1, 1, 5, 2).IsContainedIn(r));
            var touching = new RectangleI(4, 2, 6, 6);
            // The rectangles share only the corner (4,2). That counts as overlap when the flag is
            // false and not when it is true.
            Assert.True(touching.IsPartiallyContainedIn(r, false));
            Assert.False(touching.IsPartiallyContainedIn(r, true));
            Assert.False(new RectangleI(5, 0, 6, 1).IsPartiallyContainedIn(r, false));
            Assert.Equal(0, r.DistanceTo(new PointF(4, 1)));
            // (7,6) is 3 right of and 4 below the corner (4,2), so the distance is 5.
            Assert.Equal(5, r.DistanceTo(new PointF(7, 6)));
        }

        [Fact]
        public void RectanglesMoveByAnOffsetAndConvertFromRectangleF()
        {
            Assert.Equal(new RectangleI(2, -1, 6, 1), new RectangleI(0, 0, 4, 2) + new PointI(2, -1));
            // The float edges 0.6, 1.5, 3.8 and 2.9 round to 1, 2, 4 and 3.
            Assert.Equal(new RectangleI(1, 2, 4, 3), (RectangleI)new RectangleF(0.6f, 1.5f, 3.2f, 1.4f));
        }

        [Fact]
        public void QuarterTurnsAreExact()
        {
            // In y-down grid coordinates, +90 turns (3,0) into (0,3). Integer results mean the
            // turns carry no float drift.
            Assert.Equal(new PointI(0, 3), Geometry.RotateVector((3, 0), 90));
            Assert.Equal(new PointI(0, -3), Geometry.RotateVector((3, 0), -90));
            // The 4-wide row from x=0 to 4 becomes a vertical box of the same length at x=2,
            // running from y=-2 to 2, so it turns about its centre (2,0).
            Assert.Equal(new RectangleI(2, -2, 2, 2), Geometry.NewFootPrint(new RectangleI(0, 0, 4, 0), (0, 0), 90));
        }

        [Fact]
        public void ReplaceRangeRaisesOneResetAndNothingForTheSameItems()
        {
            var a = new object();
            var b = new object();
            var collection = new ObservableRangeCollection<object> { a };
            var events = new List<NotifyCollectionChangedAction>();
            collection.CollectionChanged += (_, e) => events.Add(e.Action);

            // Replacing [a] with [b, a] raises a single Reset rather than item-by-item events.
            collection.ReplaceRange(new[] { b, a }, ReferenceEqualityComparer.Instance);
            Assert.Equal(new[] { NotifyCollectionChangedAction.Reset }, events);
            Assert.Equal(new[] { b, a }, collection);

            // The same contents in the same order raise no event.
            collection.ReplaceRange(new[] { b, a }, ReferenceEqualityComparer.Instance);
            Assert.Single(events);

            collection.AddRange(new[] { new object(), new object() });
            // AddRange raises one event and RemoveAll raises one more, making three in total.
            // RemoveAll returns the 2 items it removed.
            Assert.Equal(2, collection.RemoveAll(o => o != a && o != b));
            Assert.Equal(3, events.Count);
            Assert.Equal(2, collection.Count);
        }
    }
}
