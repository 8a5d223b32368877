/*
 * Saves a project holding a FreneticInductor with value "7m" to a temporary SQLite file, reopens
 * it and checks that the value comes back. The "License" collection keeps this test from running
 * in parallel with others that toggle the license.
 */
using Renbevia.Data;
using Renbevia.Data.Model.Frenetic;
using Renbevia.Data.Repository;
using Xunit;

namespace Renbevia.Tests.Data
{
    [Collection("License")]
    public class DevicePersistenceTests
    {
        [Fact]
        public void ADeviceOutsideTheCatalogueNamesKeepsItsParametersThroughSaveAndOpen()
        {
            License.SetActiveForTesting(true);
            // A null path gives a new project whose first design receives the device.
            var repo = new SQLiteProjectRepository(null);
            repo.GetDesigns()[0].Circuit.AddDevice(new FreneticInductor { Value = "7m" }, (0, 0), 0, true, false, false);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            repo.SaveAs(path);
            var open = new SQLiteProjectRepository(path);
            Assert.Equal("7m", open.GetDesigns()[0].Circuit.Devices.OfType<FreneticInductor>().Single().Value.UserValue);
        }
    }
}
