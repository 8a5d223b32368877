/*
 * Runs Python script jobs with the machine's python3 in Custom mode. It checks their output, error
 * parsing, stopping and licence check, and how the bundled Python zip is extracted. Each test
 * points XDG_CONFIG_HOME at a fresh temp folder so settings and the extracted bundle land there.
 * Dispose restores the previous value and deletes the folder. The "License" collection keeps these
 * tests from running in parallel with the repository tests, which also switch the licence.
 */
using System.IO.Compression;
using System.Runtime.InteropServices;
using Renbevia.Data;
using Renbevia.Data.Analysis;
using Renbevia.Helper;
using Xunit;

namespace Renbevia.Tests.Data
{
    [Collection("License")]
    public class PythonScriptTests : IDisposable
    {
        // Settings and the extracted bundle go to a fresh application data folder per test.
        readonly string _config = Directory.CreateTempSubdirectory().FullName, _saved = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        /// <summary>
        /// The bundle is named by OS and process architecture in lower case, for example
        /// "linux-x64".
        /// </summary>
        static readonly string OsArch = "linux-" + RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();

        public PythonScriptTests() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _config);

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _saved);
            Directory.Delete(_config, true);
        }

        // Licensed, Custom mode with the machine's python3; output lines are collected.
        static PythonScriptJob Job(string code, List<string> output)
        {
            License.SetActiveForTesting(true);
            PythonSettings.SetPythonMode(PythonMode.Custom);
            // The first python3 file found along PATH, split on colons, is used; First throws if
            // there is none.
            PythonSettings.SetCustomPythonPath(Environment.GetEnvironmentVariable("PATH").Split(':')
                .Select(d => Path.Combine(d, "python3")).First(File.Exists));
            return new PythonScriptJob(new PythonScript { Name = "s", Code = code }, null)
            {
                PythonSettings = new PythonSettings { PythonMode = PythonMode.Custom },
                OutputCallback = line => { lock (output) output.Add(line); },
            };
        }

        [Fact]
        public void AScriptThatPrintsGivesItsOutputAndFinishes()
        {
            var output = new List<string>();
            using var job = Job("print(6 * 7)", output);
            Assert.Equal(Status.OK, job.Run());
            Assert.Equal(Status.Finished, job.AnalysisProgress.Status);
            // Each output line is prefixed with the script kind in brackets.
            Assert.Equal(["[PythonScript] 42"], output);
        }

        [Fact]
        public void AnExceptionGivesAnErrorWithTheParsedLine()
        {
            using var job = Job("a = 1\nraise ValueError('bad')", new List<string>());
            Assert.Equal(Status.Error, job.Run());
            var error = Assert.Single(job.Script.LastExecutionError.CodeErrors);
            // The traceback is parsed down to the raising line, 2, and a message made of the
            // exception type and its text.
            Assert.Equal((2, "ValueError: bad"), (error.LineNumber, error.Message));
            Assert.Equal(ErrorOrWarningCode.SignalCalculatorError, job.Script.LastExecutionError.Code);
        }

        [Fact]
        public void StopEndsALongScript()
        {
            var output = new List<string>();
            // flush=True makes the first line appear at once, so the test can wait for it before
            // stopping. The sleep keeps the script running well past both timeouts.
            using var job = Job("import time\nprint('started', flush=True)\ntime.sleep(60)", output);
            var run = Task.Run(job.Run);
            Assert.True(SpinWait.SpinUntil(() => { lock (output) return output.Count > 0; }, 20000));
            job.StopCalculation();
            Assert.True(run.Wait(10000));
            // A stopped run finishes within ten seconds and still returns OK.
            Assert.Equal(Status.OK, run.Result);
        }

        [Fact]
        public void WithoutALicenceScriptsAreRefused()
        {
            using var job = Job("print(1)", new List<string>());
            // The licence is switched off after the job is built, because Job switches it on; Run
            // then refuses the script.
            License.SetActiveForTesting(false);
            Assert.Equal(Status.Error, job.Run());
            Assert.Equal(ErrorOrWarningCode.DemoModePythonScriptsNotAvailable, job.Script.LastExecutionError.Code);
        }

        [Fact]
        public void TheBundleZipIsExtractedToTheApplicationDataFolderAsAnExecutable()
        {
            // A fake bundle whose bin/python is a shell script header is zipped to the path
            // GetPythonBundlePath gives, and the zip is deleted afterwards.
            var source = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(source, "bin"));
            File.WriteAllText(Path.Combine(source, "bin", "python"), "#!/bin/sh\n");
            string zip = GetPath.GetPythonBundlePath(OsArch);
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            ZipFile.CreateFromDirectory(source, zip);
            try
            {
                Assert.Equal(Status.OK, new PythonSettings { PythonMode = PythonMode.Bundled }.ExtractPythonBundle().Status);
                // The bundle is extracted under Renbevia/python/<arch> in the config folder, and
                // the executable must get the user execute bit.
                string python = Path.Combine(_config, "Renbevia", "python", OsArch, "bin", "python");
                Assert.Equal(python, PythonSettings.GetPythonExecutablePath());
                Assert.True(File.GetUnixFileMode(python).HasFlag(UnixFileMode.UserExecute));
            }
            finally { File.Delete(zip); }
        }

        [Fact]
        public void AMissingBundleZipIsReported()
        {
            // With no zip at the bundle path, reinstalling reports PythonBundleNotFound, with the
            // OS and architecture in ParameterExpression.
            var result = PythonSettings.ReinstallBundledPython();
            Assert.Equal(ErrorOrWarningCode.PythonBundleNotFound, result.Code);
            Assert.Equal(OsArch, result.ParameterExpression);
        }
    }
}
