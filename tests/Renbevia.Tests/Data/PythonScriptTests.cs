using System.IO.Compression;
using System.Runtime.InteropServices;
using Renbevia.Data;
using Renbevia.Helper;
using Xunit;

namespace Renbevia.Tests.Data
{
    public class PythonScriptTests : IDisposable
    {
        // Settings and the extracted bundle go to a fresh application data folder per test.
        readonly string _config = Directory.CreateTempSubdirectory().FullName;
        static readonly string OsArch = "linux-" + RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();

        public PythonScriptTests() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _config);

        public void Dispose() => Directory.Delete(_config, true);

        [Fact]
        public void TheBundleZipIsExtractedToTheApplicationDataFolderAsAnExecutable()
        {
            var source = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(source, "bin"));
            File.WriteAllText(Path.Combine(source, "bin", "python"), "#!/bin/sh\n");
            string zip = GetPath.GetPythonBundlePath(OsArch);
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            ZipFile.CreateFromDirectory(source, zip);
            try
            {
                Assert.Equal(Status.OK, new PythonSettings { PythonMode = PythonMode.Bundled }.ExtractPythonBundle().Status);
                string python = Path.Combine(_config, "Renbevia", "python", OsArch, "bin", "python");
                Assert.Equal(python, PythonSettings.GetPythonExecutablePath());
                Assert.True(File.GetUnixFileMode(python).HasFlag(UnixFileMode.UserExecute));
            }
            finally { File.Delete(zip); }
        }

        [Fact]
        public void AMissingBundleZipIsReported()
        {
            var result = PythonSettings.ReinstallBundledPython();
            Assert.Equal(ErrorOrWarningCode.PythonBundleNotFound, result.Code);
            Assert.Equal(OsArch, result.ParameterExpression);
        }
    }
}
