/*
 * Checks the device catalogue. Every name in DeviceRegistry builds an instance of its registered
 * type, and unknown names give null. Legacy names resolve to current library items, and named
 * parameters round-trip through the typed Named*Parameters dictionaries onto a new device. The
 * default library tree follows the device namespaces and includes deprecated devices only when
 * asked.
 */
using Renbevia.Data;
using Renbevia.Data.Model.Electrical.RLC;
using Renbevia.Data.Model.Electrical.Semiconductors;
using Renbevia.Data.Model.Electrical.Sources;
using Xunit;

namespace Renbevia.Tests.Data
{
    public class DeviceCatalogueTests
    {
        [Fact]
        public void EveryRegisteredNameCreatesItsType()
        {
            var names = DeviceRegistry.GetAllDeviceNames(true).ToList();
            // More than 100 names guards against an empty registry passing the loop with nothing
            // checked.
            Assert.True(names.Count > 100);
            foreach (var name in names)
            {
                var device = Device.CreateDeviceFromName(name);
                Assert.Equal(DeviceRegistry.GetDeviceType(name), device.GetType());
            }
            Assert.True(DeviceRegistry.GetAllDeviceNames().Count() < names.Count);
        }

        [Fact]
        public void UnknownNamesGiveNullAndLegacyNamesResolve()
        {
            Assert.Null(Device.CreateDeviceFromName("Flux Capacitor"));
            Assert.Equal("Diode", Device.CreateDeviceFromName("Diode").LibraryItemName);
            // An old name can resolve to an item whose LibraryItemName differs from the name that
            // was asked for.
            Assert.Equal("Ideal MOSFET with Diode", Device.CreateDeviceFromName("MOSFET with Diode").LibraryItemName);
            Assert.IsType<Capacitor>(Device.CreateDeviceFromName("Capacitor"));
            // The current MOSFET, not its deprecated twin of the same name, and listed.
            Assert.IsType<IdealMOSFET>(Device.CreateDeviceFromName("MOSFET"));
            Assert.Contains("MOSFET", DeviceRegistry.GetAllDeviceNames());
        }

        [Fact]
        public void NamedParametersSurviveSavingOntoAFreshDevice()
        {
            var source = new PiecewiseLinearVoltageSource();
            // Parameters are keyed by name, and the device's Name is not among them.
            var names = source.GetNamedParameters();
            Assert.Contains("TimeValueMatrix", names.Keys);
            Assert.DoesNotContain("Name", names.Keys);
            foreach (var (name, parameter) in names)
                parameter.UserValue = parameter is DoubleMatrixParameter ? "[0 1; 2 3]" : name + "-changed";
            // Fills the typed dictionaries from the user values. Exactly one of them is a matrix.
            source.CalculateNamedParameters();
            Assert.Single(source.NamedDoubleMatrixParameters);

            // The new device gets only the typed dictionaries. UpdateNamedParameters must then run
            // to write them back into its parameter objects.
            var loaded = new PiecewiseLinearVoltageSource
            {
                NamedDoubleParameters = source.NamedDoubleParameters,
                NamedIntParameters = source.NamedIntParameters,
                NamedStringParameters = source.NamedStringParameters,
                NamedDoubleArrayParameters = source.NamedDoubleArrayParameters,
                NamedDoubleMatrixParameters = source.NamedDoubleMatrixParameters,
            };
            loaded.UpdateNamedParameters();
            Assert.Equal(names.ToDictionary(n => n.Key, n => n.Value.UserValue), loaded.GetNamedParameters().ToDictionary(n => n.Key, n => n.Value.UserValue));
            // In "[0 1; 2 3]" a semicolon separates rows, which gives {{0,1},{2,3}}.
            Assert.Equal(new double[,] { { 0, 1 }, { 2, 3 } }, (double[,])loaded.TimeValueMatrix);
        }

        [Fact]
        public void TheCatalogueFilesDevicesByNamespace()
        {
            // Single throws if a child library name is missing or repeated, so a bad path fails
            // loudly.
            static Library Child(Library library, string name) => library.Childrens.OfType<Library>().Single(l => l.LibraryItemName == name);
            static IEnumerable<Device> AllDevices(Library library) =>
                library.Childrens.OfType<Device>().Concat(library.Childrens.OfType<Library>().SelectMany(AllDevices));

            var catalogue = Library.DefaultLibraries(false);
            // The path Model/Electrical/RLC mirrors the namespace
            // Renbevia.Data.Model.Electrical.RLC that holds Capacitor.
            var rlc = Child(Child(Child(catalogue, "Model"), "Electrical"), "RLC");
            Assert.Contains(rlc.Childrens, item => item is Capacitor);
            // The tree built with false leaves out every deprecated device; the tree built with
            // true contains some.
            Assert.DoesNotContain(AllDevices(catalogue), d => d.Deprecated);
            Assert.Contains(AllDevices(Library.DefaultLibraries(true)), d => d.Deprecated);
        }
    }
}
