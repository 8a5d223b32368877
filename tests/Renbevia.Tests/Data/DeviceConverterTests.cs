/*
 * Round-trips devices through System.Text.Json with DeviceConverter. A converter instance
 * remembers the subcircuit definitions it has already written, so a later subcircuit with the same
 * definition carries only the id. Reading that shorter form throws until the definition is
 * registered on the reading converter.
 */
using System.Text.Json;
using Renbevia.Data;
using Renbevia.Data.Model.Electrical.RLC;
using Renbevia.Data.Repository;
using Xunit;

namespace Renbevia.Tests.Data
{
    public class DeviceConverterTests
    {
        /// <summary>
        /// Passing the same converter instance into several options keeps its memory of written
        /// definitions across calls.
        /// </summary>
        static JsonSerializerOptions Options(DeviceConverter converter) => new() { Converters = { converter } };

        [Fact]
        public void ADeviceComesBackWithItsIdPlaceNameAndParameters()
        {
            // AddDevice names the device C1, and the 90 degree rotation and the first flag come
            // back as RotationAngle and HorizontallyFlipped.
            var c = (Capacitor)new Circuit().AddDevice(new Capacitor(), (4, 6), 90, true, true, false);
            c.Value.UserValue = "2u";

            string json = JsonSerializer.Serialize<Device>(c, Options(new DeviceConverter()));
            var copy = Assert.IsType<Capacitor>(JsonSerializer.Deserialize<Device>(json, Options(new DeviceConverter())));

            Assert.Equal((c.InstanceID, "C1", "2u", 90, true), (copy.InstanceID, copy.Name.UserValue, copy.Value.UserValue, copy.RotationAngle, copy.HorizontallyFlipped));
            Assert.Equal(c.Pins.Select(p => p.Position), copy.Pins.Select(p => p.Position));
        }

        [Fact]
        public void ASubcircuitDefinitionIsWrittenOnceAndFoundByIdOnlyWhenKnown()
        {
            var definition = new Circuit { Name = "filter" };
            var writer = new DeviceConverter();
            string first = JsonSerializer.Serialize<Device>(new Subcircuit(definition), Options(writer));
            string second = JsonSerializer.Serialize<Device>(new Subcircuit(definition), Options(writer));
            // Clearing the shared pool means the read can only find the definition through
            // RegisterDefinition.
            SubcircuitDefinitionPool.Clear();
            var reader = new DeviceConverter();

            Assert.Contains("\"Definition\"", first);
            Assert.DoesNotContain("\"Definition\"", second);
            // The exception carries the id of the definition it could not find.
            Assert.Equal(definition.Id, Assert.Throws<SubcircuitDefinitionNotFoundException>(() => JsonSerializer.Deserialize<Device>(second, Options(reader))).DefinitionId);
            reader.RegisterDefinition(definition);
            Assert.Same(definition, Assert.IsType<Subcircuit>(JsonSerializer.Deserialize<Device>(second, Options(reader))).Definition);
        }
    }
}
