/*
 * Pins down capacitor geometry after a move to (10,20), where the footprint spans (10,20) to
 * (16,22) around the centre (13,21). Rotations turn pins, shapes and the box about that centre and
 * leave PositionUnrotated alone. Flips mirror pins inside the same box and toggle on repeat, and
 * parameter labels are placed relative to the device position.
 */
using System.Drawing;
using Renbevia.Data;
using Renbevia.Data.Model.Electrical.RLC;
using Xunit;

namespace Renbevia.Tests.Data
{
    public class DeviceGeometryTests
    {
        static Capacitor PlacedCapacitor()
        {
            var capacitor = new Capacitor();
            capacitor.Move((10, 20));
            return capacitor;
        }

        /// <summary>
        /// Returns the position and facing of the pin at the given index.
        /// </summary>
        static (PointI, Direction) Pin(Device device, int index) => (device.Pins[index].Position, device.Pins[index].Direction);

        [Fact]
        public void MovingCarriesPinsShapesAndFootprint()
        {
            var capacitor = PlacedCapacitor();
            Assert.Equal(new RectangleI(10, 20, 16, 22), capacitor.Footprint);
            Assert.Equal((new PointI(10, 21), Direction.West), Pin(capacitor, 0));
            Assert.Equal((new PointI(16, 21), Direction.East), Pin(capacitor, 1));
            var plate = (DeviceSegmentShape)capacitor.Shapes[2];
            // The plate segment starts 2.4 grid units right of the left edge.
            Assert.Equal(new PointF(12.4f, 20), plate.Point0);
            var label = (DeviceTextShape)capacitor.Shapes[4];
            // The centre of the text layout is (13, 23.4), which is centred horizontally on x=13
            // below the body.
            Assert.Equal(new PointF(13, 23.4f), new PointF(label.Layout.X + label.Layout.Width / 2, label.Layout.Y + label.Layout.Height / 2));
        }

        [Theory]
        [InlineData(90, 13, 18, Direction.North, 13, 24, 12, 18, 14, 24)]
        [InlineData(180, 16, 21, Direction.East, 10, 21, 10, 20, 16, 22)]
        [InlineData(270, 13, 24, Direction.South, 13, 18, 12, 18, 14, 24)]
        public void RotationTurnsAboutTheCentre(int angle, int px, int py, Direction pDirection, int nx, int ny, int left, int top, int right, int bottom)
        {
            var capacitor = PlacedCapacitor();
            // With a null offset the position stays put. The angle is added to the current
            // rotation, which is 0 here, so the result equals the angle.
            capacitor.Move(null, angle);
            Assert.Equal(angle, capacitor.RotationAngle);
            Assert.Equal((new PointI(px, py), pDirection), Pin(capacitor, 0));
            Assert.Equal(new PointI(nx, ny), capacitor.Pins[1].Position);
            Assert.Equal(new RectangleI(left, top, right, bottom), capacitor.Footprint);
            Assert.Equal(new PointI(10, 20), capacitor.PositionUnrotated);
        }

        [Fact]
        public void RotateLeftIsAQuarterTurnBack()
        {
            var capacitor = PlacedCapacitor();
            // A left turn from 0 lands on 270, matching the 270 row of the theory.
            capacitor.RotateLeft();
            Assert.Equal(270, capacitor.RotationAngle);
            Assert.Equal((new PointI(13, 24), Direction.South), Pin(capacitor, 0));
            // 270 plus 90 wraps round to 0.
            capacitor.Move(null, 90);
            Assert.Equal(0, capacitor.RotationAngle);
        }

        [Fact]
        public void FlipsMirrorInsideTheBoxAndToggle()
        {
            var capacitor = PlacedCapacitor();
            capacitor.HorizontalFlip();
            Assert.True(capacitor.HorizontallyFlipped);
            // The flip sends P to the east side at (16,21) facing east, and the box stays the
            // same.
            Assert.Equal((new PointI(16, 21), Direction.East), Pin(capacitor, 0));
            Assert.Equal(new RectangleI(10, 20, 16, 22), capacitor.Footprint);
            var flag = (DeviceTextShape)capacitor.Shapes[^1];
            Assert.True(flag.Layout.X > 15);
            // Passing horizontalFlip again toggles it off, while verticalFlip turns on. P is back
            // at (10,21) because row 21 is the vertical centre.
            capacitor.Move(null, 0, horizontalFlip: true, verticalFlip: true);
            Assert.False(capacitor.HorizontallyFlipped);
            Assert.True(capacitor.VerticallyFlipped);
            Assert.Equal(new PointI(10, 21), capacitor.Pins[0].Position);
        }

        [Fact]
        public void LabelsFollowTheDevice()
        {
            var capacitor = PlacedCapacitor();
            capacitor.Name.UserValue = "C1";
            // From the device position (10,20), these values give a label box from (10,18) to
            // (16,19) and a layout of width 6 and height 1.
            capacitor.Name.set_display_attributes(true, 0, -2, 6, 1);
            var label = (DeviceTextShape)Assert.Single(capacitor.ParameterShapes);
            Assert.Equal("C1", label.Text);
            Assert.Equal(new RectangleI(10, 18, 16, 19), capacitor.Name.Footprint);
            Assert.Equal(new RectangleF(10, 18, 6, 1), label.Layout);
        }
    }
}
