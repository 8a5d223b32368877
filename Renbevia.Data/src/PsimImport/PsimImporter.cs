using Renbevia.Data.Analysis;
using static Renbevia.Data.PsimImport.PsimImportHelper;

namespace Renbevia.Data.PsimImport
{
    /// <summary>
    /// Imports a PSIM schematic exported as XML into a Circuit. Each component is mapped through
    /// PsimRenbeviaDictionary.json to a Renbevia device, placed, given its parameter values and
    /// joined to the wires drawn and to the other pins of its PSIM node (with a converter between
    /// control and electrical pins). A subcircuit becomes a Subcircuit whose ports are pin
    /// devices; a parameter file becomes circuit variables.
    /// </summary>
    public static class PsimImporter
    {
        /// <summary>
        /// PSIM coordinates per sketch grid unit: PSIM draws on a grid of 10.
        /// </summary>
        public const int schematic_scale = 10;

        // PSIM passive branches: Renbevia has no resistor or inductor device.
        private static readonly HashSet<string> notManagedTypes = new() { "R", "L", "RL", "RLC", "R3", "L3", "RL3", "RLC3" };

        public static bool IsNotManagedType(string psimType) => notManagedTypes.Contains(psimType);

        /// <summary>
        /// The imported circuit, or null when the file or the mapping dictionary cannot be read;
        /// either way errorsAndWarnings says what was skipped or failed.
        /// </summary>
        public static Circuit ImportPsimSchematic(string xml_path, out List<ErrorOrWarning> errorsAndWarnings)
        {
            errorsAndWarnings = new List<ErrorOrWarning>();
            PsimSchematic schematic = ExtractDataFromPsimXmlFile(xml_path, errorsAndWarnings);
            Json_Import_Object dictionary = schematic == null ? null : ExtractPsimRenbeviaJsonFile(errorsAndWarnings);
            if (dictionary == null)
                return null;
            var circuit = new Circuit { Name = Path.GetFileNameWithoutExtension(xml_path) };
            ImportCircuit(circuit, schematic.CCircuit ?? new CCircuit(), dictionary, Path.GetDirectoryName(Path.GetFullPath(xml_path)), errorsAndWarnings);
            return circuit;
        }

        private static Dictionary<DevicePin, PinProperties> ImportCircuit(Circuit circuit, CCircuit cCircuit, Json_Import_Object dictionary, string folder, List<ErrorOrWarning> errors)
        {
            var pins = new Dictionary<DevicePin, PinProperties>();
            cCircuit.Wires ??= new();
            cCircuit.Ports ??= new();
            using var parser = new Parser();
            foreach (PsimComponent component in (cCircuit.Components ?? new()).Concat(cCircuit.SubCircuits ?? new()))
            {
                component.CNodes ??= new();
                component.Params ??= new();
                if (component.Type == ".FILE" || component.Type == "FILE")
                {
                    var variables = new Dictionary<string, string>();
                    ProcessParameterFile(Path.Combine(folder, component.File ?? ""), variables, errors);
                    foreach (var (name, value) in variables)
                        circuit.Variables.Add(new Variable { Name = name, Value = value });
                    continue;
                }
                var notImported = new ErrorOrWarning { Code = ErrorOrWarningCode.PsimImportDeviceNotImported, Status = Status.Warning, DeviceOrConnectorName = component.Name };
                ErrorOrWarning warning = notImported;
                if (component.CNodes.Count == 0 || !CheckIfDeviceTypeIsImportable(component, out warning))
                {
                    if (warning != null)
                        errors.Add(warning);
                    continue;
                }
                renbevia_components rules = FindRenbeviaComponentFromPsimType(dictionary, component.Type) is { } found ? CheckHybridComponents(dictionary, component, found)
                    : FindRenbeviaSubcircuitFromPsimType(dictionary, component.Type) is { } sub ? CheckHybridComponents(dictionary, component, sub) : null;
                Device device = component is PsimSubcircuit subcircuit ? ImportSubcircuit(subcircuit, dictionary, folder, errors)
                    : rules == null ? null : Device.CreateDeviceFromName(rules.renbevia_type);
                if (device != null)
                {
                    device.Name.UserValue = component.Name;
                    device = CreateTheRenbeviaDevice(circuit, device, component, rules ?? new renbevia_components());
                }
                if (device == null)
                {
                    errors.Add(notImported);
                    continue;
                }
                var parameters = device.GetNamedParameters();
                foreach (var (name, rule) in rules?.parameters ?? new())
                {
                    // A formula the parser cannot reduce keeps the component's values written in,
                    // so it may still name circuit variables.
                    string text = component.Params.Aggregate(rule.formula, (formula, param) => formula.Replace(param.Name, param.Value));
                    if (parameters.TryGetValue(name, out ParameterBase parameter) && (TryParseRenbeviaParameter(component, parser, rule, out string value) || (value = text) != rule.formula))
                        parameter.UserValue = value;
                }
                for (int i = 0; i < component.CNodes.Count; i++)
                {
                    CNode node = component.CNodes[i];
                    int index = rules?.pins != null && i < rules.pins.Count ? rules.pins[i] : i;
                    DevicePin pin = component is PsimSubcircuit ? device.Pins.FirstOrDefault(p => p.Name == node.NodeName) : device.Pins.ElementAtOrDefault(index);
                    if (pin != null)
                        pins[pin] = new PinProperties
                        {
                            location = node.X == null || node.Y == null ? pin.Position : new PointI(NewCoordinates(int.Parse(node.X)), NewCoordinates(int.Parse(node.Y))),
                            psim_node = NodeOf(node)
                        };
                }
            }
            CreateTheWireSketch(circuit, cCircuit, errors);
            foreach (var (pin, properties) in pins)
                if (pin.Position != properties.location)
                    circuit.AddConnection(pin, properties.location);
            foreach (List<DevicePin> net in SortedByPinNodeName(pins).Values)
                foreach (DevicePin pin in net.Skip(1).Where(p => !circuit.GetPinsConnectedTo(net[0]).Contains(p)))
                {
                    bool mixed = pin.Type != net[0].Type && (pin.Type == SignalType.Electrical || net[0].Type == SignalType.Electrical);
                    if (mixed ? !TryToFixConnectionIssueUsingConverter(circuit, pin, net[0], out _) : circuit.AddConnection(net[0], pin) == null)
                        errors.Add(new ErrorOrWarning { Code = ErrorOrWarningCode.PsimImportConnectorNotCreated, Status = Status.Warning, DeviceOrConnectorName = pin.Device.Name.UserValue });
                }
            return pins;
        }

