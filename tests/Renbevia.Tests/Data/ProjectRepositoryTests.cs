/*
 * Tests the SQLite project repository and the in-memory SerializableProject. A project built in a
 * temporary repository is saved to a file and reopened with the same designs, subcircuits, thermal
 * data, test benches and transient results. A reopened design must also simulate like the
 * original. Removing results or signals returns a token that restores them in place. Repositories
 * are only created with the licence switched on through License.SetActiveForTesting, which is
 * process-wide. The "License" collection keeps this class from running in parallel with the other
 * class in that collection that also switches it.
 */
using Renbevia.Data;
using Renbevia.Data.Analysis;
using Renbevia.Data.Model.Electrical.RLC;
using Renbevia.Data.Model.Electrical.Semiconductors;
using Renbevia.Data.Model.Electrical.Sources;
using Renbevia.Data.Model.Pins;
using Renbevia.Data.Repository;
using Renbevia.Data.Thermal;
using Xunit;

namespace Renbevia.Tests.Data
{
    [Collection("License")]
    public class ProjectRepositoryTests
    {
        /// <summary>
        /// Returns a new unique file name in the temp folder. Unlike GetTempFileName, it does not
        /// create the file.
        /// </summary>
        static string DbFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        // A result with a shared time axis and two signals.
        static TransientAnalysisJob Result()
        {
            double[] t = [0, 1, 2], a = [1, 2, 3], b = [4, 5, 6];
            // The arrays are passed by ref. The job is named "Run", and its two signals A and B
            // sit under scopes s1 and s2; the tests below check them by these names.
            var job = new TransientAnalysisJob("Run", ref t, null);
            job.SetScopeData("s1", "A", ref a);
            job.SetScopeData("s2", "B", ref b);
            return job;
        }

        static SQLiteProjectRepository NewRepository(string path = null)
        {
            // The licence is set before every construction because the constructor throws
            // InvalidOperationException without it. A null path gives a temporary project, and a
            // path opens that file.
            License.SetActiveForTesting(true);
            return new SQLiteProjectRepository(path);
        }

