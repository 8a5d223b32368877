using Renbevia.Data.Model.Electrical.Semiconductors;
using Renbevia.Data.Thermal;
using System.Text;

namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// Static helpers that turn devices, connectors and subcircuit paths into string ids and
    /// readable names; "0" is always the ground node id.
    /// </summary>
    public static class Helper
    {
        public static bool IsConnectorLabel(Device d) =>
            d.ModelType == ModelType.ConnectorLabel && !d.Disabled;

        public static bool IsGroundOrConnectorLabel(Device d) =>
            IsGround(d) || IsConnectorLabel(d);

        /// <summary>
        /// With a destination guid the id is "guid:instanceId", so equal instance ids inside
        /// different circuits stay distinct.
        /// </summary>
        public static string ID(Device device, string? circuitDestinationGuid = null)
        {
            if (circuitDestinationGuid != null)
            {
                return $"{circuitDestinationGuid}{':'}{device.InstanceID}";
            }
            return device.InstanceID.ToString();
        }

        /// <summary>
        /// Produce a terminal id for a connector
        /// </summary>
        /// <remarks>In an earlier version we considered a connector without connector label as "unconnected".
        /// This is not inherently required, if all terminals get their own ids by the connection context.</remarks>
        public static string ID(Connector connector)
        {
            // Ground wins over any label on the same connector, so a grounded connector always
            // maps to "0".
            if (connector.IsGroundConductor())
                return "0"; // ground

            // but connector is connected to label?
            if (connector.ConnectorLabel(out _, out var labelName) is { } id)
                return id;

            // Fallback when neither ground nor label applies: the connector's own id keeps
            // unlabelled connectors distinct from one another.
            return connector.Id.ToString();
        }

        public static bool IsGround(Device d) =>
            !d.Disabled && d.ModelType == ModelType.GroundType;

        /// <summary>
        /// Matches by name against the pin devices of the subcircuit definition; returns null when
        /// no pin device has that name, and the first match wins on duplicates.
        /// </summary>
        public static string? SubcircuitPinId(Subcircuit subcircuit, DevicePin pin)
        {
            foreach (var d in subcircuit.Definition.Devices)
            {
                if (d is ISubcircuitDevicePin && d.Name == pin.Name)
                {
                    return ID(d);
                }
            }
            return null;
        }

        /// <summary>
        /// Solve one single node: Determine the id that should be used for a device pin in a net.
        /// Within the net, any pin that connects to ground, connector label, or two gyrator terminals are
        /// part of this single connection/node.
        /// </summary>
        public static string SingleConnectionID(Circuit circuit, DevicePin pin, List<DevicePin> connectedPins)
        {
            // Order matters: the pin's own device is checked first, then its neighbours, so a
            // ground or label on the pin itself decides before any connected device.
            if (IsGround(pin.Device))
                return "0"; // node connected to ground

            if (IsConnectorLabel(pin.Device))
            {
                // Labels are compared after trimming, so "N1" and " N1 " name the same node.
                string labelId = pin.Device.Name.UserValue.Trim();
                // A label whose any instance touches ground collapses to "0", so every pin on that
                // label joins the ground node.
                if (IsLabelConnectedToGround(circuit, labelId))
                    return "0"; // treat as ground
                return labelId;
            }

            // Any grounded neighbour makes the whole node ground, even when a label is also
            // present.
            if (connectedPins.Any(p => IsGround(p.Device)))
                return "0"; // node connected to ground

            // Only the first label found among the neighbours names the node; other labels on the
            // same net are ignored here.
            var connectedLabelPin = connectedPins.FirstOrDefault(p => IsConnectorLabel(p.Device));
            if (connectedLabelPin != null)
            {
                string labelId = connectedLabelPin.Device.Name.UserValue.Trim();
                if (IsLabelConnectedToGround(circuit, labelId))
                    return "0"; // treat as ground
                return labelId;
            }

            // Multi-pin connection: construct byte-identical id of old NodeNumbering.GetConnectionIDs:
            // key = firstConn.GetStringID() + ":" + firstPin.Name + "_<l.GetStringID() + ":" + location.Name for each remaining l>"
            var id = ID(pin.Device) + ":" + pin.Name + "_";
            // With an empty list the id ends in a bare "_", e.g. "dev:p1_"; with one neighbour it
            // reads "dev:p1__other:p2" because each entry adds its own leading "_".
            foreach (var location in connectedPins)
            {
                if (IsGround(location.Device))
                    return "0"; // node connected to ground

                // Mirrors old NodeNumbering.GetConnectionIDs loop, which returned the connector-label
                // name immediately when encountered within a multi-pin connection.
                if (IsConnectorLabel(location.Device))
                    return location.Device.Name.UserValue.Trim();

                // Entries are appended in list order, so the same net gives the same id only if
                // connectedPins keeps a stable order.
                id += "_" + ID(location.Device) + ":" + location.Name;
            }
            return id;
        }

        /// <summary>
        /// Scans every enabled label with this trimmed name, since a label counts as grounded if
        /// any instance sits on a ground conductor or next to a ground device.
        /// </summary>
        static bool IsLabelConnectedToGround(Circuit circuit, string labelName)
        {
            var labelDevices = circuit.Devices
                .Where(d => IsConnectorLabel(d) && d.Name.UserValue.Trim() == labelName)
                .ToList();

            foreach (var ld in labelDevices)
            {
                // Only the first pin of a label device is inspected; labels without pins are
                // skipped.
                if (ld.Pins.Count == 0) continue;
                var pin = ld.Pins[0];
                if (pin == null) continue;
                var connector = circuit.GetConnectorConnectedTo(pin);
                if (connector != null && connector.IsGroundConductor())
                    return true;

                var connectedPins = circuit.GetPinsConnectedTo(pin).OfType<DevicePin>();
                if (connectedPins.Any(p => IsGround(p.Device)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Walks a colon-separated path of instance GUIDs down through nested subcircuits and
        /// builds "Sub1:Sub2:Leaf"; throws on an empty or whitespace path.
        /// </summary>
        public static string? GetObjectNameFromSubcircuitPath(Circuit circuit, string? path)
        {
            if (string.IsNullOrWhiteSpace(path))
            throw new ArgumentException("Path cannot be empty.", nameof(path));
           
            string[] segments = path.Split(':');
            var allNames = new StringBuilder();
            int i = 0;

            // ---- Parse intermediate subcircuit instances -----------------------------------------
            while (i < segments.Length - 1)
            {
                // Accept only genuine '{GUID}' prefixes; ignore Mermaid IDs (a1.1, …)
                var instanceGuid = SubcircuitParallelHelper.TryParseGuidWithSuffix(segments[i]);
                // A non-GUID segment ends the walk early and returns only the names gathered so
                // far, which may be an empty string.
                if (instanceGuid is null)
                    return allNames.ToString();

                Device instanceDevice = circuit.Devices.FirstOrDefault(d => d.InstanceID == instanceGuid)
                    ??  throw new Exception($"Device {instanceGuid} not found in circuit {circuit.Name}");

                if (instanceDevice is Subcircuit sc)
                {
                    allNames.Append(sc.Name).Append(':');
                    // Later segments are looked up inside the definition of this subcircuit, so
                    // each segment must belong to the circuit reached by the ones before it.
                    circuit = sc.Definition;
                    ++i;
                    continue;
                }

                // Sub-circuit-in-solver placeholders (parallel circuits) can appear in the path
                // without a concrete Subcircuit wrapper any more.  Treat them as *leaf* devices.
                // Some devices (e.g. piecewise linear diodes/mosfets) have multiple current signals per device.
                // In these cases the path contains an extra segment inside parentheses.  Example:
                // "{GUID}:CurrentScope_D1:{GUID}(CurrentScope_D1:{GUID}_CurrentScope)"
                if (instanceDevice.SubcircuitInSolver)
                {
                    // Only piecewise linear diodes and mosfets get the last segment in
                    // parentheses, which tells apart their several current signals.
                    var signalIndexPostFix = NeedsLeafSuffix(instanceDevice)
                        ? " (" + segments[^1] + ")"
                        : string.Empty;

                    return allNames.ToString() + instanceDevice.Name + signalIndexPostFix;
                }

                throw new Exception(
                    $"Sub-circuit instance not found! (Path: {path}, Name: {instanceDevice.Name}, " +
                    $"ModelType: {instanceDevice.ModelType}, Type: {instanceDevice.GetType()})");
            }

            // ---- Resolve the *leaf* segment -------------------------------------------------------
            // The leaf may be:
            //   • a normal device GUID  (e.g. "...:{1e3d4610-…}")
            //   • a connector  GUID     (e.g. "...:{a7b1c7a8-…}")
            var leafGuid = ParseLastGuid(segments.Last());

            // Device and connector names get the subcircuit prefix; a thermal data name is
            // returned without it.
            var prefix = allNames.ToString();

            // Priority #1 – Device
            var device = circuit.Devices.FirstOrDefault(d => d.InstanceID == leafGuid);
            if (device != null)
                return prefix + device.Name;

            // Priority #2 – Connector
            var connector = circuit.Connectors.FirstOrDefault(c => c.Id == leafGuid);
            if (connector != null)
                return prefix + connector.Name;

            var thermalData = Thermal.ThermalDataPool.Instance.FindThermalDataByID(leafGuid);
            if (thermalData != null)
                return thermalData.Name;

            throw new Exception("Object not found!");
        }

        /// <summary>Returns true for multicurrent-capable devices.  Used by path naming.</summary>
        static bool NeedsLeafSuffix(Device d) =>
            d is PiecewiseLinearDiode or PiecewiseLinearMosfet;

        /// <summary>Parses the GUID of the leaf segment; throws if the segment is malformed.</summary>
        static Guid ParseLastGuid(string raw)
        {
            // Strips "_CurrentScope" before parsing, so current-scope leaf segments resolve to the
            // GUID of their device.
            var g = SubcircuitParallelHelper.TryParseGuidWithSuffix(raw.Replace("_CurrentScope", ""));
            return g ?? throw new Exception("Malformed GUID segment: " + raw);
        }
       
        public static string BoolToString(bool value)=> value ? "1" : "0";

        /// <summary>
        /// Walks the base type chain and compares open generic definitions, so List&lt;int&gt;
        /// matches typeof(List&lt;&gt;); the walk stops at object.
        /// </summary>
        public static bool IsSubclassOfGenericType(Type type_to_check, Type generic_type)
        {
            while (type_to_check != null && type_to_check != typeof(object))
            {
                Type cur = type_to_check.IsGenericType ? type_to_check.GetGenericTypeDefinition() : type_to_check;
                if(generic_type == cur)
                {
                    return true;
                }
                type_to_check = type_to_check.BaseType!;
            }
            return false;
        }
    }
}
