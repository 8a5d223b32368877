/*
 * Compiles small C sources through C_Code_External into native libraries, loads them with
 * NativeLibrary and calls their exports through marshalled delegates, and checks how compile
 * failures and a missing source are reported. The remaining tests feed raw gcc and Python output
 * to GccErrorParser and PythonErrorParser and check the line, column, severity and message of each
 * entry.
 */
using System.Runtime.InteropServices;
using Renbevia.Data;
using Renbevia.Data.CodeEditor;
using Renbevia.Data.Model.Control.Code;
using Xunit;

namespace Renbevia.Tests.Data
{
    public class CCodeTests
    {
        /// <summary>
        /// Matches the exported calculateOutputs(double*, double*); double arrays are blittable, so
        /// they are pinned for the call and what the native code writes into outputs lands in the
        /// managed array.
        /// </summary>
        delegate void Calculate(double[] inputs, double[] outputs);

        /// <summary>
        /// Each call writes the code as user.c into a new temporary subdirectory, so every test
        /// compiles its own source apart from the others.
        /// </summary>
        static C_Code_External Block(string code)
        {
            string source = Path.Combine(Directory.CreateTempSubdirectory().FullName, "user.c");
            File.WriteAllText(source, code);
            return new C_Code_External { SourceFilePath = source };
        }

        [Fact]
        public void ACFileWithAGlobalCompilesToALibraryThatLoadsAndRuns()
        {
            var block = Block("#include \"renbevia_library.h\"\ndouble gain;\n" +
                "RENBEVIA_EXTERNAL_LIB_EXPORT void initialize(void) { gain = 2; }\n" +
                "RENBEVIA_EXTERNAL_LIB_EXPORT void calculateOutputs(double* inputs, double* outputs) { outputs[0] = gain * (inputs[0] + inputs[1]); }\n");
            Assert.Equal(Status.OK, block.Compile_and_set_path().Status);
            var library = NativeLibrary.Load(block.PathWithoutExtension() + "." + C_Code.NativeLibraryExtension());
            // initialize has to run before calculateOutputs: C globals start at zero, so without
            // it gain is 0 and the output would be 0 instead of 2 × (1.5 + 2.0) = 7.
            Marshal.GetDelegateForFunctionPointer<Action>(NativeLibrary.GetExport(library, "initialize"))();
            var outputs = new double[1];
            Marshal.GetDelegateForFunctionPointer<Calculate>(NativeLibrary.GetExport(library, "calculateOutputs"))(new[] { 1.5, 2.0 }, outputs);
            Assert.Equal(7.0, outputs[0]);
        }

        [Fact]
        public void ACFileWithAnErrorReportsItsLine()
        {
            var err = Block("#include \"renbevia_library.h\"\nvoid initialize(void)\n{\n  int x = ;\n}\n").Compile_and_set_path();
            Assert.Equal(ErrorOrWarningCode.CompilationError, err.Code);
            Assert.StartsWith("4:", err.CompilationError.Split('\n').First(l => l.Contains("error")));
            var error = new GccErrorParser().ParseErrors(err.CompilationError).Single(e => e.Severity == ErrorSeverity.Error);
            Assert.Equal(4, error.LineNumber);
        }

        [Fact]
        public void AMissingSourceFileIsReported()
        {
            var block = new C_Code_External { SourceFilePath = "/nonexistent/user.c" };
            Assert.Equal(ErrorOrWarningCode.ExternalLibError_sourceNotFound, block.Compile_and_set_path().Code);
        }

        [Fact]
        public void GccOutputGivesErrorsAndWarningsWithLineAndColumn()
        {
            // A note line becomes Info and a fatal error counts as Error; the message is the text
            // after the severity.
            var errors = new GccErrorParser().ParseErrors("a.c:15:12: error: expected ';'\na.c:3:1: warning: unused variable 'x'\na.c:3:1: note: declared here\na.c:1:10: fatal error: b.h: No such file or directory");
            Assert.Equal(new[] { (15, 12, ErrorSeverity.Error), (3, 1, ErrorSeverity.Warning), (3, 1, ErrorSeverity.Info), (1, 10, ErrorSeverity.Error) },
                errors.Select(e => (e.LineNumber, e.ColumnStart.Value, e.Severity)));
            Assert.Equal("expected ';'", errors[0].Message);
        }

        [Fact]
        public void GccOutputWithoutColumnsFallsBackToLines()
        {
            // When gcc prints only a line number, ColumnStart stays null and the text after the
            // severity is the message.
            var error = Assert.Single(new GccErrorParser().ParseErrors("a.c:7: warning: old style"));
            Assert.Equal((7, null, ErrorSeverity.Warning, "old style"), (error.LineNumber, error.ColumnStart, error.Severity, error.Message));
        }

        [Fact]
        public void PythonTracebackGivesItsLinesAndTheErrorMessage()
        {
            // Each File line of the traceback gives one entry, all carrying the final exception
            // line as message; the lines are sorted before comparing, so the order of entries does
            // not matter.
            var errors = new PythonErrorParser().ParseErrors("Traceback (most recent call last):\n  File \"s.py\", line 15, in <module>\n    f()\n  File \"s.py\", line 3, in f\nNameError: name 'y' is not defined");
            Assert.Equal(new[] { 3, 15 }, errors.Select(e => e.LineNumber).Order());
            Assert.All(errors, e => Assert.Equal("NameError: name 'y' is not defined", e.Message));
        }

        [Fact]
        public void PythonOutputWithoutLinesIsPlacedOnLineOne()
        {
            var error = Assert.Single(new PythonErrorParser().ParseErrors("something failed"));
            Assert.Equal((1, "something failed"), (error.LineNumber, error.Message));
        }
    }
}
