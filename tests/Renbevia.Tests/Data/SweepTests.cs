/*
 * Tests the AC-sweep and parameter-sweep jobs on a small design where a source or perturbation
 * drives a grounded capacitor whose scope 0 is enabled. Each test builds the design with Rc, wraps
 * it in an ACSweep or ParameterSweep, creates the job with NewJob and runs it. The tests check
 * signal names, axes, point counts and the values written to swept parameters during and after the
 * run. Rc activates the licence, so the class runs in the "License" collection.
 */
using Renbevia.Data;
using Renbevia.Data.Analysis;
using Renbevia.Data.Model.Control.Sources;
using Renbevia.Data.Model.Electrical.RLC;
using Renbevia.Data.Model.Electrical.Sources;
using Xunit;

namespace Renbevia.Tests.Data
{
    [Collection("License")]
    public class SweepTests
    {
        // A source (or perturbation) driving a grounded capacitor whose branch voltage is scoped.
        static (Design, Device, Capacitor) Rc(Device source)
        {
            // The capacitor value "2" is the value a parameter sweep must restore. A 10 µs step
            // over 0.1 ms gives each transient child run 11 points.
            var design = new Design { Name = "D" };
            var c = design.Circuit;
            c.AddDevice(source, (0, 0), 0, true, false, false);
            var cap = (Capacitor)c.AddDevice(new Capacitor(), (20, 0), 0, true, false, false);
            var ground = (Ground)c.AddDevice(new Ground(), (29, 6), 0, true, false, false);
            Assert.NotNull(c.AddConnection(source.Pins[0], cap.P));
            Assert.NotNull(c.AddConnection(cap.N, ground.Pin));
            c.AddDevice(new Ground(), (1, 8), 0, true, false, false);
            cap.Value = "2";
            cap.Scopes[0].Enabled = true;
            design.TransientAnalysis.TimeStep = 1e-5;
            design.TransientAnalysis.EndTime = 1e-4;
            License.SetActiveForTesting(true);
            return (design, source, cap);
        }

        /// <summary>
        /// A logarithmic sweep from 10 Hz to 1000 Hz with three points gives one point per decade:
        /// 10, 100 and 1000.
        /// </summary>
        static ACSweep Sweep(Design design, Device perturbation) =>
            new ACSweep { Name = "AC", Design = design, Device = perturbation, Fmin = 10, Fmax = 1000, NumberOfPoints = 3, SweepType = SweepType.LogSweepType };

        [Fact]
        public void AnACSweepGivesMagnitudeAndAngleOverTheFrequencyAxis()
        {
            var (design, pert, cap) = Rc(new ACSweepPerturbation());
            var job = (ACSweepTestBenchJob)Sweep(design, pert).NewJob();
            Assert.Equal(Status.OK, job.Run());
            // The comparison uses a tolerance because logarithmic spacing need not produce exact
            // decimal values.
            Assert.Equal(new[] { 10.0, 100, 1000 }, job.FrequencyPoints, (a, b) => Math.Abs(a - b) < 1e-9);
            // Signal names follow "device - scope Magnitude" and "device - scope Angle".
            Assert.Equal(new[] { cap.Name + " - " + cap.Scopes[0].Name + " Magnitude", cap.Name + " - " + cap.Scopes[0].Name + " Angle" }, job.Signals.Select(s => s.Name));
            // Both signals share a logarithmic "Frequency" axis in Hz with three points.
            Assert.All(job.Signals, s => Assert.Equal(("Frequency", "Hz", true, 3), (s.XName, s.XUnit, s.XLogarithmicScale, s.DataPoints.Length)));
            Assert.Equal(new[] { "dB", "°" }, job.Signals.Select(s => s.Unit));
            job.Dispose();
        }

        [Fact]
        public void OnlyTheTestBenchPerturbationIsEnabled()
        {
            var (design, pert, _) = Rc(new ACSweepPerturbation());
            var other = (ACSweepPerturbation)design.Circuit.AddDevice(new ACSweepPerturbation(), (40, 0), 0, true, false, false);
            // The second perturbation's two pins are wired to each other.
            Assert.NotNull(design.Circuit.AddConnection(other.P, other.N));
            pert.Scopes[0].Enabled = other.Scopes[0].Enabled = true;
            var job = (ACSweepTestBenchJob)Sweep(design, pert).NewJob();
            Assert.Equal(Status.OK, job.Run());
            // The stand-in's scopes show their device's "Enabled" parameter.
            Assert.Equal(new[] { 1.0, 0 }, new[] { pert, other }.Select(d => job.Signals.First(s => s.Name == d.Name + " - " + d.Scopes[0].Name + " Magnitude").DataPoints[0]));
        }

