/*
 * Exercises CircuitBuilder: devices are created by type name, joined by two-pin or multi-pin
 * connections, optionally constrained in orientation and relative order, and then laid out and
 * wired by Build. The tests check that Build fills the circuit it was given, keeps devices in
 * insertion order, leaves at least two grid units between any two footprints and turns each
 * connection into one net. They also check that an unknown name and an empty build throw.
 */
using Renbevia.Data;
using Xunit;
using static Renbevia.Data.CircuitBuilder;

namespace Renbevia.Tests.Data
{
    public class CircuitBuilderTests
    {
        [Fact]
        public void BuildPlacesDevicesApartAndWiresEachNet()
        {
            var existing = new Circuit { Name = "Top" };
            var builder = new CircuitBuilder(existing);
            var c1 = builder.AddDevice("Capacitor");
            var c2 = builder.AddDevice("Capacitor");
            var c3 = builder.AddDevice("Capacitor");
            builder.AddConnection(c1.Pins[1], c2.Pins[0]);
            builder.AddConnection(new[] { c2.Pins[1], c3.Pins[0], c1.Pins[0] });

            var circuit = builder.Build();
            Assert.Same(existing, circuit);
            Assert.Equal(new[] { c1, c2, c3 }, circuit.Devices);
            foreach (var a in circuit.Devices)
            {
                Assert.Same(circuit, a.Circuit);
                foreach (var b in circuit.Devices.Where(b => b != a))
                    Assert.True(a.Footprint.Right + 2 <= b.Footprint.Left || b.Footprint.Right + 2 <= a.Footprint.Left
                        || a.Footprint.Bottom + 2 <= b.Footprint.Top || b.Footprint.Bottom + 2 <= a.Footprint.Top);
            }
            Assert.Equal(new[] { c2.Pins[0] }, circuit.GetPinsConnectedTo(c1.Pins[1]));
            // Ordering by whether a pin is c1.Pins[0] puts false first, so the check holds
            // whichever order the net returns its two pins in.
            Assert.Equal(new[] { c3.Pins[0], c1.Pins[0] }, circuit.GetPinsConnectedTo(c2.Pins[1]).OrderBy(p => p == c1.Pins[0]));
        }

        [Fact]
        public void OrientationAndOrderConstraintsAreHonoured()
        {
            var builder = new CircuitBuilder();
            var c1 = builder.AddDevice("Capacitor");
            var c2 = builder.AddDevice("Capacitor");
            // c1 is forced upright while c2 keeps the default horizontal placement, and
            // RightToLeft puts c2 to the left of c1, as the assertions below check.
            builder.Constrain(c1, DeviceOrientation.Vertical);
            builder.Constrain(c1, c2, LayoutDirection.RightToLeft);
            builder.AddConnection(c1.Pins[0], c2.Pins[0]);

            builder.Build();
            Assert.True(c1.Footprint.Height > c1.Footprint.Width);
            Assert.True(c2.Footprint.Width > c2.Footprint.Height);
            Assert.True(c2.Footprint.Right <= c1.Footprint.Left);
        }

        [Fact]
        public void BuildWithoutDevicesAndUnknownNamesThrow()
        {
            var builder = new CircuitBuilder();
            Assert.Throws<ArgumentException>(() => builder.AddDevice("Flux Capacitor"));
            Assert.Throws<InvalidOperationException>(() => builder.Build());
        }
    }
}
