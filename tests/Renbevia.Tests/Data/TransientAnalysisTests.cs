/*
 * Tests the transient-analysis job and the native solver bridge on a DC source charging a
 * capacitor. The tests cover the time axis and signals of a run, the mapping of native errors to
 * error codes, stopping from a progress callback, sharing the time memory with a scope, resampling
 * of thermal loss curves, and refusal to run without a licence. The file declares the "License"
 * collection, which other test classes join so that no two licence-changing tests run in parallel.
 * Relay adapts a lambda to IProgress so tests can watch or act on each progress report.
 */
using Renbevia.Data;
using Renbevia.Data.Analysis;
using Renbevia.Data.Model.Electrical.Probes;
using Renbevia.Data.Model.Electrical.RLC;
using Renbevia.Data.Model.Electrical.Sources;
using Renbevia.Data.Thermal;
using Xunit;

namespace Renbevia.Tests.Data
{
    // License is process-wide: tests that change it run alone.
    [CollectionDefinition("License", DisableParallelization = true)]
    public class LicenseCollection { }

    [Collection("License")]
    public class TransientAnalysisTests
    {
        /// <summary>
        /// Each Report call is passed straight to the lambda given at construction.
        /// </summary>
        class Relay(Action<AnalysisProgress> report) : IProgress<AnalysisProgress>
        {
            public void Report(AnalysisProgress value) => report(value);
        }

        // A DC source charging a capacitor, a voltage probe on the capacitor; 1 ms at 10 µs.
        static Design RcDesign(bool grounded = true)
        {
            var design = new Design();
            var c = design.Circuit;
            var source = (DCVoltageSource)c.AddDevice(new DCVoltageSource(), (0, 0), 0, true, false, false);
            var cap = (Capacitor)c.AddDevice(new Capacitor(), (20, 0), 0, true, false, false);
            var probe = (VoltageProbe)c.AddDevice(new VoltageProbe(), (10, 5), 0, true, false, false);
            Assert.NotNull(c.AddConnection(source.P, cap.P));
            Assert.NotNull(c.AddConnection(probe.P, new PointI(8, -1)));
            if (grounded)
            {
                c.AddDevice(new Ground(), (1, 8), 0, true, false, false);
                var ground = (Ground)c.AddDevice(new Ground(), (29, 6), 0, true, false, false);
                Assert.NotNull(c.AddConnection(cap.N, ground.Pin));
            }
            // Probe scope 0 and capacitor scope 1 are enabled, so a run yields two signals.
            probe.Scopes[0].Enabled = true;
            cap.Scopes[1].Enabled = true;
            design.TransientAnalysis.TimeStep = 1e-5;
            design.TransientAnalysis.EndTime = 1e-3;
            License.SetActiveForTesting(true);
            return design;
        }

        [Fact]
        public void ARunFinishesWithTheTimeAxisAndOneSignalPerEnabledScope()
        {
            var design = RcDesign();
            var statuses = new List<Status>();
            var job = (TransientAnalysisJob)design.TransientAnalysis.NewJob(new Relay(p => statuses.Add(p.Status)));
            Assert.Equal(Status.OK, job.Run());
            // The last progress report of a completed run carries Finished.
            Assert.Equal(Status.Finished, statuses.Last());
            // 1 ms at 10 µs is 100 steps, giving 101 time points from 0 to 1e-3.
            Assert.Equal(Enumerable.Range(0, 101).Select(i => i * 1e-5), job.TimePoints, (a, b) => Math.Abs(a - b) < 1e-12);
            Assert.Equal(2, job.Signals.Count);
            Assert.All(job.Signals, s => Assert.Equal(101, s.DataPoints.Length));
            Assert.Empty(job.ErrorsAndWarnings);
            job.Dispose();
        }

        [Fact]
        public void TheNativeConsistencyErrorComesBackAsAnError()
        {
            var job = RcDesign(grounded: false).TransientAnalysis.NewJob();
            Assert.Equal(Status.Error, job.Run());
            Assert.Contains(job.ErrorsAndWarnings, e => e.Code == ErrorOrWarningCode.NoGround && e.Status == Status.Error);
        }

