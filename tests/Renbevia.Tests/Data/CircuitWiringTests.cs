/*
 * Exercises how a Circuit wires capacitors placed on an integer grid. It covers routing connectors
 * between pins or points, refusing routes into or out of blocked places, merging wires into one
 * net, and rerouting after a move. It also checks joining nets by label name, renaming duplicate
 * devices, and rebuilding devices and connectors from snapshots and copies. Every test works on
 * the `circuit` field through two helpers: Place adds a capacitor, and Geometry reduces a
 * connector to its segment endpoints.
 */
using Renbevia.Data;
using Renbevia.Data.Model.Electrical.RLC;
using Renbevia.Data.Model.Utility;
using Xunit;

namespace Renbevia.Tests.Data
{
    public class CircuitWiringTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each fact, so each test starts from an
        /// empty circuit named "Top".
        /// </summary>
        readonly Circuit circuit = new() { Name = "Top" };

        /// <summary>
        /// AddDevice returns null when the place is taken, and the cast then yields null. An
        /// unrotated capacitor at (x, y) has P at (x, y+1) facing west and N at (x+6, y+1) facing
        /// east.
        /// </summary>
        Capacitor Place(int x, int y, int rotation = 0) =>
            (Capacitor)circuit.AddDevice(new Capacitor(), (x, y), rotation, true, false, false);

        /// <summary>
        /// Compares connectors by shape alone, leaving segment ids out of the comparison.
        /// </summary>
        static List<(PointI, PointI)> Geometry(Connector c) => c.Segments.Select(s => (s.Start, s.End)).ToList();

        [Fact]
        public void AStraightWireJoinsTwoFacingPins()
        {
            var c1 = Place(0, 0);
            var c2 = Place(20, 0);
            var wire = circuit.AddConnection(c1.N, c2.P);
            // Both pins lie on row 1 and face each other, so the route is one straight segment
            // from c1.N at (6,1) to c2.P at (20,1).
            Assert.Equal(new[] { (new PointI(6, 1), new PointI(20, 1)) }, Geometry(wire));
            Assert.Same(wire, Assert.Single(circuit.Connectors));
            // The pin being queried is not in its own result list.
            Assert.Equal(new[] { c2.P }, circuit.GetPinsConnectedTo(c1.N));
            Assert.Equal(SignalType.Electrical, wire.Type());
            // Both ends sit on pins, so nothing is left dangling.
            Assert.Empty(wire.GetLooseEnds());
        }

        [Fact]
        public void AWireTurnsOnceToReachAPinFacingAnotherWay()
        {
            var c1 = Place(0, 0);
            var c2 = Place(10, 10, 90);
            // Turning 90 degrees about the centre (13,11) moves P from (10,11) to (13,8), now
            // facing north.
            Assert.Equal(new PointI(13, 8), c2.P.Position);
            var wire = circuit.AddConnection(c1.N, c2.P);
            // The wire runs east along row 1 to x=13, then down to enter the north-facing pin from
            // above, giving one bend.
            Assert.Equal(new[] { (new PointI(6, 1), new PointI(13, 1)), (new PointI(13, 1), new PointI(13, 8)) }, Geometry(wire));
        }

        [Fact]
        public void WiresAreRefusedIntoADeviceOrOutOfAWalledInPin()
        {
            var c1 = Place(0, 0);
            // The end point (3,1) lies inside c1's footprint, which spans (0,0) to (6,2), so no
            // connector is made.
            Assert.Null(circuit.AddConnection(new PointI(20, 1), new PointI(3, 1)));
            // A wire whose start and end are the same point is refused.
            Assert.False(circuit.CanAddConnection(c1.N.Position, c1.N.Position));

            // The neighbour's P lands on (6,1), the same point as c1.N. The two pins join without
            // any wire and wall c1.N in.
            var neighbour = Place(6, 0);
            Assert.NotNull(neighbour);
            Assert.Equal(new[] { neighbour.P }, circuit.GetPinsConnectedTo(c1.N));
            Assert.False(circuit.CanAddConnection(c1.N.Position, new PointI(30, 30)));
            Assert.Null(circuit.AddConnection(c1.N, new PointI(30, 30)));
            // A refused connection leaves no partial connector behind.
            Assert.Empty(circuit.Connectors);
        }

