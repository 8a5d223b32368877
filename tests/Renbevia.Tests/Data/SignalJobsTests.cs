/*
 * Tests the DFT, formula-calculator and CSV-import signal jobs. Each test builds input signals,
 * either from the Sampled helper or from a transient run, then constructs a job, calls Run and
 * checks the returned Status, the job's Signals and its ErrorsAndWarnings. The class belongs to
 * the "License" collection because its tests switch the process-wide licence flag, so they must
 * not run alongside other licence tests. Each instance owns a temporary directory for the CSV
 * files, and Dispose removes it. The X_Data extension copies a signal's X axis so the asserts can
 * compare it with a plain array.
 */
using Renbevia.Data;
using Renbevia.Data.Analysis;
using Renbevia.Data.Model.Electrical.RLC;
using Renbevia.Data.Model.Electrical.Sources;
using Xunit;

namespace Renbevia.Tests.Data
{
    [Collection("License")]
    public class SignalJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance per test, so every test gets its own directory, and Dispose
        /// deletes it recursively with all the files written into it.
        /// </summary>
        readonly string _dir = Directory.CreateTempSubdirectory("signals").FullName;
        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Samples f at n points t = i·dt for i = 0 to n−1. For example, n = 5 and dt = 0.25 give
        /// times 0, 0.25, 0.5, 0.75 and 1.
        /// </summary>
        static Signal Sampled(string name, int n, double dt, Func<double, double> f)
        {
            var x = Enumerable.Range(0, n).Select(i => i * dt).ToArray();
            var y = x.Select(f).ToArray();
            // The X axis is named "Time" in seconds and the values are in volts; the Signal
            // constructor takes both arrays by ref.
            return new Signal("Time", "s", name, "V", ref x, ref y);
        }

        // 3 V at 50 Hz plus 1 V DC, 0..0.1 s; the last two periods of 25 Hz hold harmonic 2 = 50 Hz.
        [Fact]
        public void TheDftOfASinePeaksAtItsHarmonicWithItsAmplitude()
        {
            // 1001 points at 0.1 ms cover 0 to 0.1 s exactly, which is five whole periods of 50
            // Hz.
            var sine = Sampled("u", 1001, 1e-4, t => 1 + 3 * Math.Sin(2 * Math.PI * 50 * t));
            var job = new DFTCalculatorJob(new DFTSettings(25, 2, 5), [sine]);
            Assert.Equal(Status.OK, job.Run());
            var dft = Assert.Single(job.Signals);
            Assert.Equal("DFT(u)", dft.Name);
            // The bins lie at multiples of 25 Hz: the DC term at 0 and five harmonics up to 125
            // Hz, six points in all.
            Assert.Equal(new double[] { 0, 25, 50, 75, 100, 125 }, dft.X_Data());
            var magnitudes = dft.DataPoints;
            // The largest magnitude is at index 2, which is 2 × 25 = 50 Hz, the frequency of the
            // sine.
            Assert.Equal(2, Array.IndexOf(magnitudes, magnitudes.Max()));
            Assert.Equal(3, magnitudes[2], 3);
            // Index 0 is the DC bin and recovers the 1 V offset to three decimals.
            Assert.Equal(1, magnitudes[0], 3);
            // An 80 ms window holds exactly four 50 Hz periods, so the bins at 25, 75, 100 and 125
            // Hz stay near zero.
            Assert.All(new[] { 1, 3, 4, 5 }, k => Assert.True(magnitudes[k] < 1e-2));
        }

        /// <summary>
        /// The input spans only 0 to 0.1 s. Equal minimum and maximum times give the min/max error,
        /// and a minimum of 0.2 s lies past the end of the signal.
        /// </summary>
        [Theory]
        [InlineData(0.05, 0.05, ErrorOrWarningCode.DFTMinMaxTimeError)]
        [InlineData(0.2, 0.3, ErrorOrWarningCode.DFTMinTimeTooHigh)]
        public void DftTimeRangeSettingsErrorsComeBackAsTheirCodes(double min, double max, ErrorOrWarningCode code)
        {
            var job = new DFTCalculatorJob(new DFTSettings(min, max, 3), [Sampled("u", 101, 1e-3, Math.Sin)]);
            Assert.Equal(Status.Error, job.Run());
            // Exactly one entry is expected, and it carries the case's code.
            Assert.Equal(code, Assert.Single(job.ErrorsAndWarnings).Code);
        }