        [Fact]
        public void TheNativeSolveErrorComesBackAsAnError()
        {
            var design = RcDesign();
            design.TransientAnalysis.TimeStep = 0;
            var job = design.TransientAnalysis.NewJob();
            Assert.Equal(Status.Error, job.Run());
            // A zero step size comes back as the single error Timestep_too_small.
            Assert.Equal(ErrorOrWarningCode.Timestep_too_small, Assert.Single(job.ErrorsAndWarnings).Code);
        }

        [Fact]
        public void StopEndsARun()
        {
            // The variable is declared before the lambda so the callback can reach the job. It
            // stops the run on the first Running report.
            TransientAnalysisJob job = null;
            job = (TransientAnalysisJob)RcDesign().TransientAnalysis.NewJob(new Relay(p => { if (p.Status == Status.Running) job.StopCalculation(); }));
            Assert.Equal(Status.OK, job.Run());
            // A stopped run still returns OK, with fewer than the 101 points a full run would
            // produce.
            Assert.True(job.TimePoints.Length < 101);
        }

        [Fact]
        public void AScopeSharingTheTimeMemoryHandsTheSolverThatMemory()
        {
            var bridge = new SolverNativeBridge(SolverType.TransientAnalysisType);
            bridge.SetAnalysisParameter(SolverParameter.baseTimeStepParameter, "1e-5");
            bridge.SetAnalysisParameter(SolverParameter.endTimeParameter, "1e-3");
            // The time scope must be configured first. Marking "shared" as a unique time scope
            // makes it receive that time memory.
            bridge.ConfigureScopeMemory(Constants.TransientAnalysis_TimeScopeGuid);
            bridge.ConfigureScopeMemory("shared", unique_time_scope: true);
            Assert.Equal(Status.OK, bridge.Solve());
            bridge.GetScopeData("shared", out var memory);
            Assert.Equal(101, memory.GetSize());
            // The shared memory holds all 101 times, ending at 1e-3.
            Assert.Equal(1e-3, memory.GetValue(100), 12);
            ((IDisposable)bridge).Dispose();
        }

        // The thermal loss curves are resampled on the current axis of the longest one.
        [Fact]
        public void ThermalCurvesShareTheCurrentAxisOfTheLongestCurve()
        {
            // The longer curve has currents 10, 0 and 5, and their sorted order 0, 5, 10 becomes
            // the common axis. The first curve is interpolated at 5 A between (0, 0) and (10, 1),
            // giving 0.5.
            var curves = ThermalLossSolverData.Prepare(new[] {
                new IV_T { Temperature = 25, IV = new double[,] { { 0, 0 }, { 10, 1 } } },
                new IV_T { Temperature = 125, IV = new double[,] { { 10, 1.5 }, { 0, 0 }, { 5, 0.5 } } } });
            Assert.All(curves, c => Assert.Equal(new double[] { 0, 5, 10 }, c.Currents));
            // The second curve's values are reordered along the sorted axis to 0, 0.5 and 1.5.
            Assert.Equal(new[] { (25.0, new double[] { 0, 0.5, 1 }), (125.0, new double[] { 0, 0.5, 1.5 }) }, curves.Select(c => (c.Temperature, c.Values)));
        }

        [Fact]
        public async Task WithoutALicenceRunThrowsAndTheServerRefusesActivation()
        {
            // The job is created while RcDesign's licence is active, so the licence check has to
            // happen at Run.
            var job = RcDesign().TransientAnalysis.NewJob();
            // A refused activation leaves the process in demo mode.
            Assert.Equal(LoginStatus.InvalidLicence, await License.ActivateUserAsync("RENBEVIA-KEY", null, true));
            Assert.True(License.IsDemoModeActive);
            Assert.Throws<InvalidOperationException>(() => job.Run());
        }
    }
}
