using Renbevia.Data;
using Renbevia.Data.Model.Electrical.RLC;
using Xunit;

namespace Renbevia.Tests.Data
{
    public class CircuitControlTests
    {
        readonly Circuit circuit = new() { Name = "Top" };

        [Fact]
        public void ExportSvgMarkupDrawsTheDevicesAndTheWire()
        {
            var c1 = (Capacitor)circuit.AddDevice(new Capacitor(), (0, 0), 0, true, false, false);
            var c2 = (Capacitor)circuit.AddDevice(new Capacitor(), (20, 0), 0, true, false, false);
            circuit.AddConnection(c1.N, c2.P);
            var svg = circuit.ExportSvgMarkup();
            Assert.Contains("<svg", svg);
            Assert.Contains(">C1</tspan>", svg);
            Assert.Contains(">C2</tspan>", svg);
            Assert.Contains("<line x1=\"6\" y1=\"1\" x2=\"20\" y2=\"1\"", svg);
            Assert.Contains("viewBox=\"-0.2 0 26.4 4.9\"", svg);
        }
    }
}
