/*
 * Tests the import of PSIM XML schematics. Each test writes a small schematic into its own temp
 * folder, imports it, and checks the devices, connections and variables that result, along with
 * the errors or warnings reported. The helpers build the PSIM elements as XML text: nodes with an
 * id and a position, components with parameters and a placement, and single-segment wires. Dispose
 * removes the folder and the cleaned copy the importer leaves in the temp folder.
 */
using Renbevia.Data;
using Renbevia.Data.Model.Control.Sources;
using Renbevia.Data.Model.Electrical.RLC;
using Renbevia.Data.Model.Electrical.Sources;
using Renbevia.Data.Model.Electrical.Switches;
using Renbevia.Data.Model.Pins;
using Renbevia.Data.PsimImport;
using Xunit;

namespace Renbevia.Tests.Data
{
    public class PsimImportTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own new folder, and the folder's name also names the
        /// schematic file.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("psim").FullName;

        // The importer's cleaned copy goes to the temp folder under the schematic's file name.
        string Name => Path.GetFileName(dir) + ".xml";

        public void Dispose()
        {
            Directory.Delete(dir, true);
            File.Delete(Path.Combine(Path.GetTempPath(), Name));
        }

        /// <summary>
        /// A node's element text is its id. Extra attributes such as CircuitType or NodeName are
        /// inserted as given.
        /// </summary>
        static string Node(int id, int x, int y, string attributes = "") => $"<CNode NodeId=\"{id}\" X=\"{x}\" Y=\"{y}\" {attributes}>{id}</CNode>";

        /// <summary>
        /// Flip is left empty. Direction is the rotation the imported device is expected to keep,
        /// as C1's 90 shows.
        /// </summary>
        static string Part(string type, string name, int x, int y, int direction, string content) =>
            $"<Component Type=\"{type}\" Name=\"{name}\">{content}<Coord Page=\"0\" X=\"{x}\" Y=\"{y}\" Direction=\"{direction}\" Flip=\"\"/></Component>";

        /// <summary>
        /// Each wire has one segment, and its NodeId matches the node ids of the component pins it
        /// joins.
        /// </summary>
        static string Wire(int id, int x1, int y1, int x2, int y2) =>
            $"<Wire NodeId=\"{id}\" SegCount=\"1\"><Segment Page=\"0\" X1=\"{x1}\" Y1=\"{y1}\" X2=\"{x2}\" Y2=\"{y2}\"/></Wire>";

        // A 48 V source, a switch and a 100 uF capacitor in a loop, as PSIM would draw them.
        static readonly string Loop =
            Part("VDC", "V1", 100, 150, 0, Node(1, 100, 110) + Node(3, 100, 190) + "<Param Name=\"Amplitude\">48</Param>") +
            Part("SSWI", "S1", 200, 100, 0, Node(1, 170, 100) + Node(2, 230, 100)) +
            Part("C", "C1", 300, 150, 90, Node(2, 300, 120) + Node(3, 300, 180) + "<Param Name=\"Capacitance\">100u</Param>") +
            Wire(1, 100, 110, 170, 100) + Wire(2, 230, 100, 300, 120) + Wire(3, 100, 190, 300, 180);

        string Save(string circuit, string rootAttributes = "")
        {
            // The circuit text is wrapped in a PsimSchematic root with one CCircuit element, plus
            // any extra root attributes, and written under the folder's name.
            string path = Path.Combine(dir, Name);
            File.WriteAllText(path, $"<PsimSchematic PSIM_VERSION=\"2024\" {rootAttributes}><CCircuit>{circuit}</CCircuit></PsimSchematic>");
            return path;
        }

        static T Get<T>(Circuit circuit, string name) where T : Device => circuit.Devices.OfType<T>().Single(d => d.Name.UserValue == name);

        [Fact]
        public void ASourceASwitchAndACapacitorImportConnectedAsDrawn()
        {
            string path = Save(Loop);
            // The schematic is made read-only, so the import has to work without writing to it.
            File.SetAttributes(path, FileAttributes.ReadOnly);

            Circuit circuit = PsimImporter.ImportPsimSchematic(path, out var errors);

            Assert.Empty(errors);
            var v1 = Get<DCVoltageSource>(circuit, "V1");
            var s1 = Get<ControlledSwitch>(circuit, "S1");
            var c1 = Get<Capacitor>(circuit, "C1");
            Assert.Equal(3, circuit.Devices.Count);
            Assert.Equal("48", v1.Voltage.UserValue);
            // The PSIM value "100u" is stored as the plain number text "0.0001".
            Assert.Equal("0.0001", c1.Value.UserValue);
            Assert.Equal(90, c1.RotationAngle);
            // Node 1 joins V1's positive side to S1's first pin. Node 2 joins S1's second pin to
            // C1's positive side, and node 3 joins the two negative sides.
            Assert.Equal(new Pin[] { s1.Pins[0] }, circuit.GetPinsConnectedTo(v1.P));
            Assert.Equal(new Pin[] { c1.P }, circuit.GetPinsConnectedTo(s1.Pins[1]));
            Assert.Equal(new Pin[] { c1.N }, circuit.GetPinsConnectedTo(v1.N));
        }

        [Fact]
        public void PairedThermalTagsAreStrippedWithAWarning()
        {
            // Elements with the C: prefix are removed, and one warning reports it, while the three
            // devices still import.
            string path = Save(Loop + "<C:Thermal><C:Device Name=\"S1\"/></C:Thermal>");

            Circuit circuit = PsimImporter.ImportPsimSchematic(path, out var errors);

            Assert.Equal(3, circuit.Devices.Count);
            Assert.Equal(ErrorOrWarningCode.PsimImportIgnoredThermalData, Assert.Single(errors).Code);
        }

