using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;

namespace Renbevia.Data
{
    /// <summary>
    /// A schematic: devices, wires (connectors) and variables. A CircuitMap indexes every
    /// device and wire segment by grid cell and is kept in step with each change; wires are
    /// routed around the devices by an orthogonal A* search on the grid.
    /// </summary>
    public class Circuit : EntityBase
    {
        /// <summary>
        /// Margin, in grid cells, that the router may use around the circuit.
        /// </summary>
        private const int RoutingMargin = 4;

        private CircuitMap _map;

        public delegate void CircuitUpdatedHandler();

        /// <summary>
        /// Invoked after every change of the circuit.
        /// </summary>
        public CircuitUpdatedHandler CircuitUpdated;

        public Circuit()
        {
            Devices.CollectionChanged += OnDevicesChanged;
            Connectors.CollectionChanged += OnConnectorsChanged;
            _map = new CircuitMap(this);
        }

        /// <summary>
        /// A copy with copies of the devices, wires and variables, under a new Id.
        /// </summary>
        public Circuit(Circuit circuit) : this()
        {
            Name = circuit.Name;
            foreach (var device in circuit.Devices)
                Devices.Add(new CopiableElements<Device>(device).Element());
            foreach (var connector in circuit.Connectors)
            {
                var copy = new Connector(this) { Name = connector.Name, Prefix = connector.Prefix };
                foreach (var segment in connector.Segments)
                    copy.Segments.Add(new ConnectorSegment(segment.Start, segment.End, copy));
                Connectors.Add(copy);
            }
            foreach (var variable in circuit.Variables)
                Variables.Add(new Variable(variable));
        }

        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public ObservableCollection<Device> Devices { get; } = new();

        public ObservableCollection<Connector> Connectors { get; } = new();

        public ObservableCollection<Variable> Variables { get; } = new();

        #region Keeping the map in step

        private void OnDevicesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (Device device in e.NewItems)
                    device.Circuit = this;
            _map.OnDeviceCollectionChanged(sender, e);
            CircuitUpdated?.Invoke();
        }