        [Fact]
        public void ASavedProjectOpensWithTheSameContent()
        {
            var repo = NewRepository();
            int changes = 0;
            repo.Changes += () => changes++;
            Assert.True(repo.IsTemporary());
            // A new temporary repository starts with exactly one design.
            var design = Assert.Single(repo.GetDesigns());
            var c = design.Circuit;
            var r = (Capacitor)c.AddDevice(new Capacitor { Value = "47u" }, (0, 0), 0, true, false, false);
            var cap = (Capacitor)c.AddDevice(new Capacitor(), (20, 0), 0, true, false, false);
            c.AddConnection(r.N, cap.P);
            c.Variables.Add(new Variable { Name = "k", Value = "3" });
            // The subcircuit definition holds its own pin device A and a capacitor. After
            // reopening, that pin device must show up as the subcircuit's only pin.
            var definition = new Circuit { Name = "Cell" };
            definition.AddDevice(new ElectricalPin { Name = "A" }, (0, 0), 0, true, false, false);
            definition.AddDevice(new Capacitor(), (10, 0), 0, true, false, false);
            c.AddDevice(new Subcircuit(definition), (0, 20), 0, true, false, false);
            var thermal = new ThermalData { Name = "Diode" };
            thermal.ConductionLosses.Add(new IV_T { Temperature = 25, IV = new double[,] { { 0, 0 }, { 10, 1.2 } } });
            thermal.TurnOnLosses.Add(new EI_VT { Temperature = 125, Voltage = 400, EI = new double[,] { { 0, 0 }, { 10, 0.5 } } });
            repo.AddThermalData(thermal);
            repo.AddTestBench(new ACSweep { Name = "Bode", Design = design, Fmin = 10, Fmax = 1e4 });
            // AddResults returns the stored result, whose Id and signals are compared after
            // reopening.
            var result = repo.AddResults(Result());
            Assert.True(repo.UnsavedChanges());
            // All the edits above have raised Changes only once, while UnsavedChanges still
            // reports them.
            Assert.Equal(1, changes);

            var path = DbFile();
            repo.SaveAs(path);
            Assert.False(repo.UnsavedChanges() || repo.IsTemporary());
            design.Name = "Main";
            repo.Save();
            // SaveAs, the rename and Save together bring the count from 1 to 4, and FilePath is
            // the chosen path afterwards.
            Assert.Equal((4, path), (changes, repo.FilePath()));

            // A second repository opened on the file must report no unsaved changes and show the
            // design under its new name.
            var open = NewRepository(path);
            Assert.False(open.UnsavedChanges());
            var loaded = Assert.Single(open.GetDesigns()).Circuit;
            Assert.Equal("Main", open.GetDesigns()[0].Name);
            // Devices are compared as sorted tuples of type name, InstanceID and name, so the
            // order they load in does not matter.
            Assert.Equal(c.Devices.Select(d => (d.GetType().Name, d.InstanceID, d.Name.UserValue)).Order(), loaded.Devices.Select(d => (d.GetType().Name, d.InstanceID, d.Name.UserValue)).Order());
            Assert.Equal(47e-6, (double)loaded.Devices.OfType<Capacitor>().Single(d => d.InstanceID == r.InstanceID).Value);
            Assert.Equal(c.Connectors[0].Segments.Select(s => (s.Start, s.End)), Assert.Single(loaded.Connectors).Segments.Select(s => (s.Start, s.End)));
            Assert.Equal(("k", "3"), (Assert.Single(loaded.Variables).Name, loaded.Variables[0].Value));
            var sub = loaded.Devices.OfType<Subcircuit>().Single();
            Assert.Equal(("Cell", 2), (sub.Definition.Name, sub.Definition.Devices.Count));
            Assert.Equal("A", Assert.Single(sub.Pins).Name);
            var td = Assert.Single(open.GetThermalData());
            Assert.Equal(("Diode", 1.2, 400.0, 0.5), (td.Name, Assert.Single(td.ConductionLosses).IV[1, 1], Assert.Single(td.TurnOnLosses).Voltage, td.TurnOnLosses[0].EI[1, 1]));
            Assert.Empty(td.TurnOffLosses);
            var bode = Assert.IsType<ACSweep>(Assert.Single(open.GetTestBenches()));
            // The test bench keeps its link to the design, which loads with the name set after
            // SaveAs.
            Assert.Equal(("Bode", 1e4, "Main"), (bode.Name, bode.Fmax, bode.Design.Name));
            var job = Assert.Single(open.GetTransientAnalysisJobs());
            // A reopened job is no longer temporary and keeps the Id it was given when added.
            Assert.Equal((result.Id, "Run", false), (job.Id, job.Name, job.IsTemporary));
            Assert.Equal(result.Signals.Select(s => (s.Id, s.Name, s.ScopeId)), job.Signals.Select(s => (s.Id, s.Name, s.ScopeId)));
            // The second signal is B, with data 4, 5, 6; the shared time axis comes back as
            // TimePoints.
            Assert.Equal(new double[] { 4, 5, 6 }, job.Signals[1].DataPoints);
            Assert.Equal(new double[] { 0, 1, 2 }, job.TimePoints);
        }

        [Fact]
        public void ALoadedDesignRunsLikeTheSavedOne()
        {
            var repo = NewRepository();
            var design = repo.GetDesigns()[0];
            var c = design.Circuit;
            var source = (DCVoltageSource)c.AddDevice(new DCVoltageSource(), (0, 0), 0, true, false, false);
            // A DC source charges a capacitor that starts at 3 V to ground. Enabling the
            // capacitor's first scope makes the run record signals. The MOSFET is left
            // unconnected; it is only checked after loading for its thermal data and pin count.
            var cap = (Capacitor)c.AddDevice(new Capacitor { Vinit = 3 }, (20, 0), 0, true, false, false);
            var ground = (Ground)c.AddDevice(new Ground(), (29, 6), 0, true, false, false);
            c.AddConnection(source.P, cap.P);
            c.AddConnection(cap.N, ground.Pin);
            var mosfet = (IdealMOSFET)c.AddDevice(new IdealMOSFET { ThermalData = new ThermalData { Name = "M" } }, (0, 20), 0, true, false, false);
            cap.Scopes[0].Enabled = true;
            design.TransientAnalysis.TimeStep = 1e-4;
            design.TransientAnalysis.EndTime = 1e-3;
            var path = DbFile();
            repo.SaveAs(path);

            var loaded = NewRepository(path).GetDesigns()[0];
            // Jobs are made from both the reopened and the original design and run separately.
            // Equal time points and equal last values for every signal show the file kept
            // everything the simulation needs.
            var (job, saved) = ((TransientAnalysisJob)loaded.TransientAnalysis.NewJob(), (TransientAnalysisJob)design.TransientAnalysis.NewJob());
            Assert.Equal((Status.OK, Status.OK), (job.Run(), saved.Run()));
            Assert.Equal(saved.TimePoints, job.TimePoints);
            Assert.Equal(saved.Signals.Select(s => (s.Name, s.DataPoints.Last())), job.Signals.Select(s => (s.Name, s.DataPoints.Last())));
            var m = loaded.Circuit.Devices.OfType<IdealMOSFET>().Single();
            Assert.Equal(("M", mosfet.Pins.Count), (m.ThermalData?.Name, m.Pins.Count));
        }