        [Fact]
        public void TheCalculatorEvaluatesAFormulaOnTheFirstSignalsTimeAxis()
        {
            // Both inputs share the time axis 0 to 1 in steps of 0.25, with a = t² and b = 1 − t.
            var signals = new Dictionary<string, Signal> { ["a"] = Sampled("A", 5, 0.25, t => t * t), ["b"] = Sampled("B", 5, 0.25, t => 1 - t) };
            using var job = new SignalCalculatorJob(new SignalCalculatorSettings("calc", "a*2+b", signals));
            Assert.Equal(Status.OK, job.Run());
            var result = Assert.Single(job.Signals);
            // The result is named after the formula text, not after the "calc" settings name.
            Assert.Equal("a*2+b", result.Name);
            Assert.Equal(new[] { 0, 0.25, 0.5, 0.75, 1 }, result.X_Data());
            // Worked values: at t = 0.25, 2·0.0625 + 0.75 = 0.875; at t = 0.75, 2·0.5625 + 0.25 =
            // 1.375.
            Assert.Equal(new[] { 1, 0.875, 1, 1.375, 2 }, result.DataPoints);
        }

        [Fact]
        public void AnUnknownNameInTheFormulaGivesASignalCalculatorError()
        {
            var signals = new Dictionary<string, Signal> { ["a"] = Sampled("A", 5, 0.25, t => t) };
            // "c" has no entry in the dictionary, so the formula refers to an unknown signal.
            using var job = new SignalCalculatorJob(new SignalCalculatorSettings("calc", "(a+c)/2", signals));
            Assert.Equal(Status.Error, job.Run());
            Assert.Empty(job.Signals);
            Assert.All(job.ErrorsAndWarnings, e => Assert.Equal(ErrorOrWarningCode.SignalCalculatorError, e.Code));
            // At least one entry names the unknown symbol and carries the whole expression.
            Assert.Contains(job.ErrorsAndWarnings, e => e.ParameterName == "c" && e.ParameterExpression == "(a+c)/2");
        }

        // The signals of a transient run are read from the live scope memories of the bridge.
        [Fact]
        public void TheCalculatorReadsTheSignalsOfATransientRun()
        {
            var design = new Design();
            var c = design.Circuit;
            // The circuit is a DC source charging a grounded capacitor. Only capacitor scope 1 is
            // enabled, so the run yields a single signal.
            var source = (DCVoltageSource)c.AddDevice(new DCVoltageSource(), (0, 0), 0, true, false, false);
            var cap = (Capacitor)c.AddDevice(new Capacitor(), (20, 0), 0, true, false, false);
            var ground = (Ground)c.AddDevice(new Ground(), (29, 6), 0, true, false, false);
            Assert.NotNull(c.AddConnection(source.P, cap.P));
            Assert.NotNull(c.AddConnection(cap.N, ground.Pin));
            cap.Scopes[1].Enabled = true;
            design.TransientAnalysis.TimeStep = 1e-5;
            design.TransientAnalysis.EndTime = 1e-3;
            // The licence flag must be active before the transient run; otherwise Run throws.
            License.SetActiveForTesting(true);
            using var run = (TransientAnalysisJob)design.TransientAnalysis.NewJob();
            Assert.Equal(Status.OK, run.Run());
            var u = Assert.Single(run.Signals);
            using var job = new SignalCalculatorJob(new SignalCalculatorSettings("calc", "u*2", new() { ["u"] = u }));
            Assert.Equal(Status.OK, job.Run());
            // The calculated signal takes its X axis from the transient signal it was given, which
            // is the run's time axis.
            Assert.Equal(run.TimePoints, job.Signals[0].X_Data());
            Assert.Equal(u.DataPoints.Select(v => v * 2), job.Signals[0].DataPoints);
        }

