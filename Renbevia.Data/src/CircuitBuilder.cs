/*
 * Collects devices, wiring requests, layout constraints and zones, then places every device on a
 * grid by building a CP-SAT model with OR-Tools and writing the solved positions and flips back
 * into a Circuit. The registration methods only fill private lists and dictionaries. Nothing is
 * checked against geometry until Build calls Solve, which reads all of them at once. Solve first
 * samples each device's footprint and pin offsets for all four flip states and both grid parities
 * into lookup tables, and ties these to solver variables through table constraints. It then adds
 * non-overlap, zone, spacing, ordering, alignment and pin-side constraints and minimizes extent
 * plus wire length. After solving, devices are moved and flipped in place, added to the circuit,
 * and the requested connections are drawn in sorted order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Google.OrTools.Sat;
using Google.OrTools.Util;

namespace Renbevia.Data
{
    /// <summary>
    /// High‑level API for automatic placement of the devices,
    /// returning a populated <see cref="Renbevia.Data.Circuit"/> instance.
    /// 
    /// 1) constraints are **generic** patterns (orientation, alignment,
    ///    spacing, relative order, per‑pin side demands).
    /// 2) **zones** are optional logical groups created with:
    ///      builder.DefineZone("Power", new[] { psu, led, switch });
    ///      or
    ///      builder.StartZone("Power"); ... ; builder.EndZone();
    ///    The bounding boxes of different zones must not overlap.
    /// 3) Device geometry is sampled from real footprints for every flip
    ///    state and grid parity.
    /// 4) The objective minimizes the layout extent and the total wire length,
    ///    rewards straight wires and penalizes flips.
    /// </summary>
    public sealed class CircuitBuilder
    {
        #region Public enums.

            /// <summary>
            /// Orientation compares footprint width and height only, so a square footprint
            /// satisfies both values.
            /// </summary>
            public enum DeviceOrientation { Horizontal, Vertical }
            /// <summary>
            /// Solve treats any value other than SameRow as SameColumn.
            /// </summary>
            public enum Align          { SameRow = 0, SameColumn = 1 }
            /// <summary>
            /// Each direction puts the first device's whole footprint before the second's along one
            /// axis. Because y grows downward, TopToBottom places the first device above.
            /// </summary>
            public enum LayoutDirection { LeftToRight = 0, RightToLeft = 1, TopToBottom = 2, BottomToTop = 3 }
            /// <summary>
            /// Sides map to footprint edges with y growing downward: North is the top edge, South
            /// the bottom, East the right and West the left.
            /// </summary>
            public enum Side { North = 0, South = 1, East = 2, West = 3 }

        #endregion

        #region Member fields.
        
            /// <summary>
            /// Runs once before the class is first used, to load the solver's native library. Any
            /// exception from that call is discarded here rather than raised from the type
            /// initializer.
            /// </summary>
            static CircuitBuilder ()
            {
                try { Native.EnsureNativeLoaded (); } catch { }
            }

            /// <summary>Name of the Zone currently being recorded with StartZone()</summary>
            private string                                              _activeZoneName;
            
            /// <summary>Devices added.</summary>
            private readonly List<Device>                               _devices = [ ];
            
            /// <summary>Wires requested between two DevicePins.</summary>
            private readonly List<(DevicePin, DevicePin)>               _nets = [ ];
            
            /// <summary>Orientation constraints.</summary>
            private readonly Dictionary<Device, DeviceOrientation>      _orientation = [ ];
            
            /// <summary>Alignment constraints.</summary>
            private readonly List<(IReadOnlyList<Device>, Align)>       _align = [ ];
            
            /// <summary>Spacing constraints.</summary>
            private readonly List<(Device, Device, int)>                _spacing = [ ];
            
            /// <summary>Relative construction order constraints.</summary>
            private readonly List<(Device, Device, LayoutDirection)>    _relative = [ ];
            /// <summary>
            /// Pin → demanded side. A later demand for the same pin replaces the earlier one, so
            /// each pin has at most one side.
            /// </summary>
            private readonly Dictionary<DevicePin, Side>                _pinSide = [ ];

            /// <summary>Zone name → devices.</summary>
            private readonly Dictionary<string, List<Device>>           _zones = new (StringComparer.OrdinalIgnoreCase);
            
            /// <summary>Each device belongs to at most one zone.</summary>
            private readonly Dictionary<Device, string>                 _deviceToZone = new ();

        #endregion

        #region Constructor.
        
            /// <summary>
            /// When a circuit is given, Build places devices into it instead of creating a new one.
            /// Null means a fresh Circuit on each Build call.
            /// </summary>
            public CircuitBuilder (Circuit existing = null)
            {
                _target = existing;
            }
            
            /// <summary>Circuit receiving the final placement.</summary>
            private readonly Circuit  _target;

        #endregion

        #region Devices.

            /// <summary>
            /// Adds a new device by name, returns the Device object.
            /// If a zone is currently active (via StartZone), the device
            /// is automatically captured into that zone.
            /// </summary>
            /// <param name="libraryName">
            /// Name of the device as defined in the library (e.g. “Resistor”, “LED”).
            /// </param>
            public Device AddDevice (string libraryName)
            {
                // Lookup is by library name. A null result becomes an ArgumentException, and the
                // device is not recorded.
                Device d = Device.CreateDeviceFromName (libraryName)
                    ?? throw new ArgumentException ($"Unknown device “{libraryName}”.");
                
                // Devices are kept in _devices in call order, and that order gives each device its
                // index in the solver model.
                _devices.Add (d);
                // Zone capture applies only between StartZone and EndZone. Outside that, the
                // device joins no zone unless DefineZone adds it later.
                if (!string.IsNullOrEmpty (_activeZoneName))
                {
                    // Create zone list if it doesn't exist yet.
                    if (!_zones.TryGetValue (_activeZoneName, out List<Device> list))
                    {
                        list = new List<Device> ();
                        _zones[_activeZoneName] = list;
                    }

                    // Device must not already belong to a different zone.
                    if (_deviceToZone.TryGetValue (d, out string prev) && !string.Equals (prev, _activeZoneName, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidOperationException ($"Device '{d.Name}' is already assigned to zone '{prev}'.");
                    }

                    // The Contains check keeps the zone list free of duplicates when the same
                    // device is recorded again into the same zone.
                    if (!list.Contains (d))
                    {
                        list.Add (d);
                    }
                    // Zone names compare case-insensitively, so "Power" and "power" are the same
                    // zone here and in _zones.
                    _deviceToZone[d] = _activeZoneName;
                }
                return d;
            }

        #endregion
        #region Constraints.

            /// <summary>Request a wire from pin A to pin B.</summary>
            public void AddConnection (DevicePin a, DevicePin b)
            {
                // The pair is stored as given. Pins whose device was never added are dropped at
                // solve time, because no position variables can be made for them.
                _nets.Add ((a, b));
            }

            /// <summary>Request wires from the first pin to each of the other pins.</summary>
            public void AddConnection (IEnumerable<DevicePin> pins)
            {
                // Builds a star from the first pin: [p0, p1, p2] adds (p0, p1) and (p0, p2). A
                // sequence with zero or one pin adds nothing.
                for (int i = 0; i < pins.Count () - 1; i++)
                {
                    _nets.Add ((pins.ElementAt (0), pins.ElementAt (i + 1)));
                }
            }
            
            /// <summary>Set the desired orientation for this device.</summary>
            public void Constrain (Device d, DeviceOrientation o)
            {
                // A later call for the same device replaces the earlier orientation.
                _orientation[d] = o;
            }
            
            /// <summary>Set a common orientation for every device in the collection.</summary>
			public void Constrain (IEnumerable<Device> g, DeviceOrientation o)
			{
			    // ToList snapshots the sequence before writing. For a device named in several
			    // calls, the last call wins.
			    g.ToList ().ForEach (d => _orientation[d] = o);
			}

			/// <summary>Align the collection by either row or column (center‑aligned).</summary>
            public void Constrain (IEnumerable<Device> g, Align k)
            {
                // The group is copied to a list, so later changes to the caller's collection do
                // not affect it. Its first device becomes the alignment reference in Solve.
                _align.Add ((g.ToList (), k));
            }

            /// <summary>Minimum number of empty cells between two devices.</summary>
            /// <param name="minCells">
            /// 0 = no forced gap; 1 = one cell of empty space required.
            /// </param>
            public void Constrain (Device a, Device b, int minCells)
            {
                // Negative gaps are clamped to 0. That still keeps the two footprints from
                // overlapping but allows them to touch.
                _spacing.Add ((a, b, Math.Max (0, minCells)));
            }
            
            /// <summary>Generic relative ordering between two devices.</summary>
            public void Constrain (Device a, Device b, LayoutDirection r)
            {
                // The direction is read from a toward b. Solve ignores pairs that name the same
                // device twice or a device that was never added.
                _relative.Add ((a, b, r));
            }
            
            /// <summary>Relative ordering applied to every adjacent pair in the collection.</summary>
            public void Constrain (IEnumerable<Device> g, LayoutDirection r)
            {
                // Chains neighbours only: [a, b, c] with LeftToRight adds a→b and b→c, which
                // orders a before c as well. Fewer than two devices add nothing.
                for (int i = 0; i < g.Count () - 1; i++)
                {
                    Device a = g.ElementAt (i);
                    Device b = g.ElementAt (i + 1);
                    _relative.Add ((a, b, r));
                }
            }
            
            /// <summary>Demand that a specific pin appears on a particular side of its device.</summary>
            public void ConstrainPinSide (DevicePin pin, Side side)
            {
                // Overwrites any earlier side for this pin.
                _pinSide[pin] = side;
            }

            /// <summary>Demand that every pin in the collection appears on a particular side of its device.</summary>
            public void ConstrainPinSide (IEnumerable<DevicePin> pins, Side side)
            {
                // Each pin goes through the single-pin overload, so a repeated pin keeps the last
                // side.
                foreach (DevicePin p in pins) ConstrainPinSide (p, side);
            }

        #endregion
        #region Zones.

            /// <summary>
            /// Explicitly store a zone of devices.
            /// Duplicate and null devices are ignored.
            /// </summary>
            public void DefineZone (string name, IEnumerable<Device> devices)
            {
                // Null, empty and whitespace-only names are rejected before any state changes.
                if (string.IsNullOrWhiteSpace (name))
                {
                    throw new ArgumentException ("Zone name must be non-empty.");
                }
                if (devices == null)
                {
                    return;
                }

                // Distinct removes repeats before the empty check. An empty sequence leaves no
                // zone entry, unlike StartZone, which creates one.
                List<Device> list = devices.Distinct ().ToList ();
                if (list.Count == 0)
                {
                    return;
                }

                // An existing zone with the same name, compared case-insensitively, is extended
                // rather than replaced.
                if (!_zones.TryGetValue (name, out List<Device> dest))
                {
                    dest = new List<Device> ();
                    _zones[name] = dest;
                }
                
                foreach (Device d in list)
                {
                    // Distinct leaves at most one null entry, and it is skipped here.
                    if (d == null)
                    {
                        continue;
                    }

                    // Device must not already belong to a different zone.
                    if (_deviceToZone.TryGetValue (d, out string prev) && !string.Equals (prev, name, StringComparison.OrdinalIgnoreCase))
                    {
                        // Devices earlier in the list are already assigned when this throws, so a
                        // failed call can leave the zone partly filled.
                        throw new InvalidOperationException ($"Device '{d.Name}' is already assigned to zone '{prev}'.");
                    }

                    if (!dest.Contains (d))
                    {
                        dest.Add (d);
                    }
                    // Records the reverse mapping that the conflict check above uses on later
                    // calls.
                    _deviceToZone[d] = name;
                }
            }
                
            /// <summary>Alias for DefineZone.</summary>
            public void Zone (string name, params Device[] devices)
            {
                // params allows Zone("Power", a, b, c) without building an array.
                DefineZone (name, devices);
            }
            
            /// <summary>Explicitly start recording devices into a named zone.</summary>
            public void StartZone (string name)
            {
                if (string.IsNullOrWhiteSpace (name))
                {
                    throw new ArgumentException ("Zone name must be non-empty.");
                }

                // Replaces any active zone without needing EndZone first. Devices added from now
                // on go to this zone until EndZone or another StartZone.
                _activeZoneName = name;
                if (!_zones.ContainsKey (name))
                {
                    // The zone exists even if no device is added before EndZone. Solve skips zones
                    // that have no placeable devices.
                    _zones[name] = new List<Device> ();
                }
            }
    
            /// <summary>Finish the current zone (no devices will be added to it automatically).</summary>
            public void EndZone ()
            {
                // Only stops automatic capture; devices already recorded stay in their zone.
                _activeZoneName = null;
            }
        #endregion
        
        /// <summary>
        /// Attempts to produce a fully populated Circuit.
        /// Throws if no valid layout is found.
        /// </summary>
        public Circuit Build ()
        {
            // On success, Solve adds every device to this circuit and moves it in place. The
            // returned circuit is the same object passed to the constructor when one was given.
            Circuit circuit = _target ?? new Circuit ();
            if (Solve (circuit) != Status.OK)
            {
                // Devices may already have been rotated to meet orientation constraints when this
                // is thrown, because Solve rotates them before solving.
                throw new InvalidOperationException ("Circuit auto‑placer failed to find a valid layout.");
            }
            return circuit;
        }

        #region OR-tools implementation.

            /// <summary>Per-device placement geometry sampled for every flip state and grid parity.</summary>
            private sealed class DeviceGeometryLut
            {
                /// <summary>
                /// Each row is [flipState, parX, parY, shiftX, shiftY, width, height]. The shift is
                /// the footprint's top-left corner minus the device's unrotated position.
                /// </summary>
                public required List<long[]> GeometryTuples { get; init; }
                /// <summary>
                /// Keyed by pin index. Each row is [flipState, parX, parY, offX, offY], with
                /// offsets measured from the footprint's top-left corner.
                /// </summary>
                public required Dictionary<int, List<long[]>> PinTuples { get; init; }
            }

            /// <summary>Pin offset bindings that are active only when referenced by nets/side constraints.</summary>
            private sealed class PinVarBinding
            {
                /// <summary>
                /// Index into _devices and into the per-device variable arrays in Solve.
                /// </summary>
                public int DeviceIndex { get; }
                public int PinIndex { get; }
                /// <summary>
                /// Absolute pin coordinates: the footprint's left or top variable plus the sampled
                /// pin offset.
                /// </summary>
                public IntVar Px { get; }
                public IntVar Py { get; }

                public PinVarBinding (int deviceIndex, int pinIndex, IntVar px, IntVar py)
                {
                    DeviceIndex = deviceIndex;
                    PinIndex = pinIndex;
                    Px = px;
                    Py = py;
                }
            }

        /// <summary>
        /// Returns Status.Error when there are no devices or the solver finds no feasible layout
        /// within its time limit. Otherwise it applies the solution and returns Status.OK.
        /// </summary>
        Status Solve (Circuit circuit)
        {
            int deviceCount = _devices.Count;
            // An empty builder cannot be placed, so Build reports failure.
            if (deviceCount == 0)
            {
                return Status.Error;
            }

            // --- Respect explicit orientation constraints before building the model.
            for (int k = 0; k < deviceCount; k++)
            {
                Device d = _devices[k];

                // A device whose footprint's long side runs against the requested orientation is
                // rotated left once. For example, a footprint 2 wide and 6 tall with a Horizontal
                // demand is rotated, while a square footprint is left alone. This runs before
                // sampling, so the tables describe the rotated device.
                if (_orientation.TryGetValue (d, out DeviceOrientation requirement)
                    && (requirement == DeviceOrientation.Horizontal && d.Footprint.Height > d.Footprint.Width
                     || requirement == DeviceOrientation.Vertical   && d.Footprint.Width  > d.Footprint.Height))
                {
                    d.RotateLeft ();
                }
            }

            // Maps each device to its position in _devices. Constraints naming a device that is
            // not in this map are skipped.
            Dictionary<Device, int> deviceIndex = new (deviceCount); for (int k = 0; k < deviceCount; k++) deviceIndex[_devices[k]]    = k;
            DeviceGeometryLut[] luts            = new DeviceGeometryLut[deviceCount];
            // Sampling clones each device 16 times, so this step's cost grows with the device
            // count.
            for (int k = 0; k < deviceCount; k++) luts[k] = BuildDeviceGeometryLut (_devices[k]);

            // Returns -1 for devices not added through AddDevice; callers filter these out.
            int IndexOf (Device d)
            {
                return deviceIndex.TryGetValue (d, out int idx) ? idx : -1;
            }

            // Per device, ux/uy are the unrotated position, x/y the footprint's top-left corner
            // and w/h its size. state/parX/parY select the sampled row.
            CpModel m = new ();
            IntVar[] ux = new IntVar[deviceCount], uy = new IntVar[deviceCount];
            IntVar[] x  = new IntVar[deviceCount], y  = new IntVar[deviceCount];
            BoolVar[] hFlip = new BoolVar[deviceCount], vFlip = new BoolVar[deviceCount];
            IntVar[] state = new IntVar[deviceCount], parX = new IntVar[deviceCount], parY = new IntVar[deviceCount];
            IntVar[] shiftX = new IntVar[deviceCount], shiftY = new IntVar[deviceCount], w = new IntVar[deviceCount], h = new IntVar[deviceCount];

            for (int k = 0; k < deviceCount; k++)
            {
                // ux and uy are limited to 0..1000. x, y and the later pin and edge variables get
                // wider bounds, leaving room for the shifts and sizes added on top.
                ux[k]     = m.NewIntVar    (0, 1000,    $"ux{k}");
                uy[k]     = m.NewIntVar    (0, 1000,    $"uy{k}");

                x[k]      = m.NewIntVar    (0, 1200,    $"x{k}");
                y[k]      = m.NewIntVar    (0, 1200,    $"y{k}");
                hFlip[k]  = m.NewBoolVar   ($"h{k}");
                vFlip[k]  = m.NewBoolVar   ($"v{k}");

                state[k]  = m.NewIntVar    (0, 3, $"state{k}");
                parX[k]   = m.NewIntVar    (0, 1, $"parX{k}");
                parY[k]   = m.NewIntVar    (0, 1, $"parY{k}");

                // Each domain holds only the distinct sampled values, which narrows the search
                // before the table constraint below picks a consistent row.
                shiftX[k] = m.NewIntVarFromDomain (BuildDomain (luts[k].GeometryTuples.Select (t => t[3])), $"shiftX{k}");
                shiftY[k] = m.NewIntVarFromDomain (BuildDomain (luts[k].GeometryTuples.Select (t => t[4])), $"shiftY{k}");
                w[k]      = m.NewIntVarFromDomain (BuildDomain (luts[k].GeometryTuples.Select (t => t[5])), $"w{k}");
                h[k]      = m.NewIntVarFromDomain (BuildDomain (luts[k].GeometryTuples.Select (t => t[6])), $"h{k}");

                // The table forces shift and size to come from one sampled row for the chosen flip
                // state and parity. For example, state 3 with even ux and odd uy gives the width
                // sampled for exactly that combination.
                TableConstraint table = m.AddAllowedAssignments (new [] { state[k], parX[k], parY[k], shiftX[k], shiftY[k], w[k], h[k] });
                foreach (long[] tuple in luts[k].GeometryTuples)
                {
                    table.AddTuple (tuple);
                }

                // Encodes the flips as bit 0 for horizontal and bit 1 for vertical, the same
                // decoding CloneForLutSampling uses. hFlip=1, vFlip=0 gives state 1.
                m.Add (state[k] == hFlip[k] + 2 * vFlip[k]);
                // The parity of the unrotated position selects the parity column of the table,
                // which lets even and odd positions carry different offsets.
                m.AddModuloEquality (parX[k], ux[k], 2);
                m.AddModuloEquality (parY[k], uy[k], 2);

                // x and y become the footprint's top-left corner. The overlap, spacing, alignment
                // and extent constraints all use these.
                m.Add (x[k] == ux[k] + shiftX[k]);
                m.Add (y[k] == uy[k] + shiftY[k]);
            }

            // Devices with designated "Ground" or "Comparator" keyword in their library name are disallowed for flip.
            for (int k = 0; k < deviceCount; k++)
            {
                // Matching is a case-insensitive substring test on the library name. These devices
                // keep state 0.
                if (ShouldNotFlip (_devices[k]))
                {
                    m.Add (hFlip[k] == 0);
                    m.Add (vFlip[k] == 0);
                }
            }

            // --- Pin position variables, created on demand for pins referenced by nets or side constraints.
            Dictionary<DevicePin, PinVarBinding> pinVars = [ ];
            // Only makes variable names unique; it indexes nothing.
            int pinVarId = 0;

            PinVarBinding GetPinBinding (DevicePin pin)
            {
                // Caching gives each pin a single pair of position variables. A pin used by
                // several nets and a side demand therefore shares the same coordinates.
                if (pinVars.TryGetValue (pin, out PinVarBinding existing))
                {
                    return existing;
                }

                // Returns null for pins of unknown devices, pins not in their device's list, or
                // pins with no sampled rows. Callers then skip that net or side demand.
                if (!deviceIndex.TryGetValue (pin.Device, out int devIdx))
                {
                    return null;
                }

                // Pin tuples were recorded by the clone's pin index, so the lookup matches by
                // position in Pins.
                int pinIdx = pin.Device.Pins.IndexOf (pin);
                if (pinIdx < 0)
                {
                    return null;
                }

                if (!luts[devIdx].PinTuples.TryGetValue (pinIdx, out List<long[]> tuples) || tuples.Count == 0)
                {
                    return null;
                }

                IntVar pinOffX = m.NewIntVarFromDomain (BuildDomain (tuples.Select (t => t[3])), $"pOffX_{devIdx}_{pinIdx}_{pinVarId}");
                IntVar pinOffY = m.NewIntVarFromDomain (BuildDomain (tuples.Select (t => t[4])), $"pOffY_{devIdx}_{pinIdx}_{pinVarId}");

                // Ties the pin offset to the same flip state and parity as the device's geometry
                // row.
                TableConstraint table = m.AddAllowedAssignments (new [] { state[devIdx], parX[devIdx], parY[devIdx], pinOffX, pinOffY });
                foreach (long[] tuple in tuples)
                {
                    table.AddTuple (tuple);
                }

                IntVar px = m.NewIntVar (0, 1300, $"px_{devIdx}_{pinIdx}_{pinVarId}");
                IntVar py = m.NewIntVar (0, 1300, $"py_{devIdx}_{pinIdx}_{pinVarId}");

                // Offsets are measured from the footprint's top-left corner, so adding x/y yields
                // the absolute pin position.
                m.Add (px == x[devIdx] + pinOffX);
                m.Add (py == y[devIdx] + pinOffY);

                PinVarBinding binding = new (devIdx, pinIdx, px, py);
                pinVars[pin] = binding;
                pinVarId++;
                return binding;
            }

            // Register pin variables for all referenced pins up front.
            foreach ((DevicePin pa, DevicePin pb) in _nets)
            {
                GetPinBinding (pa);
                GetPinBinding (pb);
            }
            foreach (DevicePin pin in _pinSide.Keys)
            {
                GetPinBinding (pin);
            }

			// --- No overlap between devices.
            for (int i = 0; i < deviceCount; i++)
            {
                for (int j = i + 1; j < deviceCount; j++)
                {
                    // Pad between footprints: 2 cells normally, 1 when one device is a connector
                    // label, 0 when both are.
                    int pad = EffectivePad (_devices[i], _devices[j], 2);

                    BoolVar ijx = m.NewBoolVar ($"L_{i}_{j}");
                    BoolVar jix = m.NewBoolVar ($"R_{i}_{j}");
                    BoolVar ijy = m.NewBoolVar ($"A_{i}_{j}");
                    BoolVar jiy = m.NewBoolVar ($"B_{i}_{j}");

                    // Each literal, when true, places one device fully to one side of the other.
                    // For example, x[i]=10, w[i]=4 and pad=2 force x[j] ≥ 16.
                    m.Add (x[i] + w[i] + pad <= x[j]).OnlyEnforceIf (ijx);
                    m.Add (x[j] + w[j] + pad <= x[i]).OnlyEnforceIf (jix);
                    m.Add (y[i] + h[i] + pad <= y[j]).OnlyEnforceIf (ijy);
                    m.Add (y[j] + h[j] + pad <= y[i]).OnlyEnforceIf (jiy);

                    // At least one of the four separations must hold, which rules out any overlap.
                    m.AddBoolOr (new [] {ijx, jix, ijy, jiy});
                }
            }

			// --- Zones: their bounding boxes must not overlap.
            if (_zones.Count > 0)
            {
                List<List<int>> zIdx = [ ]; // extract indexes once
                foreach (KeyValuePair<string, List<Device>> kv in _zones)
                {
                    // Members not added through AddDevice are dropped, and zones left empty are
                    // ignored.
                    List<int> idxs = kv.Value.Select (IndexOf).Where (i => i >= 0).Distinct ().ToList ();
                    if (idxs.Count >= 1) zIdx.Add (idxs);
                }
                int zc = zIdx.Count;
                // With fewer than two non-empty zones there is no pair to separate.
                if (zc >= 2)
                {
                    IntVar[] zMinX = new IntVar[zc], zMinY = new IntVar[zc];
                    IntVar[] zMaxX = new IntVar[zc], zMaxY = new IntVar[zc];
                    for (int z = 0; z < zc; z++)
                    {
                        zMinX[z] = m.NewIntVar   (0, 1300, $"zMinX_{z}");
                        zMinY[z] = m.NewIntVar   (0, 1300, $"zMinY_{z}");
                        zMaxX[z] = m.NewIntVar   (0, 1300, $"zMaxX_{z}");
                        zMaxY[z] = m.NewIntVar   (0, 1300, $"zMaxY_{z}");
                    
                        // Bounding box over member devices.
                        List<IntVar> tx = new (), ty = new (), bx = new (), by = new ();
                        foreach (int k in zIdx[z])
                        {
                            tx.Add (x[k]);
                            ty.Add (y[k]);
                            IntVar rightEdge  = m.NewIntVar (0, 1400, $"zR_{z}_{k}");
                            IntVar bottomEdge = m.NewIntVar (0, 1400, $"zB_{z}_{k}");
                            // Right and bottom edges of each member are captured as variables and
                            // fed to the max equalities below.
                            m.Add (rightEdge  == x[k] + w[k]);
                            m.Add (bottomEdge == y[k] + h[k]);
                            bx.Add (rightEdge);
                            by.Add (bottomEdge);
                        }

                        // The min/max equalities make each box exactly tight around its members,
                        // not merely containing them.
                        m.AddMinEquality (zMinX[z], tx);
                        m.AddMinEquality (zMinY[z], ty);
                        m.AddMaxEquality (zMaxX[z], bx);
                        m.AddMaxEquality (zMaxY[z], by);
                    }

                    // Zones can't overlap.
                    for (int i = 0; i < zc; i++)
                    {
                        for (int j = i + 1; j < zc; j++)
                        {
                            BoolVar irLeft  = m.NewBoolVar ($"ZL_{i}_{j}");
                            BoolVar jrRight = m.NewBoolVar ($"ZR_{i}_{j}");
                            BoolVar iUp     = m.NewBoolVar ($"ZA_{i}_{j}");
                            BoolVar jDown   = m.NewBoolVar ($"ZB_{i}_{j}");

                            // Separated zones keep at least 2 cells between boxes. Zone i ending
                            // at 20 lets zone j start no earlier than 22 on that axis.
                            m.Add (zMaxX[i] + 2 <= zMinX[j]).OnlyEnforceIf (irLeft );
                            m.Add (zMaxX[j] + 2 <= zMinX[i]).OnlyEnforceIf (jrRight);
                            m.Add (zMaxY[i] + 2 <= zMinY[j]).OnlyEnforceIf (iUp    );
                            m.Add (zMaxY[j] + 2 <= zMinY[i]).OnlyEnforceIf (jDown  );

                            // The same four-way disjunction as device non-overlap, applied to
                            // whole zone boxes.
                            m.AddBoolOr (new []{irLeft, jrRight, iUp, jDown});
                        }
                    }
                }
            }

            // --- Minimum spacing.
			foreach ((Device a, Device b, int gap) in _spacing)
		    {
		        // Pairs naming the same device twice or a device never added are skipped. The gap
		        // applies on top of the base non-overlap, so the larger of the two wins.
		        if (deviceIndex.TryGetValue (a, out int i) && deviceIndex.TryGetValue (b, out int j) && i != j)
		        {
		            BoolVar ijx = m.NewBoolVar ($"sL_{i}_{j}");
		            BoolVar jix = m.NewBoolVar ($"sR_{i}_{j}");
		            BoolVar ijy = m.NewBoolVar ($"sA_{i}_{j}");
		            BoolVar jiy = m.NewBoolVar ($"sB_{i}_{j}");

		            // With gap 1, x[i]=10 and w[i]=4, choosing ijx forces x[j] ≥ 15.
		            m.Add (x[i] + w[i] + gap <= x[j]).OnlyEnforceIf (ijx);
		            m.Add (x[j] + w[j] + gap <= x[i]).OnlyEnforceIf (jix);
		            m.Add (y[i] + h[i] + gap <= y[j]).OnlyEnforceIf (ijy);
		            m.Add (y[j] + h[j] + gap <= y[i]).OnlyEnforceIf (jiy);

		            m.AddBoolOr (new [] { ijx, jix, ijy, jiy });
		        }
		    }

			// --- Relative ordering rules.
			foreach ((Device a, Device b, LayoutDirection dir) in _relative)
			{
			    // Pairs naming the same device twice or an unknown device are skipped.
			    if (deviceIndex.TryGetValue (a, out int i) && deviceIndex.TryGetValue (b, out int j) && i != j)
			    {
			        switch (dir)
			        {
			            // Edges may touch under this constraint; the non-overlap pad above still
			            // adds its gap.
			            case LayoutDirection.LeftToRight:  m.Add (x[i] + w[i] <= x[j]); break;
			            case LayoutDirection.RightToLeft:  m.Add (x[j] + w[j] <= x[i]); break;
			            case LayoutDirection.TopToBottom:  m.Add (y[i] + h[i] <= y[j]); break;
			            case LayoutDirection.BottomToTop:  m.Add (y[j] + h[j] <= y[i]); break;
			        }
			    }
			}

			// --- Alignment.
			foreach ((IReadOnlyList<Device> g, Align k) in _align)
			{
			    // g[0] is the reference. If it was never added the whole group is skipped, while
			    // other unknown members are skipped one by one.
			    if (g.Count >= 2 && deviceIndex.TryGetValue (g[0], out int i0))
			    {
			        foreach (Device nx in g.Skip (1))
			        {
			            if (deviceIndex.TryGetValue (nx, out int i))
			            {
			                switch (k)
			                {
			                    // Centres are compared doubled so everything stays in integers.
			                    // y=10, h=4 gives 24, and y=11, h=2 also gives 24, so both centres
			                    // lie at 12.
			                    case Align.SameRow: m.Add (2 * y[i] + h[i] == 2 * y[i0] + h[i0]); break;
			                    // Every value other than SameRow aligns centres on the x axis.
			                    default           : m.Add (2 * x[i] + w[i] == 2 * x[i0] + w[i0]); break;
			                }
			            }
			        }
			    }
			}

        // --- Pin sides.
			foreach ((DevicePin pin, Side side) in _pinSide)
			{
			    // Returns the binding created up front. Null means the pin cannot be placed, and
			    // its demand is dropped.
			    PinVarBinding binding = GetPinBinding (pin);
			    if (binding != null)
			    {
			        // Uses the device's footprint edges, so a West pin must sit exactly on the
			        // left edge x.
			        AddSideConstraint (m, side, binding.Px, binding.Py, x[binding.DeviceIndex], y[binding.DeviceIndex], w[binding.DeviceIndex], h[binding.DeviceIndex]);
			    }
			}

			// --- Manhattan wire length per net, with a bonus for straight wires.
			List<IntVar> wireLengths = [ ];
		    List<BoolVar> straightBonuses = [ ];
		    int nc = 0;

			foreach ((DevicePin pa, DevicePin pb) in _nets)
		    {
		        PinVarBinding bba = GetPinBinding (pa);
		        PinVarBinding bbb = GetPinBinding (pb);

		        // A net is skipped when either pin has no binding, so it adds neither length nor
		        // bonus.
		        if (bba != null && bbb != null)
		        {
		            IntVar dx = m.NewIntVar (0, 1300, $"dx_{nc}");
		            IntVar dy = m.NewIntVar (0, 1300, $"dy_{nc}");

		            // dx and dy are only bounded from below by the absolute differences.
		            // Minimizing the objective pulls them down to equality.
		            m.Add (dx >= bba.Px - bbb.Px);
		            m.Add (dx >= bbb.Px - bba.Px);
		            m.Add (dy >= bba.Py - bbb.Py);
		            m.Add (dy >= bbb.Py - bba.Py);

		            IntVar L = m.NewIntVar (0, 2600, $"L_{nc}");
		            // Manhattan length: pins at (3, 5) and (10, 9) give 7 + 4 = 11.
		            m.Add (L == dx + dy);
		            wireLengths.Add (L);

		            BoolVar alignedH = m.NewBoolVar ($"alignedH_{nc}");
		            BoolVar alignedV = m.NewBoolVar ($"alignedV_{nc}");

		            // Both directions are reified, so alignedH is true exactly when dy is 0, and
		            // alignedV exactly when dx is 0.
		            m.Add (dy == 0).OnlyEnforceIf (alignedH);
		            m.Add (dy != 0).OnlyEnforceIf (alignedH.Not ());
		            m.Add (dx == 0).OnlyEnforceIf (alignedV);
		            m.Add (dx != 0).OnlyEnforceIf (alignedV.Not ());

		            // bonus true iff (aligned in row OR aligned in column)
		            BoolVar bonus = m.NewBoolVar ($"bonus_{nc}");
		            // These two lines make bonus equal to alignedH OR alignedV.
		            m.AddBoolOr  (new [] { alignedH, alignedV}).OnlyEnforceIf (bonus);
		            m.AddBoolAnd (new [] { alignedH.Not (), alignedV.Not ()}).OnlyEnforceIf (bonus.Not ());
		            straightBonuses.Add (bonus);
		            nc++;
		        }
		    }

        // --- Overall layout extent.
            IntVar maxX = m.NewIntVar (0, 1400, "maxX");
            IntVar maxY = m.NewIntVar (0, 1400, "maxY");
            // maxX and maxY are only bounded from below, so minimizing drives them to the
            // rightmost and lowest footprint edges.
            for (int i = 0; i < deviceCount; i++)
            {
                m.Add (maxX >= x[i] + w[i]);
                m.Add (maxY >= y[i] + h[i]);
            }

            // --- Objective: small extent, short and straight wires, few flips.
            IEnumerable<LinearExpr> flipPenalties = Enumerable.Range (0, deviceCount).SelectMany (i => (new LinearExpr[] { hFlip[i] * 2, vFlip[i] * 2 }));
            // Objective = maxX + maxY + Σ wire lengths − 5 per straight wire + flip costs. A
            // straight wire of length 6 therefore adds only 1, so a straight wire up to 5 cells
            // longer still scores better than a bent one.
            LinearExpr objective = LinearExpr.Sum (new LinearExpr [] { 1 * maxX, 1 * maxY, }.Concat (wireLengths).Concat (straightBonuses.Select (b => -5 * b)).Concat (flipPenalties));
            m.Minimize (objective);

            // The solver stops after 10 seconds and uses one search worker per logical processor.
            CpSolver      s     = new () { StringParameters = $"max_time_in_seconds:10,num_search_workers:{Environment.ProcessorCount}" };
            CpSolverStatus st = s.Solve (m);
            // A Feasible status is accepted, so a layout found before the time limit may not be
            // optimal.
            if (st != CpSolverStatus.Optimal && st != CpSolverStatus.Feasible)
            {
                return Status.Error;
            }

            // --- Apply solution
            for (int i = 0; i < deviceCount; i++)
            {
                Device d = _devices[i];
                // Devices are appended to the circuit's list and linked back to it.
                circuit.Devices.Add (d);
                d.Circuit = circuit;

                // The device reaches its solved unrotated position by moving by the difference
                // from its current one. The move comes before the flips, the same order
                // CloneForLutSampling used when sampling.
                PointI pv = new ((int) s.Value (ux[i]), (int) s.Value (uy[i]));
                d.Move (pv - d.PositionUnrotated);

                // Sampling set each flip to an absolute state, so a flip value of 1 means flipped
                // and the device is flipped only when its current state differs.
                if (d.HorizontallyFlipped != (s.Value (hFlip[i]) == 1)) d.HorizontalFlip ();
                if (d.VerticallyFlipped   != (s.Value (vFlip[i]) == 1)) d.VerticalFlip ();
            }

            
            
            // Add connections in a deterministic order: aligned and short wires first.
            foreach ((DevicePin pinA, DevicePin pinB) in _nets.OrderBy (net =>
            {
                var (pinA, pinB) = net;

                // Positions are read after the devices were moved and flipped, so they are final
                // coordinates.
                bool aligned = pinA.Position.X == pinB.Position.X || pinA.Position.Y == pinB.Position.Y;
                int  dist    = Math.Abs (pinA.Position.X - pinB.Position.X) + Math.Abs (pinA.Position.Y - pinB.Position.Y);
                // OrderBy is stable: aligned pairs come first, then shorter ones, and equal keys
                // keep the order in which they were requested.
                return (aligned ? 0 : 1, dist);
            }))
            {
                // Only pin coordinates are passed, not the pin objects.
                circuit.AddConnection (pinA.Position, pinB.Position);
            }
            
            return Status.OK;
        }

        /// <summary>
        /// Enumerates 4 flip states × 2 x-parities × 2 y-parities = 16 samples per device. Each
        /// sample records the footprint shift and size plus every pin's offset, and repeated rows
        /// are then dropped.
        /// </summary>
        private static DeviceGeometryLut BuildDeviceGeometryLut (Device device)
        {
            List<long[]> geomAll = [ ];
            Dictionary<int, List<long[]>> pinsByIndex = [ ];
            // Every pin index gets a list up front, so the inner loop can append without checks.
            for (int pinIndex = 0; pinIndex < device.Pins.Count; pinIndex++)
            {
                pinsByIndex[pinIndex] = [ ];
            }

            for (int flipState = 0; flipState < 4; flipState++)
            {
                for (int h = 0; h <= 1; h++)
                {
                    for (int v = 0; v <= 1; v++)
                    {
                        Device variant = CloneForLutSampling (device, flipState, h, v);
                        // Offset from the unrotated position to the footprint's top-left corner.
                        // For example, position x 1 with footprint left 0 gives shiftX = −1.
                        int shiftX = variant.Footprint.Left - variant.PositionUnrotated.X;
                        int shiftY = variant.Footprint.Top  - variant.PositionUnrotated.Y;

                        geomAll.Add ([ flipState, h, v, shiftX, shiftY,
                            variant.Footprint.Width,
                            variant.Footprint.Height ]);

                        for (int pinIndex = 0; pinIndex < variant.Pins.Count; pinIndex++)
                        {
                            DevicePin pin = variant.Pins[pinIndex];
                            // Offsets are relative to the footprint corner, matching how Solve
                            // adds them to x and y.
                            int pinOffX = pin.Position.X - variant.Footprint.Left;
                            int pinOffY = pin.Position.Y - variant.Footprint.Top;

                            pinsByIndex[pinIndex].Add ([ flipState, h, v, pinOffX, pinOffY ]);
                        }
                    }
                }
            }

            // Deduplication shrinks the tables; a repeated row would add nothing to the allowed
            // assignments.
            return new ()
            {
                GeometryTuples = DeduplicateTuples (geomAll),
                PinTuples = pinsByIndex.ToDictionary (kv => kv.Key, kv => DeduplicateTuples (kv.Value))
            };
        }

        /// <summary>
        /// Produces a copy with the source's position, rotation and flips, and moves it so its
        /// unrotated position is (parX, parY). It then sets absolute flip states from the bits of
        /// state.
        /// </summary>
        private static Device CloneForLutSampling (Device source, int state, int parX, int parY)
        {
            Device clone = source.Copy () as Device ?? throw new InvalidOperationException ($"Failed to clone device '{source.LibraryItemName}'.");
            // Aligns the copy's position and rotation angle with the source by moving and turning
            // it by the differences.
            clone.Move (source.PositionUnrotated - clone.PositionUnrotated, source.RotationAngle - clone.RotationAngle);

            // Flips are matched to the source before the parity move, so the sample starts from
            // the source's current pose.
            if (clone.HorizontallyFlipped != source.HorizontallyFlipped)
            {
                clone.HorizontalFlip ();
            }

            if (clone.VerticallyFlipped != source.VerticallyFlipped)
            {
                clone.VerticalFlip ();
            }

            // parX and parY are 0 or 1, so the sample sits at one of the four grid parities at the
            // origin cell.
            clone.Move (new PointI (parX, parY) - clone.PositionUnrotated);

            // Bit 0 selects horizontal flip and bit 1 vertical, mirroring state = hFlip + 2 *
            // vFlip in Solve.
            bool wantH = (state & 1) != 0;
            bool wantV = (state & 2) != 0;

            if (clone.HorizontallyFlipped != wantH) clone.HorizontalFlip ();
            if (clone.VerticallyFlipped != wantV) clone.VerticalFlip ();

            return clone;
        }

        /// <summary>
        /// Keeps the first occurrence of each tuple, keyed by its comma-joined values:
        /// [0,1,0,-1,0,4,2] becomes "0,1,0,-1,0,4,2".
        /// </summary>
        private static List<long[]> DeduplicateTuples (IEnumerable<long[]> tuples)
        {
            HashSet<string> seen = new (StringComparer.Ordinal);
            List<long[]> unique  = new ();
            foreach (long[] tuple in tuples)
            {
                string key = string.Join (",", tuple);
                if (seen.Add (key))
                {
                    unique.Add (tuple);
                }
            }
            return unique;
        }

        private static Domain BuildDomain (IEnumerable<long> values)
        {
            // Removes duplicates and sorts the values before building the domain of allowed
            // values.
            return Domain.FromValues (values.Distinct ().OrderBy (v => v).ToArray ());
        }

		// --- Side constraint: the pin lies on the given edge of its device's footprint.
		static void AddSideConstraint (CpModel m, Side side, IntVar px, IntVar py, IntVar x0, IntVar y0, LinearExpr w, LinearExpr h)
		{
		    // y grows downward, so North is the top edge y0 and South is y0 + h.
		    switch (side)
		    {
		        case Side.West  : m.Add (px ==        x0    ); break;
		        case Side.East  : m.Add (px ==        x0 + w); break;
		        case Side.North : m.Add (py ==        y0    ); break;
		        case Side.South : m.Add (py ==        y0 + h); break;
		    }
		}

		// --- Connector-label pads.
        static int EffectivePad (Device a, Device b, int fallback)
        {
            // If either device is missing, fallback.
            if (a == null || b == null)
            {
                return fallback;
            }

            // Connector labels get smaller pads, so they can sit close to, or on the same cell as,
            // each other.
            bool aAnchor = IsConnectorLabel (a);
            bool bAnchor = IsConnectorLabel (b);

            // both are connector labels ⇒ pad = 0
            if (aAnchor &&  bAnchor)
            {
                return 0; // allow exact same cell
            }

            // only one is a connector label
            if (aAnchor || ( bAnchor))
            {
                return Math.Max (0, fallback - 1); // one‑cell margin
            }

            return fallback;
        }

        static bool IsConnectorLabel (Device d)
        {
            if (d is null)
            {
                return false;
            }

            // Decided solely by the model type.
            return d.ModelType == ModelType.ConnectorLabel;
        }

		// --- Devices with these keywords in their library name may not be flipped.
		static bool ShouldNotFlip (Device d)
			{
			    // A null device may be flipped. A null library name is treated as empty, which
			    // matches neither keyword.
			    if (d == null)
			    {
			        return false;
			    }

			    bool HasKeyword (string s)
			    {
			        return (s.IndexOf ("Ground"    , StringComparison.OrdinalIgnoreCase) >= 0
			             || s.IndexOf ("Comparator", StringComparison.OrdinalIgnoreCase) >= 0);
			    }

			    return HasKeyword (d.LibraryItemName ?? string.Empty);
			}

		#endregion
		}
}