        [Fact]
        public void AWireEndingOnAnotherMakesAJunctionAndOneNet()
        {
            var c1 = Place(0, 0);
            var c2 = Place(20, 0);
            // c3 turned 90 degrees has P at (13,3), so a wire from it up to (13,1) ends on the
            // middle of the c1 to c2 wire.
            var c3 = Place(10, 5, 90);
            circuit.AddConnection(c1.N, c2.P);
            var joined = circuit.AddConnection(c3.P, new PointI(13, 1));
            Assert.Same(joined, Assert.Single(circuit.Connectors));
            Assert.Equal(new[] { new PointI(13, 1) }, joined.GetJunctions());
            // The T point splits the existing segment in two. Together with the stub, that makes
            // three segments in the single connector.
            Assert.Equal(3, joined.Segments.Count);
            // Both sides are ordered by X because the order in which connected pins are returned
            // isn't fixed.
            Assert.Equal(new[] { c2.P, c3.P }.OrderBy(p => p.Position.X), circuit.GetPinsConnectedTo(c1.N).OrderBy(p => p.Position.X));
        }

        [Fact]
        public void TwoWiresMeetingEndToEndMerge()
        {
            var c1 = Place(0, 0);
            var c2 = Place(20, 0);
            var first = circuit.AddConnection(c1.N.Position, new PointI(10, 1));
            // This wire ends on a free point, so it has one loose end.
            Assert.Single(first.GetLooseEnds());
            var merged = circuit.AddConnection(c2.P.Position, new PointI(10, 1));
            // A second wire ending on that same point is folded into the first connector and
            // returned as that object.
            Assert.Same(first, merged);
            Assert.Single(circuit.Connectors);
            Assert.Empty(merged.GetLooseEnds());
            Assert.Equal(new[] { c2.P }, circuit.GetPinsConnectedTo(c1.N));

            // Removing one segment leaves the other as the only connector, and the pins are no
            // longer joined.
            circuit.Remove(merged.Segments[0]);
            Assert.Single(circuit.Connectors);
            Assert.Empty(circuit.GetPinsConnectedTo(c1.N));
        }

        [Fact]
        public void MovingADeviceGivesItsWireToReroute()
        {
            var c1 = Place(0, 0);
            var c2 = Place(20, 0);
            var wire = circuit.AddConnection(c1.N, c2.P);
            // Moving c2 yields one path to reroute, together with its fixed start at c1.N and its
            // end at c2.P.
            var (path, start, end) = Assert.Single(circuit.GetModifiedPathsAfterItemMove(new List<IMovable> { c2 }, false));
            Assert.Equal(wire.Segments, path);
            Assert.Equal((new PointI(6, 1), new PointI(20, 1)), (start, end));

            // A detached copy of c2 is shifted down 6 so a route can be previewed without touching
            // the real device.
            var ghost = new CopiableElements<Device>(c2).Element();
            ghost.Move((0, 6));
            var preview = circuit.TemporaryConnector(start, end + (0, 6), new List<Device> { ghost }, new List<Device> { c2 });
            // The preview ends at P shifted to (20,7) and needs three segments. It is not added to
            // the circuit.
            Assert.Equal(new PointI(20, 7), preview.Segments.Last().End);
            Assert.Equal(3, preview.Segments.Count);
            Assert.DoesNotContain(preview, circuit.Connectors);

            Assert.True(c2.CanMove((0, 6)));
            c2.Move((0, 6));
            // Moving c2 pulls its pin off the old wire end.
            Assert.Empty(circuit.GetPinsConnectedTo(c1.N));
            // The old path is removed before the shifted route is added.
            path.ForEach(circuit.Remove);
            circuit.AddConnection(start, end + (0, 6));
            Assert.Equal(new[] { c2.P }, circuit.GetPinsConnectedTo(c1.N));
        }

