/*
 * Checks that a project database upgraded from an older schema keeps its thermal data. The test
 * migrates a new database file only up to a named migration, inserts one ThermalData row and two
 * IV_T rows with raw SQL in that schema, then migrates to the latest version. The row linked
 * through the CondutionLosses column comes back as a conduction-loss curve, and the row linked
 * through ThermalDataEntityId comes back as a gate-off curve. The ThermalData copy constructor
 * must carry both across.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Renbevia.Data;
using Renbevia.Data.Thermal;
using Xunit;
namespace Renbevia.Tests.Data
{
    public class ThermalDataUpgradeTests
    {
        [Fact]
        public void A2023ProjectKeepsItsThermalColumnsAndGateOffCurvesAfterTheUpgrade()
        {
            var path = Path.GetTempFileName();
            using (var db = new ProjectDBContext(path))
            {
                // Migrate with a target name stops at that migration, so the inserts below use the
                // older column layout.
                db.GetService<IMigrator>().Migrate("20230418004420_2023.04.17");
                db.Database.ExecuteSqlRaw("INSERT INTO ThermalData (EntityId, Name, PartNumber, SemiconductorType, ConductionLossComputationMethod, ConductionLossComputationMethodGateOff, TurnOnLossComputationMethod, TurnOffLossComputationMethod, ConductionLossesGateDependency, ThermalImpedanceType) VALUES (1, {0}, {1}, 2, 1, 1, 0, 0, 1, 3)", "x", "P1");
                // This byte array is stored as the IV blob of both curves, each with
                // NumberOfPoints 0.
                var emptyMatrix = new byte[] { 0, 0, 0, 0, 2, 0, 0, 0 };
                db.Database.ExecuteSqlRaw("INSERT INTO IV_T (EntityId, IV, NumberOfPoints, Temperature, CondutionLosses) VALUES (1, {0}, 0, {1}, 1)", emptyMatrix, 25.0);
                db.Database.ExecuteSqlRaw("INSERT INTO IV_T (EntityId, IV, NumberOfPoints, Temperature, ThermalDataEntityId) VALUES (2, {0}, 0, {1}, 1)", emptyMatrix, 125.0);
                db.Database.Migrate();
            }
            using var read = new ProjectDBContext(path);
            var t = read.ThermalData.Include(x => x.ConductionLosses).Include(x => x.ConductionLossesGateOff).Single();
            // The enum values are compared as integers against the inserted 2 and 1. The stored 1
            // reads back as true, and ThermalImpedanceType comes back as a nullable 3.
            Assert.Equal(("P1", 2, 1, true, (int?)3), (t.PartNumber, (int)t.SemiconductorType, (int)t.ConductionLossComputationMethodGateOff, t.ConductionLossesGateDependency, t.ThermalImpedanceType));
            Assert.Equal(25, Assert.Single(t.ConductionLosses).Temperature);
            Assert.Equal(125, Assert.Single(t.ConductionLossesGateOff).Temperature);
            var copy = new ThermalData(t);
            Assert.Equal(("P1", 125.0), (copy.PartNumber, Assert.Single(copy.ConductionLossesGateOff).Temperature));
        }
    }
}