        /// <summary>
        /// Writes the CSV to one fixed file in the test's directory and sets the process-wide
        /// licence flag, which is still in effect when the caller later calls Run.
        /// </summary>
        ImportSignalFileJob Import(string csv, CSVFormat format, bool licensed = true)
        {
            var path = Path.Combine(_dir, "signals.csv");
            File.WriteAllText(path, csv);
            License.SetActiveForTesting(licensed);
            return new ImportSignalFileJob(path, format);
        }

        [Fact]
        public void OneColumnImportUsesTheFirstColumnAsXForAllOthers()
        {
            // The header row supplies the names. The blank line is skipped, the quoted "1,234.5"
            // keeps its comma as a thousands separator and is read as 1234.5, and -3e-1 is read as
            // -0.3.
            var job = Import("time,u,i\n0,1,2\n\n0.5,\"1,234.5\",-3e-1\n", CSVFormat.OneColumn);
            Assert.Equal(Status.OK, job.Run());
            // The first column, "time", is the X axis and does not become a signal.
            Assert.Equal(["u", "i"], job.Signals.Select(s => s.Name));
            Assert.All(job.Signals, s => Assert.Equal(new[] { 0, 0.5 }, s.X_Data()));
            Assert.Equal(new[] { 1, 1234.5 }, job.Signals[0].DataPoints);
            Assert.Equal(new[] { 2, -0.3 }, job.Signals[1].DataPoints);
        }

        [Fact]
        public void MultiColumnImportReadsColumnPairsOfTheirOwnLength()
        {
            // Columns come in value/X pairs: u with t1 and i with t2. Empty cells end a pair's
            // data, so i holds a single point.
            var job = Import("u,t1,i,t2\n1,0,5,0\n2,1,,\n3,2,,\n", CSVFormat.MultiColumn);
            Assert.Equal(Status.OK, job.Run());
            Assert.Equal(["u", "i"], job.Signals.Select(s => s.Name));
            Assert.Equal(new double[] { 0, 1, 2 }, job.Signals[0].X_Data());
            Assert.Equal(new double[] { 1, 2, 3 }, job.Signals[0].DataPoints);
            Assert.Equal(new double[] { 5 }, job.Signals[1].DataPoints);
        }

        /// <summary>
        /// The cases are: three columns that cannot form whole value/X pairs, a non-numeric cell, a
        /// row with an extra field, an unclosed quote, and a header with no data rows.
        /// </summary>
        [Theory]
        [InlineData("t,u,i\n0,1,2\n", CSVFormat.MultiColumn, ErrorOrWarningCode.ImportCSVWrongFormat)]
        [InlineData("t,u\n0,1\n1,x\n", CSVFormat.OneColumn, ErrorOrWarningCode.ImportCSVError)]
        [InlineData("t,u\n0,1\n1,2,3\n", CSVFormat.OneColumn, ErrorOrWarningCode.ImportCSVError)]
        [InlineData("t,u\n0,\"1\n", CSVFormat.OneColumn, ErrorOrWarningCode.ImportCSVError)]
        [InlineData("t,u\n", CSVFormat.OneColumn, ErrorOrWarningCode.ImportCSVError)]
        public void AMalformedFileStopsTheImportWithItsCode(string csv, CSVFormat format, ErrorOrWarningCode code)
        {
            var job = Import(csv, format);
            Assert.Equal(Status.Error, job.Run());
            Assert.Equal(code, Assert.Single(job.ErrorsAndWarnings).Code);
        }

        [Fact]
        public void WithoutALicenceTheImportIsRefusedInDemoMode()
        {
            var job = Import("t,u\n0,1\n", CSVFormat.OneColumn, licensed: false);
            Assert.Equal(Status.Error, job.Run());
            Assert.Equal(ErrorOrWarningCode.DemoModeCsvImportNotAvailable, Assert.Single(job.ErrorsAndWarnings).Code);
            // A refused import produces no signals.
            Assert.Empty(job.Signals);
        }
    }

    static class SignalX
    {
        /// <summary>
        /// Returns a copy of the X axis when TryGetXReadOnlyData reports OK, and null otherwise.
        /// </summary>
        public static double[] X_Data(this Signal s) => s.TryGetXReadOnlyData(out var x, out _) == Status.OK ? x.ToArray() : null;
    }
}
