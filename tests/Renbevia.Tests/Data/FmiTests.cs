/*
 * Covers FMU export: the model description XML built from an FMUExport block and its design, and
 * an FMIAnalysisJob stepping a transient solver. It also calls the native entries through
 * unmanaged function pointers in the order a host would use them: logging, load, IO query,
 * parameters, initialization, inputs, step, outputs, terminate and dispose. These entries return 1
 * on success and 0 on failure, and the reason for a failure is read from GetLastErrorFMI. The
 * loaded model lives behind the entries, which is one reason the tests share the "License"
 * collection and run one at a time.
 */
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Renbevia.Data;
using Renbevia.Data.Analysis;
using Renbevia.Data.FMI;
using Renbevia.Data.Model.Control.FMI;
using Renbevia.Data.Model.Electrical.Sources;
using Renbevia.Data.Model.Utility;
using Renbevia.Data.Repository;
using Xunit;

namespace Renbevia.Tests.Data
{
    [Collection("License")]
    public unsafe class FmiTests
    {
        // An FMU export block with two inputs, its input 1 wired to its output 1, a circuit variable, and a grounded DC source with its first scope on.
        static (Design, FMUExport) FmuDesign()
        {
            var design = new Design();
            var c = design.Circuit;
            var fmu = (FMUExport)c.AddDevice(new FMUExport { NumberOfFMUInputs = 2 }, (40, 0), 0, true, false, false);
            // AddConnection returns null on failure, so this assert stops the helper early if the
            // wire could not be routed.
            Assert.NotNull(c.AddConnection(fmu.Pins[1], fmu.Pins[0]));
            var source = (DCVoltageSource)c.AddDevice(new DCVoltageSource(), (0, 0), 0, true, false, false);
            var ground = (Ground)c.AddDevice(new Ground(), (9, 16), 0, true, false, false);
            Assert.NotNull(c.AddConnection(source.N, ground.Pin));
            source.Scopes[0].Enabled = true;
            // The variable "gain" appears in the description as a parameter and is counted as the
            // one parameter in GetModelIO.
            c.Variables.Add(new Variable { Name = "gain", Value = "2" });
            design.TransientAnalysis.EndTime = 0.02;
            // These become stopTime "0.02" and stepSize "1E-06" in DefaultExperiment.
            design.TransientAnalysis.TimeStep = 1e-6;
            return (design, fmu);
        }

        [Fact]
        public void TheModelDescriptionListsThePinsTheVariablesAndTheDefaultExperiment()
        {
            var (design, fmu) = FmuDesign();
            var root = FmiModelDescriptionBuilder.CreateFmiModelDescription(fmu, design).Root;
            // Maps each model variable name to its causality attribute.
            var variables = root.Element("ModelVariables").Elements().ToDictionary(e => (string)e.Attribute("name"), e => (string)e.Attribute("causality"));
            Assert.Equal("output", variables["outputs[1]"]);
            Assert.Equal("input", variables["inputs[1]"]);
            Assert.Equal("parameter", variables["gain"]);
            Assert.Equal("independent", variables["renbevia_time"]);
            // The single output has valueReference 0.
            Assert.Equal("0", (string)root.Element("ModelStructure").Element("Output").Attribute("valueReference"));
            var experiment = root.Element("DefaultExperiment");
            Assert.Equal(("0.02", "1E-06"), ((string)experiment.Attribute("stopTime"), (string)experiment.Attribute("stepSize")));
            var terminals = FmiModelDescriptionBuilder.CreateFmiTerminalsAndIconsDescription(fmu).Descendants("Terminal");
            // Terminal names are the two pin groups, in the order inputs then outputs.
            Assert.Equal(new[] { "inputs", "outputs" }, terminals.Select(t => (string)t.Attribute("name")));
        }

        [Fact]
        public void EachStepAppendsOneSamplePerScope()
        {
            var (design, _) = FmuDesign();
            // The solver's own step, end time and fixed step override the design's transient
            // settings.
            var job = new FMIAnalysisJob(new TransientSolver(design) { TimeStep = 1e-5, EndTime = 1e-3, FixedTimeStep = true }, "fmi");
            Assert.Equal(Status.OK, job.Initialization(false));
            Assert.Equal(Status.OK, job.ExitInitializationMode());
            for (int i = 0; i < 3; i++)
                Assert.Equal(Status.OK, job.DoStep(1e-4));
            // Three steps of 1e-4 give times 1e-4, 2e-4 and 3e-4. They are compared within 1e-12
            // because the sums are floating point.
            Assert.Equal(new[] { 1e-4, 2e-4, 3e-4 }, job.TimePoints, (a, b) => Math.Abs(a - b) < 1e-12);
            // The one enabled scope yields one signal holding one sample per step.
            Assert.Equal(3, Assert.Single(job.Signals).DataPoints.Length);
            Assert.Equal(Status.OK, job.Terminate());
            job.Dispose();
        }

        // Saves the design as the only one of a project and loads that file through the entry.
        static byte Load(Design design)
        {
            // The license is switched on for saving and loading and switched off again before
            // returning.
            License.SetActiveForTesting(true);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rbv");
            var repository = new SQLiteProjectRepository();
            repository.RemoveDesign(repository.GetDesigns()[0]); // the empty design of a new project
            repository.AddDesign(design);
            repository.SaveAs(path);
            // Taking an unmanaged function pointer requires the target to be an
            // UnmanagedCallersOnly method, so this calls the export the way a native host would.
            delegate* unmanaged[Cdecl]<nint, byte> load = &FMINativeExports.LoadModelFromFile;
            // The path goes over as a null-terminated UTF-8 string and is freed once the call has
            // returned.
            nint file = Marshal.StringToCoTaskMemUTF8(path);
            var loaded = load(file);
            Marshal.FreeCoTaskMem(file);
            File.Delete(path);
            License.SetActiveForTesting(false);
            return loaded;
        }