        [Fact]
        public void RemovedResultsAndSignalsComeBackWithTheirTokens()
        {
            // SerializableProject is used here without any database. Each Result() call makes a
            // new job, so removing one that was never added gives no token.
            var project = new SerializableProject();
            var first = project.AddResults(Result());
            var second = project.AddProjectResult(Result(), [], "Other");
            Assert.False(project.RemoveResult(Result()).HasValue);

            // Removing the first result gives a token. Restoring with it puts the result back at
            // its old index, and restoring twice with the same token adds it only once.
            var removal = project.RemoveResult(first);
            Assert.Equal([second], project.Results);
            project.RestoreProjectResult(removal);
            project.RestoreProjectResult(removal);
            Assert.Equal([first, second], project.Results);
            Assert.Equal([first.Id, second.Id], project.ProjectResults.Select(r => r.Id));

            // Removing signal A updates both the job and its entry in ProjectResults. The token
            // puts A back ahead of B.
            var signals = project.RemoveProjectResultSignals(first, [first.Signals[0]]);
            Assert.Equal(["B"], first.Signals.Select(s => s.Name));
            Assert.Equal(["B"], project.ProjectResults[0].Signals.Select(s => s.Name));
            project.RestoreProjectResultSignals(signals);
            Assert.Equal(["A", "B"], first.Signals.Select(s => s.Name));
            Assert.Equal(["A", "B"], project.ProjectResults[0].Signals.Select(s => s.Name));

            // Taking the last signals away takes the whole result; its token brings it back.
            var all = project.RemoveProjectResultSignals(first, [.. first.Signals]);
            Assert.Equal([second], project.Results);
            project.RestoreProjectResultSignals(all);
            Assert.Equal([first, second], project.Results);
            Assert.Equal(["A", "B"], first.Signals.Select(s => s.Name));
            Assert.Equal(["A", "B"], project.ProjectResults[0].Signals.Select(s => s.Name));
        }

        [Fact]
        public void NameAndAnnotationEditsReachTheSavedResult()
        {
            var project = new SerializableProject();
            var result = project.AddResults(Result());
            // ProjectResults must follow a rename made on the job that AddResults returned, with
            // no further call.
            result.Name = "Renamed";
            Assert.Equal("Renamed", project.ProjectResults[0].Name);
        }

        [Fact]
        public async Task AFileThatIsNoProjectIsNotOpened()
        {
            var repo = NewRepository();
            // One path receives the saved project, and the other a text file that is not a SQLite
            // database.
            var (project, path) = (DbFile(), DbFile());
            repo.SaveAs(project);
            const string text = "not a database, just some text that is long enough to fill a header";
            File.WriteAllText(path, text);
            // ReloadAsync returns false for a file that is not a project.
            Assert.False(await repo.ReloadAsync(path));
            // The open project keeps its path, so saving it leaves the text file alone.
            Assert.Equal(project, repo.ProjectPath);
            repo.Save();
            Assert.Equal(text, File.ReadAllText(path));
        }

        [Fact]
        public void WithoutAnActiveLicenceTheRepositoryIsNotCreated()
        {
            // With the licence off the constructor throws, which is why NewRepository switches it
            // on first.
            License.SetActiveForTesting(false);
            Assert.Throws<InvalidOperationException>(() => new SQLiteProjectRepository());
        }
    }
}
