using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Renbevia.Data
{
    /// <summary>
    /// A wire: horizontal and vertical segments joined at their ends. It connects the device pins
    /// that sit on the ends of its segments.
    /// </summary>
    public class Connector : EntityBase
    {
        private int _updating;

        public Connector(Circuit circuit)
        {
            Circuit = circuit;
            Segments.CollectionChanged += OnSegmentsChanged;
        }

        /// <summary>
        /// For EF Core, which sets Circuit when it loads the connector.
        /// </summary>
        private Connector() : this(null) { }

        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public string Prefix { get; set; } = "W";

        public Guid UndoTrackingId { get; set; } = Guid.NewGuid();

        public Circuit Circuit { get; set; }

        public ObservableCollection<ConnectorSegment> Segments { get; } = new();

        private bool InCircuit => Circuit != null && Circuit.Connectors.Contains(this);

        /// <summary>
        /// Segment changes between StartUpdate and EndUpdate reach the circuit once, at
        /// EndUpdate.
        /// </summary>
        public void StartUpdate() => _updating++;

        public void EndUpdate()
        {
            if (--_updating == 0 && InCircuit)
                Circuit.OnConnectorChanged(this);
        }

        private void OnSegmentsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_updating == 0 && InCircuit)
                Circuit.OnConnectorSegmentsChanged(e);
        }

        public void OnConnectorSegmentPositionChanged(ConnectorSegment segment, RectangleI oldFootprint, RectangleI newFootprint)
        {
            if (_updating == 0 && InCircuit)
                Circuit.OnItemPositionChanged(segment, oldFootprint, newFootprint);
        }

        /// <summary>
        /// The segment ends, each point once.
        /// </summary>
        public IEnumerable<PointI> Ends() => Segments.SelectMany(s => new[] { s.Start, s.End }).Distinct();

        public List<DevicePin> GetConnectedDevicePins() =>
            Circuit == null ? new List<DevicePin>() : Ends().SelectMany(Circuit.GetDevicePinsAt).ToList();

        /// <summary>
        /// The signal type of the first device pin it connects, a control output before inputs
        /// (the wire is driven); None when it connects none.
        /// </summary>
        public SignalType Type() => GetConnectedDevicePins().Select(p => p.Type).OrderBy(t => t != SignalType.ControlOut).DefaultIfEmpty(SignalType.None).First();

        /// <summary>
        /// True when every device it connects is disabled.
        /// </summary>
        public bool IsDisabled()
        {
            var pins = GetConnectedDevicePins();
            return pins.Count > 0 && pins.All(p => p.Device.Disabled);
        }

        /// <summary>
        /// The ends that meet neither another segment of this wire nor a device pin.
        /// </summary>
        public IEnumerable<Pin> GetLooseEnds()
        {
            var ends = Segments.SelectMany(s => new[] { (s, SegmentExtremity.start, s.Start), (s, SegmentExtremity.end, s.End) }).ToList();
            foreach (var (segment, extremity, point) in ends)
            {
                if (ends.Count(e => e.Item3 == point) == 1 && (Circuit == null || Circuit.GetDevicePinsAt(point).Count == 0))
                    yield return new ConnectorPin(Type(), Name, segment, extremity);
            }
        }

        /// <summary>
        /// The points where three or more segment ends meet.
        /// </summary>
        public IEnumerable<PointI> GetJunctions() =>
            Segments.SelectMany(s => new[] { s.Start, s.End }).GroupBy(p => p).Where(g => g.Count() >= 3).Select(g => g.Key);

        /// <summary>
        /// The name of the first enabled connector label on this wire, which is the id of its
        /// node; null when there is none.
        /// </summary>
        public string ConnectorLabel(out Device label, out string labelName)
        {
            label = GetConnectedDevicePins().Select(p => p.Device).FirstOrDefault(Analysis.Helper.IsConnectorLabel);
            labelName = label?.Name.UserValue.Trim();
            return labelName;
        }

        public bool IsGroundConductor() => GetConnectedDevicePins().Any(p => Analysis.Helper.IsGround(p.Device));
    }
}