        /// <summary>
        /// Copies the text out before FreeMem releases the native buffer.
        /// </summary>
        static string LastError()
        {
            delegate* unmanaged[Cdecl]<nint> lastError = &FMINativeExports.GetLastErrorFMI;
            delegate* unmanaged[Cdecl]<nint, void> free = &FMINativeExports.FreeMem;
            var error = lastError();
            var text = Marshal.PtrToStringUTF8(error);
            free(error);
            return text;
        }

        [Fact]
        public void ASavedProjectRunsThroughTheEntriesFromLoadToDispose()
        {
            delegate* unmanaged[Cdecl]<int*, int*, int*, int> modelIO = &FMINativeExports.GetModelIO;
            delegate* unmanaged[Cdecl]<nint, double, byte> setParameter = &FMINativeExports.SetParameter;
            delegate* unmanaged[Cdecl]<double, byte> enter = &FMINativeExports.EnterInitializationMode;
            delegate* unmanaged[Cdecl]<byte> exit = &FMINativeExports.ExitInitializationMode, terminate = &FMINativeExports.Terminate;
            delegate* unmanaged[Cdecl]<nuint*, double*, nuint, byte> setInputs = &FMINativeExports.SetInputs, getOutputs = &FMINativeExports.GetOutputs;
            delegate* unmanaged[Cdecl]<double, double, byte> doStep = &FMINativeExports.DoStep;
            delegate* unmanaged[Cdecl]<void> dispose = &FMINativeExports.DisposeModel;
            delegate* unmanaged[Cdecl]<byte, byte> debugLogging = &FMINativeExports.SetDebugLogging;
            nint gain = Marshal.StringToCoTaskMemUTF8("gain");
            int inputs, outputs, parameters;
            // Input reference 1 and output reference 0 are the pair joined by the wire in
            // FmuDesign.
            nuint input = 1, output = 0;
            double value = 2.5, result = 0;
            Assert.Equal(1, debugLogging(1));
            Assert.Equal(1, Load(FmuDesign().Item1));
            Assert.Equal(1, modelIO(&inputs, &outputs, &parameters));
            // The design has two inputs, one output, and one parameter, "gain".
            Assert.Equal((2, 1, 1), (inputs, outputs, parameters));
            Assert.Equal(1, setParameter(gain, 0.5));
            Assert.Equal(1, enter(0.01));
            Assert.Equal(1, exit());
            Assert.Equal(1, setInputs(&input, &value, 1));
            Assert.Equal(1, doStep(0, 1e-4));
            Assert.Equal(1, getOutputs(&output, &result, 1));
            // The input is wired straight to the output, so the 2.5 set before the step is read
            // back unchanged.
            Assert.Equal(2.5, result);
            Assert.Equal(1, terminate());
            dispose();
            Assert.Equal(1, debugLogging(0));
            // The name string stays allocated until after the last native call.
            Marshal.FreeCoTaskMem(gain);
        }

        [Fact]
        public void AnEmptyDesignHasNoModelIOAndDoesNotInitialize()
        {
            delegate* unmanaged[Cdecl]<int*, int*, int*, int> modelIO = &FMINativeExports.GetModelIO;
            delegate* unmanaged[Cdecl]<double, byte> enter = &FMINativeExports.EnterInitializationMode;
            delegate* unmanaged[Cdecl]<void> dispose = &FMINativeExports.DisposeModel;
            int count;
            // An empty design still loads, but it has no FMU block. The IO query fails and
            // initialization reports code EmptyDesign. One variable is passed three times because
            // the counts are not read.
            Assert.Equal(1, Load(new Design()));
            Assert.Equal(0, modelIO(&count, &count, &count));
            Assert.Equal("FMU export device not found in circuit", LastError());
            Assert.Equal(0, enter(0.01));
            Assert.Contains("Code: EmptyDesign", LastError());
            // Disposing leaves no model loaded when the next test starts.
            dispose();
        }

        [Fact]
        public void ActivateLicenseFromAOTIsRefusedWithTheReasonInTheLastError()
        {
            delegate* unmanaged[Cdecl]<nint, byte> activate = &FMINativeExports.ActivateLicenseFromAOT;
            var key = Marshal.StringToCoTaskMemUTF8("RENBEVIA-KEY");
            // Activation with this key returns 0 and leaves demo mode active, and the reason is
            // put in the last error.
            Assert.Equal(0, activate(key));
            Marshal.FreeCoTaskMem(key);
            Assert.Equal("License activation failed (InvalidLicence)", LastError());
            Assert.True(License.IsDemoModeActive);
        }

        [Fact]
        public void FmuGenerationReportsThatItIsNotAvailable()
        {
            // Running the generator ends in Error and records exactly one FMUGenerationError.
            var job = new FMUGeneratorJob(new FMUExport(), "/tmp/model.fmu", new Design());
            Assert.Equal(Status.Error, job.Run());
            Assert.Equal(ErrorOrWarningCode.FMUGenerationError, Assert.Single(job.ErrorsAndWarnings).Code);
        }
    }
}