        private void OnConnectorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (Connector connector in e.NewItems)
                    connector.Circuit = this;
            _map.OnConnectorCollectionChanged(sender, e);
            CircuitUpdated?.Invoke();
        }

        internal void OnConnectorSegmentsChanged(NotifyCollectionChangedEventArgs e)
        {
            _map.OnConnectorSegmentCollectionChanged(this, e);
            CircuitUpdated?.Invoke();
        }

        /// <summary>
        /// After a batch of segment changes the map is built again.
        /// </summary>
        internal void OnConnectorChanged(Connector connector)
        {
            _map = new CircuitMap(this);
            CircuitUpdated?.Invoke();
        }

        internal void OnItemPositionChanged(IMovable item, RectangleI oldFootprint, RectangleI newFootprint)
        {
            _map.OnItemPositionChanged(item, oldFootprint, newFootprint);
            CircuitUpdated?.Invoke();
        }

        internal void OnDeviceFootprintChanged(Device device, RectangleI oldFootprint)
        {
            _map.OnDeviceFootprintChanged(device, oldFootprint);
            CircuitUpdated?.Invoke();
        }

        /// <summary>
        /// Links the loaded devices and wires back to this circuit and indexes them.
        /// </summary>
        public void OnProjectLoaded()
        {
            foreach (var device in Devices)
                device.Circuit = this;
            foreach (var connector in Connectors)
            {
                connector.Circuit = this;
                foreach (var segment in connector.Segments)
                    segment.Connector = connector;
            }
            _map = new CircuitMap(this);
        }

        #endregion

        #region Queries

        public RectangleI CircuitArea() => _map.CircuitArea();

        /// <summary>
        /// What lies within maxDistance of p: visible parameter labels first, then devices and
        /// wire segments.
        /// </summary>
        public List<IMovable> GetSelectableItemAt(PointF p, double maxDistance)
        {
            var items = Devices.SelectMany(d => d.LabelledParameters())
                .Where(parameter => parameter.DisplayAttributes.IsVisible && parameter.Footprint.DistanceTo(p) <= maxDistance)
                .Cast<IMovable>()
                .ToList();
            items.AddRange(_map.GetSelectableItemAt(p, maxDistance));
            return items;
        }

        public List<IMovable> GetSelectableItemsIn(RectangleI r, bool entirelyInside = false, bool connectorSegmentsOnly = false)
        {
            var items = _map.GetSelectableItemsIn(r, entirelyInside);
            return connectorSegmentsOnly ? items.OfType<ConnectorSegment>().Cast<IMovable>().ToList() : items;
        }

        public List<DevicePin> GetDevicePinsAt(PointI p) =>
            _map.GetSelectableItemAt(p).OfType<Device>().SelectMany(d => d.Pins).Where(pin => pin.Position == p).ToList();

        /// <summary>
        /// The device pin or loose wire end nearest to p, within range.
        /// </summary>
        public Pin GetPinAt(PointF p, float range = 0.5f)
        {
            var near = new RectangleI((int)Math.Floor(p.X - range), (int)Math.Floor(p.Y - range), (int)Math.Ceiling(p.X + range), (int)Math.Ceiling(p.Y + range));
            var items = _map.GetSelectableItemsIn(near, false);
            return items.OfType<Device>().SelectMany(d => d.Pins).Cast<Pin>()
                .Concat(items.OfType<ConnectorSegment>().Select(s => s.Connector).Distinct().SelectMany(c => c.GetLooseEnds()))
                .Select(pin => (pin, distance: Math.Sqrt(Math.Pow(pin.Position.X - p.X, 2) + Math.Pow(pin.Position.Y - p.Y, 2))))
                .Where(x => x.distance <= range)
                .OrderBy(x => x.distance)
                .Select(x => x.pin)
                .FirstOrDefault();
        }

        /// <summary>
        /// The wire with a segment end on the pin.
        /// </summary>
        public Connector GetConnectorConnectedTo(Pin pin) =>
            pin is ConnectorPin cp ? cp.ConnectorSegment.Connector : ConnectorsWithEndAt(pin.Position).FirstOrDefault();

        /// <summary>
        /// True when a wire ends on the pin or another device pin sits on it.
        /// </summary>
        public bool IsConnected(Pin pin) =>
            ConnectorsWithEndAt(pin.Position).Any() || GetDevicePinsAt(pin.Position).Any(other => other != pin);

        /// <summary>
        /// The other device pins of the pin's net: reached through wires, pins that touch, and
        /// connector labels of the same name.
        /// </summary>
        public IEnumerable<Pin> GetPinsConnectedTo(Pin pin)
        {
            var found = new List<DevicePin>();
            var seen = new HashSet<PointI>();
            var labels = new HashSet<string>();
            var points = new Queue<PointI>();
            points.Enqueue(pin.Position);
            while (points.Count > 0)
            {
                var p = points.Dequeue();
                if (!seen.Add(p))
                    continue;
                foreach (var connector in ConnectorsWithEndAt(p))
                    foreach (var end in connector.Ends())
                        points.Enqueue(end);
                foreach (var devicePin in GetDevicePinsAt(p).Where(d => !found.Contains(d)))
                {
                    found.Add(devicePin);
                    if (Analysis.Helper.IsConnectorLabel(devicePin.Device) && labels.Add(devicePin.Device.Name.UserValue.Trim()))
                        foreach (var label in Devices.Where(d => Analysis.Helper.IsConnectorLabel(d) && d.Name.UserValue.Trim() == devicePin.Device.Name.UserValue.Trim()))
                            foreach (var labelPin in label.Pins)
                                points.Enqueue(labelPin.Position);
                }
            }
            return found.Where(p => p != pin);
        }

        /// <summary>
        /// The circuit as CircuitDrawer draws it, in SVG markup cut to the extent of the drawing;
        /// empty when nothing is drawn.
        /// </summary>
        public string ExportSvgMarkup()
        {
            var canvas = new Renbevia.SvgCanvas.Canvas();
            new CircuitControl.CircuitDrawer(canvas).Circuit = this;
            return canvas.TryGetShapeBounds(out var minX, out var minY, out var maxX, out var maxY) ? canvas.ToSvgString(minX, minY, maxX, maxY) : string.Empty;
        }

        public IEnumerable<Device> GetDevicesByLibraryItemName(string libraryItemName) =>
            Devices.Where(d => d.LibraryItemName == libraryItemName);

        /// <summary>
        /// The items that are still part of this circuit, in their order.
        /// </summary>
        public List<IMovable> FilterMovablesInCurrentCircuit(IEnumerable<IMovable> items) => items.Where(item => item switch
        {
            Device d => Devices.Contains(d),
            ConnectorSegment s => s.Connector != null && Connectors.Contains(s.Connector) && s.Connector.Segments.Contains(s),
            ParameterBase p => p.Device != null && Devices.Contains(p.Device),
            _ => false
        }).ToList();

        private IEnumerable<Connector> ConnectorsWithEndAt(PointI p) =>
            _map.GetSelectableItemAt(p).OfType<ConnectorSegment>().Where(s => s.Start == p || s.End == p).Select(s => s.Connector).Distinct();

        #endregion

        #region Placing devices

        /// <summary>
        /// True when nothing but the ignored items lies in the footprint. Footprints may touch at
        /// their borders, where pins meet, and wires may cross each other.
        /// </summary>
        public bool CanPlaceItemAt(RectangleI footprint, IList<IMovable> itemsToIgnore, List<Pin> pins = null)
        {
            return !_map.GetSelectableItemsIn(footprint, false)
                .Where(item => itemsToIgnore == null || !itemsToIgnore.Contains(item))
                .Any(item => Overlap(footprint, item.Footprint));
        }

        /// <summary>
        /// Two wires overlap when they run along each other; anything else when their insides
        /// meet.
        /// </summary>
        private static bool Overlap(RectangleI a, RectangleI b)
        {
            bool aIsLine = a.Width == 0 || a.Height == 0, bIsLine = b.Width == 0 || b.Height == 0;
            if (aIsLine && bIsLine)
            {
                if (a.Height == 0 && b.Height == 0)
                    return a.Top == b.Top && Math.Min(a.Right, b.Right) > Math.Max(a.Left, b.Left);
                if (a.Width == 0 && b.Width == 0)
                    return a.Left == b.Left && Math.Min(a.Bottom, b.Bottom) > Math.Max(a.Top, b.Top);
                return false;
            }
            return a.IsPartiallyContainedIn(b, true);
        }

        /// <summary>
        /// Places the device with its unrotated top-left corner at location and adds it; with
        /// rename, a name that is empty or taken becomes Prefix and the first free number. Null,
        /// and nothing added, when the place is taken.
        /// </summary>
        public Device AddDevice(Device device, PointI location, int rotationAngle, bool rename, bool horizontalFlip, bool verticalFlip)
        {
            device.Move(location - device.PositionUnrotated, rotationAngle - device.RotationAngle,
                horizontalFlip != device.HorizontallyFlipped, verticalFlip != device.VerticallyFlipped);
            if (!CanPlaceItemAt(device.Footprint, new List<IMovable> { device }, device.Pins.Cast<Pin>().ToList()))
                return null;
            if (rename && (string.IsNullOrEmpty(device.Name.UserValue) || Devices.Any(d => d.Name.UserValue == device.Name.UserValue)))
            {
                int number = 1;
                while (Devices.Any(d => d.Name.UserValue == device.Prefix + number))
                    number++;
                device.Name.UserValue = device.Prefix + number;
            }
            Devices.Add(device);
            return device;
        }

        #endregion

        #region Wiring

        public Connector AddConnection(Pin a, Pin b) => AddConnection(a.Position, b.Position);

        public Connector AddConnection(Pin a, PointI b) => AddConnection(a.Position, b);

        /// <summary>
        /// Routes a wire from a to b and adds it. A wire that ends on another wire joins it (a
        /// segment it ends in the middle of is split there, making a junction). Null, and
        /// nothing added, when no route exists or an end lies inside a device.
        /// </summary>
        public Connector AddConnection(PointI a, PointI b)
        {
            var wire = TemporaryConnector(a, b);
            if (wire == null)
                return null;
            var joined = Connectors.Where(c => c.Segments.Any(s => Touches(s, a) || Touches(s, b))).ToList();
            var target = joined.FirstOrDefault() ?? wire;
            target.StartUpdate();
            foreach (var connector in joined)
            {
                foreach (var segment in connector.Segments.ToList())
                {
                    foreach (var p in new[] { a, b }.Where(p => Inside(segment, p)))
                    {
                        connector.Segments.Add(new ConnectorSegment(p, segment.End, connector));
                        segment.End = p;
                    }
                }
                if (connector != target)
                {
                    Connectors.Remove(connector);
                    foreach (var segment in connector.Segments.ToList())
                        Move(segment, target);
                }
            }
            if (target != wire)
                foreach (var segment in wire.Segments.ToList())
                    Move(segment, target);
            target.EndUpdate();
            if (!Connectors.Contains(target))
                Connectors.Add(target);
            return target;
        }

        public bool CanAddConnection(PointI a, PointI b) => TemporaryConnector(a, b) != null;

        /// <summary>
        /// A routed wire from a to b that is not added to the circuit. previewDevices are
        /// obstacles that are not in the circuit yet; movedDevices, the wire runs that they drag
        /// along and the wires already on a or b are not obstacles.
        /// </summary>
        public Connector TemporaryConnector(PointI a, PointI b, List<Device> previewDevices = null, List<Device> movedDevices = null)
        {
            var obstacles = Devices.Where(d => movedDevices == null || !movedDevices.Contains(d)).Select(d => d.Footprint)
                .Concat(previewDevices?.Select(d => d.Footprint) ?? Enumerable.Empty<RectangleI>()).ToList();
            var dragged = movedDevices == null ? new List<ConnectorSegment>()
                : GetModifiedPathsAfterItemMove(movedDevices.Cast<IMovable>().ToList(), false).SelectMany(p => p.path).ToList();
            // The wires already on a or b are of the new wire's net: it may run along them.
            dragged.AddRange(Connectors.Where(c => c.Segments.Any(s => Touches(s, a) || Touches(s, b))).SelectMany(c => c.Segments));
            if (a == b || obstacles.Any(f => IsInside(f, a) || IsInside(f, b)))
                return null;

            var area = CircuitArea();
            var bounds = new RectangleI(
                Math.Min(area.Left, Math.Min(a.X, b.X)) - RoutingMargin, Math.Min(area.Top, Math.Min(a.Y, b.Y)) - RoutingMargin,
                Math.Max(area.Right, Math.Max(a.X, b.X)) + RoutingMargin, Math.Max(area.Bottom, Math.Max(a.Y, b.Y)) + RoutingMargin);
            var path = new PathFinder((x, y) => Cell(x, y, previewDevices, movedDevices, dragged), bounds).FindPath(a, b);
            if (path == null)
                return null;

            var wire = new Connector(this);
            var corners = PathFinder.Corners(path);
            for (int i = 1; i < corners.Count; i++)
                wire.Segments.Add(new ConnectorSegment(corners[i - 1], corners[i], wire));
            return wire;
        }

        /// <summary>
        /// What the router may do at a cell: devices and wire ends block it; a wire may be
        /// crossed but not followed.
        /// </summary>
        private GridNode Cell(int x, int y, List<Device> previewDevices, List<Device> movedDevices, List<ConnectorSegment> ignored)
        {
            var p = new PointI(x, y);
            var items = _map.GetSelectableItemAt(p);
            if (items.OfType<Device>().Any(d => movedDevices == null || !movedDevices.Contains(d))
                || previewDevices != null && previewDevices.Any(d => x >= d.Footprint.Left && x <= d.Footprint.Right && y >= d.Footprint.Top && y <= d.Footprint.Bottom))
                return GridNode.Blocked;
            var segments = items.OfType<ConnectorSegment>().Except(ignored).ToList();
            if (segments.Any(s => s.Start == p || s.End == p))
                return GridNode.Blocked;
            bool horizontal = segments.Any(s => s.Start.Y == s.End.Y), vertical = segments.Any(s => s.Start.X == s.End.X);
            return horizontal && vertical ? GridNode.Blocked
                : horizontal ? GridNode.VerticalCrossingOnly
                : vertical ? GridNode.HorizontalCrossingOnly
                : GridNode.Open;
        }

        /// <summary>
        /// For each wire that ends on a moved device, or on a moved segment, the run of segments
        /// from there to the next junction, pin or loose end (with neighborsMovedWithItems only
        /// the segment next to it): the segments, the fixed far end and the end that moves.
        /// </summary>
        public List<(List<ConnectorSegment> path, PointI start, PointI end)> GetModifiedPathsAfterItemMove(List<IMovable> moved, bool neighborsMovedWithItems)
        {
            var paths = new List<(List<ConnectorSegment>, PointI, PointI)>();
            var movedSegments = moved.OfType<ConnectorSegment>().ToList();
            var ends = moved.OfType<Device>().SelectMany(d => d.Pins).Select(pin => pin.Position).ToList();
            ends.AddRange(movedSegments.SelectMany(s => new[] { s.Start, s.End }));
            foreach (var end in ends.Distinct())
            {
                foreach (var first in _map.GetSelectableItemAt(end).OfType<ConnectorSegment>().Where(s => (s.Start == end || s.End == end) && !movedSegments.Contains(s)).ToList())
                {
                    if (paths.Any(path => path.Item1.Contains(first)))
                        continue;
                    var path = new List<ConnectorSegment>();
                    var segment = first;
                    var p = end;
                    while (segment != null)
                    {
                        path.Add(segment);
                        p = segment.Start == p ? segment.End : segment.Start;
                        var at = p;
                        var next = segment.Connector.Segments.Where(s => s != segment && (s.Start == at || s.End == at)).ToList();
                        segment = !neighborsMovedWithItems && next.Count == 1 && GetDevicePinsAt(at).Count == 0 && !movedSegments.Contains(next[0]) ? next[0] : null;
                    }
                    paths.Add((path, p, end));
                }
            }
            return paths;
        }

        /// <summary>
        /// Takes the segment out of its wire; a wire left in pieces becomes one wire per piece,
        /// and an empty wire is removed.
        /// </summary>
        public void Remove(ConnectorSegment segment)
        {
            var connector = segment.Connector;
            if (connector == null)
                return;
            connector.Segments.Remove(segment);
            segment.Connector = null;
            if (connector.Segments.Count == 0)
            {
                Connectors.Remove(connector);
                return;
            }
            var rest = connector.Segments.ToList();
            bool first = true;
            while (rest.Count > 0)
            {
                var piece = new List<ConnectorSegment> { rest[0] };
                for (int i = 0; i < piece.Count; i++)
                    piece.AddRange(rest.Where(s => !piece.Contains(s) && s.IsDirectlyConnectedTo(piece[i])).ToList());
                rest.RemoveAll(piece.Contains);
                if (!first)
                {
                    var split = new Connector(this);
                    foreach (var s in piece)
                        Move(s, split);
                    Connectors.Add(split);
                }
                first = false;
            }
        }

        private static void Move(ConnectorSegment segment, Connector to)
        {
            segment.Connector?.Segments.Remove(segment);
            segment.Connector = to;
            to.Segments.Add(segment);
        }

        private static bool Touches(ConnectorSegment s, PointI p) => s.Start == p || s.End == p || Inside(s, p);

        /// <summary>
        /// True when p lies on the segment between its ends.
        /// </summary>
        private static bool Inside(ConnectorSegment s, PointI p) =>
            p != s.Start && p != s.End && p.X >= s.Footprint.Left && p.X <= s.Footprint.Right && p.Y >= s.Footprint.Top && p.Y <= s.Footprint.Bottom;

        private static bool IsInside(RectangleI footprint, PointI p) =>
            p.X > footprint.Left && p.X < footprint.Right && p.Y > footprint.Top && p.Y < footprint.Bottom;

        #endregion
    }
}