        [Fact]
        public void SubcircuitPortsBecomePinDevicesOfTheirKind()
        {
            // Inside the subcircuit, port p sits on node 1 with C1, and port u sits on node 3 with
            // the control-side Z1.
            string inner = Part("C", "C1", 100, 100, 0, Node(1, 70, 100) + Node(2, 130, 100)) +
                Part("ZOH", "Z1", 100, 200, 0, Node(3, 80, 200, "CircuitType=\"Control\"") + Node(4, 120, 200, "CircuitType=\"Control\"")) +
                "<Port Name=\"p\"><Coord X=\"20\" Y=\"90\" Direction=\"0\"/>" + Node(1, 70, 100) + "</Port>" +
                "<Port Name=\"u\"><Coord X=\"20\" Y=\"190\" Direction=\"0\"/>" + Node(3, 80, 200) + "</Port>";
            // Outside, the subcircuit's nodes name the ports: p as SigBi and u as SigInput. The
            // File name without ".sch" becomes LibraryItemName.
            string path = Save($"<SubCircuit Type=\"SUB\" Name=\"X1\" File=\"filter.sch\">" +
                Node(7, 300, 280, "NodeName=\"p\" Type=\"SigBi\"") + Node(8, 300, 320, "NodeName=\"u\" Type=\"SigInput\"") +
                $"<Coord X=\"350\" Y=\"300\" Direction=\"0\"/><CCircuit>{inner}</CCircuit></SubCircuit>");

            Circuit circuit = PsimImporter.ImportPsimSchematic(path, out var errors);

            var subcircuit = Assert.IsType<Subcircuit>(Assert.Single(circuit.Devices));
            Assert.Equal("filter", subcircuit.LibraryItemName);
            Circuit definition = subcircuit.Definition;
            // Port p becomes an electrical pin device and port u a control input pin device, each
            // connected to the device on its node.
            var p = Get<ElectricalPin>(definition, "p");
            var u = Get<ControlInPin>(definition, "u");
            Assert.Equal(new Pin[] { Get<Capacitor>(definition, "C1").P }, definition.GetPinsConnectedTo(p.Pins[0]));
            Assert.Equal(new Pin[] { Get<Device>(definition, "Z1").Pins[0] }, definition.GetPinsConnectedTo(u.Pins[0]));
            Assert.Equal(new[] { ("p", SignalType.Electrical), ("u", SignalType.ControlIn) }, subcircuit.Pins.Select(x => (x.Name, x.Type)).OrderBy(x => x.Name));
        }

        [Fact]
        public void ASourceInTheControlCircuitTakesItsControlAlternative()
        {
            // A VDC whose only node is marked as a control node imports as a Constant with the
            // same value.
            string path = Save(Part("VDC", "V1", 100, 100, 0, Node(1, 120, 100, "CircuitType=\"Control\"") + "<Param Name=\"Amplitude\">5</Param>"));

            Circuit circuit = PsimImporter.ImportPsimSchematic(path, out _);

            Assert.Equal("5", Assert.IsType<Constant>(Assert.Single(circuit.Devices)).Value.UserValue);
        }

        [Fact]
        public void UnmappedTypesAreReportedAndSkipped()
        {
            // R1 and T1 each give one not-imported error, in the order they appear, and only C1
            // remains.
            string path = Save(Part("R", "R1", 100, 100, 0, Node(1, 70, 100) + Node(2, 130, 100)) +
                Part("TLINE", "T1", 200, 100, 0, Node(2, 170, 100) + Node(3, 230, 100)) +
                Part("C", "C1", 300, 100, 0, Node(3, 270, 100) + Node(4, 330, 100)));

            Circuit circuit = PsimImporter.ImportPsimSchematic(path, out var errors);

            Assert.IsType<Capacitor>(Assert.Single(circuit.Devices));
            Assert.All(errors, e => Assert.Equal(ErrorOrWarningCode.PsimImportDeviceNotImported, e.Code));
            Assert.Equal(new[] { "R1", "T1" }, errors.Select(e => e.DeviceOrConnectorName));
        }

        [Fact]
        public void AParameterFileGivesVariablesAndARepeatedNameTakesItsLastValue()
        {
            // The parameter file has a comment after a value, a line with no "=", and a second
            // value for Vin. The line without "=" gives one warning, and the later Vin wins.
            File.WriteAllText(Path.Combine(dir, "params.txt"), "Vin = 48 // input\nL0\nVin = 12\n");
            string path = Save("<Component Type=\".FILE\" Name=\"F1\" File=\"params.txt\"/>" +
                Part("VDC", "V1", 100, 150, 0, Node(1, 100, 110) + Node(2, 100, 190) + "<Param Name=\"Amplitude\">Vin</Param>"));

            Circuit circuit = PsimImporter.ImportPsimSchematic(path, out var errors);

            var variable = Assert.Single(circuit.Variables);
            Assert.Equal(("Vin", "12"), (variable.Name, variable.Value));
            // The source keeps the text "Vin" rather than a number.
            Assert.Equal("Vin", Get<DCVoltageSource>(circuit, "V1").Voltage.UserValue);
            var error = Assert.Single(errors);
            Assert.Equal("Line L0: = character is not found. This line is ignored.", error.CompilationError);
            Assert.Equal(ErrorOrWarningCode.PsimImportParameterFileIssue, error.Code);
        }
    }
}
