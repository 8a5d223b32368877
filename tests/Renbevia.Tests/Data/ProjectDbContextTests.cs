/*
 * Exercises the EF Core context on SQLite files in the temp folder. Migrations must build the
 * schema on an empty file, and a design and thermal loss curves must be written and read back
 * intact. Each round-trip test writes with one context, disposes it, and reads with a second
 * context on the same path. Loaded values therefore come from the file, not from the first
 * context's tracked objects. The last test resolves parameter sweep targets against a design
 * without any database.
 */
using Microsoft.EntityFrameworkCore;
using Renbevia.Data;
using Renbevia.Data.Model.Electrical.RLC;
using Renbevia.Data.Thermal;
using Xunit;

namespace Renbevia.Tests.Data
{
    public class ProjectDbContextTests
    {
        [Fact]
        public void MigrateBuildsTheCurrentModelOnAnEmptyFile()
        {
            // GetTempFileName creates an empty file. Migrate must build the whole schema on it,
            // leaving no pending migration and no difference between the model and the last
            // migration.
            using var db = new ProjectDBContext(Path.GetTempFileName());
            db.Database.Migrate();
            Assert.Empty(db.Database.GetPendingMigrations());
            Assert.False(db.Database.HasPendingModelChanges());
        }

        [Fact]
        public void ADesignWithDevicesAWireAndAVariableIsReadBack()
        {
            var path = Path.GetTempFileName();
            var design = new Design { Name = "Filter" };
            var c1 = (Capacitor)design.Circuit.AddDevice(new Capacitor(), (0, 0), 0, true, false, false);
            // The second capacitor sits at (20, 0) with rotation 90 and a value of 2 µF, so
            // position, rotation and value can all be checked after reading.
            var c2 = (Capacitor)design.Circuit.AddDevice(new Capacitor { Value = "2u" }, (20, 0), 90, true, false, false);
            design.Circuit.AddConnection(c1.N, c2.P);
            design.Circuit.Variables.Add(new Variable { Name = "k", Value = "3" });
            design.TransientAnalysis.EndTime = 0.2;
            // Each device fills its named parameters from its own values before saving. After
            // loading, UpdateNamedParameters is called on the devices before their Value is
            // compared.
            foreach (var device in design.Circuit.Devices)
                device.CalculateNamedParameters();
            using (var db = new ProjectDBContext(path))
            {
                db.Database.Migrate();
                db.Designs.Add(design);
                db.SaveChanges();
            }

            // A second context on the same file reads everything back, requesting nested
            // collections with Include and ThenInclude.
            using var read = new ProjectDBContext(path);
            var loaded = read.Designs
                .Include(d => d.Circuit.Devices).ThenInclude(d => d.NamedDoubleParameters)
                .Include(d => d.Circuit.Connectors).ThenInclude(c => c.Segments)
                .Include(d => d.Circuit.Variables).Single();
            // Devices are sorted by their left edge, so c1 at x 0 comes before c2 at x 20 whatever
            // order the database returns.
            var devices = loaded.Circuit.Devices.OrderBy(d => d.UnrotatedLeft).Cast<Capacitor>().ToList();
            devices.ForEach(d => d.UpdateNamedParameters());
            Assert.Equal(("Filter", 0.2), (loaded.Name, loaded.TransientAnalysis.EndTime));
            Assert.Equal(new[] { c1.Name.UserValue, c2.Name.UserValue }, devices.Select(d => d.Name.UserValue));
            Assert.Equal(new[] { (c1.InstanceID, 0), (c2.InstanceID, 90) }, devices.Select(d => (d.InstanceID, d.RotationAngle)));
            Assert.Equal(2e-6, (double)devices[1].Value);
            var wire = Assert.Single(loaded.Circuit.Connectors);
            // The segments AddConnection routed for the wire must come back with the same start
            // and end points.
            Assert.Equal(design.Circuit.Connectors[0].Segments.Select(s => (s.Start, s.End)), wire.Segments.Select(s => (s.Start, s.End)));
            Assert.Equal(("k", "3"), (Assert.Single(loaded.Circuit.Variables).Name, loaded.Circuit.Variables[0].Value));
        }

        [Fact]
        public void LossCurvesKeepTheirPointsAndTheirOwnList()
        {
            var path = Path.GetTempFileName();
            var data = new ThermalData { Name = "IGBT" };
            data.ConductionLosses.Add(new IV_T { Temperature = 25, IV = new double[,] { { 0, 0 }, { 1.5, 10 } } });
            data.TurnOnLosses.Add(new EI_VT { Voltage = 600, EI = new double[,] { { 10, 0.002 } } });
            using (var db = new ProjectDBContext(path))
            {
                db.Database.Migrate();
                db.ThermalData.Add(data);
                db.SaveChanges();
            }

            using var read = new ProjectDBContext(path);
            var loaded = read.ThermalData.Include(t => t.ConductionLosses).Include(t => t.TurnOnLosses).Include(t => t.TurnOffLosses).Single();
            Assert.Equal(new double[,] { { 0, 0 }, { 1.5, 10 } }, Assert.Single(loaded.ConductionLosses).IV);
            Assert.Equal(600, Assert.Single(loaded.TurnOnLosses).Voltage);
            Assert.Empty(loaded.TurnOffLosses);
        }

        [Fact]
        public void ASweepTargetFindsItsDeviceInTheDesignAfterAJsonLoad()
        {
            // No database is used here. A target whose JsonDeviceId holds a device's InstanceID as
            // text is matched to that device by ResolveReferencesFromDesign. A target with no
            // device id counts as a circuit variable.
            var design = new Design();
            var c = design.Circuit.AddDevice(new Capacitor(), (0, 0), 0, true, false, false);
            var sweep = new ParameterSweep { Design = design, Targets = { new ParameterSweepTarget { JsonDeviceId = c.InstanceID.ToString() }, new ParameterSweepTarget() } };
            sweep.ResolveReferencesFromDesign();
            Assert.Same(c, sweep.Targets[0].Device);
            Assert.True(sweep.Targets[1].IsCircuitVariable);
        }
    }
}