        /// <summary>
        /// The subcircuit's own circuit becomes the definition; each of its nodes gets a pin device
        /// joined to the inner pin on the node of the port of the same name.
        /// </summary>
        private static Subcircuit ImportSubcircuit(PsimSubcircuit subcircuit, Json_Import_Object dictionary, string folder, List<ErrorOrWarning> errors)
        {
            var definition = new Circuit { Name = Path.GetFileNameWithoutExtension(subcircuit.File) ?? subcircuit.Name };
            CCircuit inner = subcircuit.CCircuit ?? new CCircuit();
            var pins = ImportCircuit(definition, inner, dictionary, folder, errors);
            foreach (CNode node in subcircuit.CNodes)
            {
                Port port = inner.Ports.Find(p => p.Name == node.NodeName);
                DevicePin pin = pins.FirstOrDefault(e => port?.CNodes?.Any(n => NodeOf(n) == e.Value.psim_node) == true).Key;
                if (pin != null)
                    CreateTheSubcircuitPort(definition, node, pin, inner);
            }
            return new Subcircuit(definition);
        }

        private static int NodeOf(CNode node) => int.TryParse(node.NodeId, out int id) ? id : node.Value;

        // The mapping dictionary PsimRenbeviaDictionary.json, one class per object kind.
        public class Json_Import_Object
        {
            public List<psim_library> libraries { get; set; } = new();
        }

        public class psim_library
        {
            public List<components_with_no_change> components_with_no_change { get; set; }
            public List<components_using_subcircuit> components_using_subcircuit { get; set; }
        }

        /// <summary>
        /// How a PSIM part becomes a Renbevia device: its library item name, the turn and flips
        /// added to the PSIM ones, the device pin index of each PSIM node (in node order; by
        /// default the same index) and the device parameters with their formulas.
        /// </summary>
        public class renbevia_components
        {
            public string renbevia_type { get; set; }
            public coord_offset coord { get; set; } = new();
            public List<int> pins { get; set; }
            public Dictionary<string, renbevia_parameters> parameters { get; set; }
        }

        /// <summary>
        /// A PSIM type and, when it also appears in control or mechanical circuits, the suffixes of
        /// its alternative entries (type + "_Control", type + "_Mechanical").
        /// </summary>
        public class components_with_no_change : renbevia_components
        {
            public string psim_type { get; set; }
            public List<string> has_device_alternative { get; set; }
        }

        /// <summary>
        /// Like the above, but the node whose circuit type picks the alternative is pin_to_check.
        /// </summary>
        public class components_using_subcircuit : components_with_no_change
        {
            public int pin_to_check { get; set; }
        }

        public class coord_offset
        {
            public int renbevia_rotation_offset_clockwise_in_degree { get; set; }
            public flip_offset renbevia_flip_offset { get; set; } = new();
        }

        public class flip_offset
        {
            public bool horizontal_offset { get; set; }
            public bool vertical_offset { get; set; }
        }

        /// <summary>
        /// type "string_parameter" takes the formula as it is; otherwise it is evaluated, with the
        /// PSIM parameter names replaced by their values.
        /// </summary>
        public class renbevia_parameters
        {
            public string type { get; set; }
            public string formula { get; set; }
        }

        /// <summary>
        /// Where a device pin sits in PSIM (in sketch units) and its PSIM node number.
        /// </summary>
        public class PinProperties
        {
            public PointI location { get; set; }
            public int psim_node { get; set; }
        }
    }
}