        [Fact]
        public void LabelsOfTheSameNameJoinTheirNets()
        {
            var c1 = Place(0, 0);
            var c2 = Place(20, 10);
            var l1 = circuit.AddDevice(new ElectricalConnectorLabel { Name = "N1" }, (10, 0), 0, false, false, false);
            // The padded name " N1 " still joins the net named "N1", and ConnectorLabel reports
            // the trimmed name.
            var l2 = circuit.AddDevice(new ElectricalConnectorLabel { Name = " N1 " }, (30, 10), 0, false, false, false);
            circuit.AddConnection(c1.N, l1.Pins[0]);
            var wire = circuit.AddConnection(c2.N, l2.Pins[0]);
            Assert.Equal("N1", wire.ConnectorLabel(out var label, out _));
            Assert.Same(l2, label);
            // c1.N reaches l1's pin by wire, and reaches c2.N and l2's pin through the shared
            // label name.
            Assert.Equal(new Pin[] { l1.Pins[0], c2.N, l2.Pins[0] }.ToHashSet(), circuit.GetPinsConnectedTo(c1.N).ToHashSet());
        }

        [Fact]
        public void AddDeviceRenamesDuplicatesAndRefusesATakenPlace()
        {
            var c1 = Place(0, 0);
            var c2 = Place(10, 0);
            Assert.Equal(("C1", "C2"), ((string)c1.Name, (string)c2.Name));
            // C1 and C2 are taken, so the requested name "C1" becomes "C3".
            var duplicate = circuit.AddDevice(new Capacitor { Name = "C1" }, (20, 0), 0, true, false, false);
            Assert.Equal("C3", duplicate.Name.UserValue);
            // (3,1) lies inside c1's footprint, so the device is refused and the device count
            // stays 3.
            Assert.Null(circuit.AddDevice(new Capacitor(), (3, 1), 0, true, false, false));
            Assert.Equal(3, circuit.Devices.Count);
            // Shifting c1 by 6 would make its box (6..12) overlap c2's box (10..16). Shifting by 4
            // only lets the two boxes touch at x=10.
            Assert.False(c1.CanMove((6, 0)));
            Assert.True(c1.CanMove((4, 0)));
            Assert.True(c1.CanMove((4, 4), 0, false, false, new List<IMovable> { c2 }));
        }

        [Fact]
        public void SnapshotsAndCopiesKeepGeometryAndIds()
        {
            var c1 = Place(0, 0);
            c1.Value.UserValue = "22u";
            var c2 = Place(20, 0, 90);
            var wire = circuit.AddConnection(c1.N, c2.P);
            var sub = (Subcircuit)circuit.AddDevice(new Subcircuit(new Circuit { Name = "Cell" }), (0, 20), 0, true, false, false);

            // Snapshots key devices and connectors by UndoTrackingId. Element() and Connector()
            // rebuild objects that keep the instance id, footprint, rotation, parameter values and
            // segment ids.
            var snapshot = new CircuitSnapshot(circuit);
            var restored = snapshot.Devices[c2.UndoTrackingId].Element();
            Assert.Equal((c2.InstanceID, c2.Footprint, 90), (restored.InstanceID, restored.Footprint, restored.RotationAngle));
            Assert.Equal("22u", ((Capacitor)snapshot.Devices[c1.UndoTrackingId].Element()).Value.UserValue);

            var copy = snapshot.Connectors[wire.UndoTrackingId].Connector();
            Assert.Equal(wire.UndoTrackingId, copy.UndoTrackingId);
            Assert.Equal(Geometry(wire), Geometry(copy));
            Assert.Equal(wire.Segments.Select(s => s.Id), copy.Segments.Select(s => s.Id));

            // The copy keeps device order (c1, c2, sub), so index 2 is the subcircuit. Its
            // definition is shared by reference, and the copy's wiring joins device 0's N to
            // device 1's P.
            var copied = new Circuit(circuit);
            Assert.Equal(circuit.Devices.Select(d => d.Footprint), copied.Devices.Select(d => d.Footprint));
            Assert.Same(sub.Definition, ((Subcircuit)copied.Devices[2]).Definition);
            Assert.Equal(copied.Devices[1].Pins[0], Assert.Single(copied.GetPinsConnectedTo(copied.Devices[0].Pins[1])));
        }
    }
}