        [Fact]
        public void AnACSweepRefusesAScopeOtherThanBranchOrControl()
        {
            var (design, pert, cap) = Rc(new ACSweepPerturbation());
            cap.Scopes.Add(new Scope("Torque", ScopeType.RotationalMechanicalTorque, true));
            // The rotational torque scope has to be refused somewhere between NewJob and Run with
            // this exact message.
            Assert.Equal("Scope type not supported.", Assert.Throws<ArgumentException>(() => Sweep(design, pert).NewJob().Run()).Message);
        }

        /// <summary>
        /// Sweeps 1 to 3 in three points, giving 1, 2 and 3.
        /// </summary>
        static ParameterSweep ParameterSweep(Design design, Device device, string name, bool saveAll, bool lastValue) =>
            new ParameterSweep { Name = "PS", Design = design, Device = device, ParameterName = name, From = 1, To = 3, NumberOfPoints = 3, SaveAllSignals = saveAll, LastSignalValueVersusParameterValue = lastValue };

        [Fact]
        public void AParameterSweepRenamesTheChildSignalsAndGivesTheLastValueVersusTheParameter()
        {
            var (design, _, cap) = Rc(new DCVoltageSource());
            var job = ParameterSweep(design, cap, "Value", true, true).NewJob();
            Assert.Equal(Status.OK, job.Run());
            string name = cap.Name + " - " + cap.Scopes[0].Name;
            // The last-value signal keeps the plain scope name and comes first. It is followed by
            // one child signal per point, suffixed with "(Value=k)".
            Assert.Equal(new[] { name, name + " (Value=1)", name + " (Value=2)", name + " (Value=3)" }, job.Signals.Select(s => s.Name));
            // The stand-in's scope shows the capacitor's value, the swept parameter.
            Assert.Equal(new[] { 1.0, 2, 3 }, job.Signals[0].DataPoints);
            // The X axis of the last-value signal is named after the swept parameter.
            Assert.Equal("Value", job.Signals[0].XName);
            // Each child run has 11 points, from 0 to 0.1 ms in 10 µs steps.
            Assert.All(job.Signals.Skip(1), s => Assert.Equal(11, s.DataPoints.Length));
            // After the sweep the capacitor is back at its original value of "2".
            Assert.Equal("2", cap.Value.UserValue);
        }

        [Fact]
        public void ACircuitVariableIsSweptAndOnlyTheLastValuesKeptWhenAsked()
        {
            var (design, _, cap) = Rc(new DCVoltageSource());
            var variable = new Variable { Name = "C", Value = "5" };
            design.Circuit.Variables.Add(variable);
            var values = new List<string>();
            variable.PropertyChanged += (_, _) => values.Add(variable.Value);
            // A null device makes the sweep look up "C" among the circuit variables.
            var job = ParameterSweep(design, null, "C", false, true).NewJob();
            Assert.Equal(Status.OK, job.Run());
            // Without SaveAllSignals only the last-value signal is returned.
            Assert.Equal(cap.Name + " - " + cap.Scopes[0].Name, Assert.Single(job.Signals).Name);
            // Each point sets the value and then restores "5", so the recorded sequence is 1, 5,
            // 2, 5, 3, 5.
            Assert.Equal(new[] { "1", "5", "2", "5", "3", "5" }, values);
        }

        [Fact]
        public void TheFirstFailingChildEndsTheSweep()
        {
            var (design, _, cap) = Rc(new DCVoltageSource());
            // A zero time step makes every transient child run fail.
            design.TransientAnalysis.TimeStep = 0;
            var values = new List<string>();
            cap.Value.PropertyChanged += (_, _) => values.Add(cap.Value.UserValue);
            var job = ParameterSweep(design, cap, "Value", true, false).NewJob();
            Assert.Equal(Status.Error, job.Run());
            Assert.Empty(job.Signals);
            // Only "1" is applied before the failure, followed by the restore to the original "2".
            // Points 2 and 3 never run.
            Assert.Equal(new[] { "1", "2" }, values);
        }
    }
}
