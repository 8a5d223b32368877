// The host's part, and no more: a design with a small circuit built from devices created by
// library name, the circuit written as SVG, and a transient simulation of it.
using Renbevia.Data;

var design = new Design();
var circuit = design.Circuit;
Device Place(string name, int x, int y) => circuit.AddDevice(Device.CreateDeviceFromName(name), new PointI(x, y), 0, true, false, false);

var source = Place("DC Voltage Source", 0, 0);
var capacitor = Place("Capacitor", 20, 0);
var probe = Place("Voltage Probe", 10, 5);
Place("Ground", 1, 8);
var ground = Place("Ground", 29, 6);
circuit.AddConnection(source.Pins[0], capacitor.Pins[0]);
circuit.AddConnection(capacitor.Pins[1], ground.Pins[0]);
circuit.AddConnection(probe.Pins[0], new PointI(8, -1));
probe.Scopes[0].Enabled = true;

Console.WriteLine($"Circuit: {circuit.Devices.Count} devices, {circuit.Connectors.Count} wires");
foreach (var device in circuit.Devices)
    Console.WriteLine($"  {device.Name} ({device.LibraryItemName}) at {device.Position.X},{device.Position.Y}");

var svgPath = Path.GetFullPath(args.Length > 0 ? args[0] : "circuit.svg");
File.WriteAllText(svgPath, circuit.ExportSvgMarkup());
Console.WriteLine($"SVG written: {svgPath}");

design.TransientAnalysis.TimeStep = 1e-5;
design.TransientAnalysis.EndTime = 1e-3;
try
{
    var job = design.TransientAnalysis.NewJob();
    Console.WriteLine($"Simulation: {job.Run()}, {job.Signals.Count} signals");
}
catch (InvalidOperationException e)
{
    Console.WriteLine($"Simulation refused: {e.Message}");
}
