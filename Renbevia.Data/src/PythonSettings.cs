/*
 * Decides which Python interpreter to launch and installs the bundled one on demand. Mode and
 * custom path persist through SettingsManager under "pythonMode" and "customPythonPath". The
 * bundled interpreter lives under the application data folder in python/<os>-<arch>, as python.exe
 * on Windows or bin/python elsewhere. ExtractPythonBundle fills that folder from the platform's
 * zip, ReinstallBundledPython deletes it and extracts again, and ValidatePythonInstallationAsync
 * runs a path with --version, with failures returned as values rather than thrown.
 */
using System.Runtime.InteropServices;
using CommunityToolkit.Mvvm.ComponentModel;
using Renbevia.Data;

namespace Renbevia.Data;

public partial class PythonSettings:EntityBase
{
    [ObservableProperty]
    private PythonMode pythonMode;
    /// <summary>
    /// Custom mode delegates to the static resolver, which rereads the persisted mode and custom
    /// path rather than this instance's property. Bundled mode returns the expected path whether or
    /// not extraction has run, and an unsupported platform throws here uncaught.
    /// </summary>
    public string GetPythonExecutablePathInstance()
    {
        if (PythonMode == PythonMode.Custom)
        {
            return GetPythonExecutablePath();
        }
		
        // For bundled mode, check if extracted
        if (PythonMode == PythonMode.Bundled)
        {
            var bundleFolder = GetPythonBundleFolder();
            var pythonExe = GetPythonExecutableInBundle(bundleFolder);
            
            return pythonExe;
        }
		
        // Fallback to system Python
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // Windows typically uses "python" (or "py", but "python" works if on PATH)
            return "python.exe";
        }
        // Reached only when PythonMode is neither Custom nor Bundled; the bare name depends on the
        // interpreter being on PATH.
        return "python3";
    }

    /// <summary>
    /// Extracts the bundled Python if it hasn't been extracted yet.
    /// </summary>
    public  ErrorOrWarning   ExtractPythonBundle()
    {
        
        try{
			var  bundleFolder = GetPythonBundleFolder();
			var  pythonExe = GetPythonExecutableInBundle(bundleFolder);
			
			// Already extracted?
			if (File.Exists(pythonExe))
			{
				return new ErrorOrWarning(){ 
					Status=Status.OK
				};
			}
				
			// Find bundle zip for current OS/Architecture
			var bundleZipPath = GetPythonBundleZipPath();
			
			// This error carries the os-arch string, for example "linux-arm64", in
			// ParameterExpression and the looked-up zip path in CompilationError.
			if (!File.Exists(bundleZipPath))
			{
				var osArch = GetOSArchitectureString();
				return new ErrorOrWarning(){ 
					Status=Status.Error,
					Code=ErrorOrWarningCode.PythonBundleNotFound,
						ParameterExpression =osArch,
						CompilationError = $"Bundle not found at: {bundleZipPath}"
					};
			}
			
			// Create target directory
			Directory.CreateDirectory(bundleFolder);
			
			// Extract
			
			try
			{
				// overwriteFiles lets a folder half-filled by an earlier attempt be overwritten
				// instead of failing on existing files; this inner catch tags only extraction
				// errors.
				System.IO.Compression.ZipFile.ExtractToDirectory(bundleZipPath, bundleFolder, overwriteFiles: true);
			}
			catch (Exception ex)
			{
				return new ErrorOrWarning(){ 
					Status=Status.Error,
					Code =ErrorOrWarningCode.PythonBundleExtractionFailed,
					CompilationError=ex.Message
				};
			}
		
			
			// Verify extraction
			if (!File.Exists(pythonExe))
			{
				// The archive unpacked without error but lacks the executable at the layout
				// GetPythonExecutableInBundle expects.
				return new ErrorOrWarning(){ 
					Status=Status.Error,
					Code=ErrorOrWarningCode.PythonExecutableNotFound,
						CompilationError = $"Expected at: {pythonExe}"
					};
			}
			// allow permissions to run python as an executable
			if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				MakeExecutable(pythonExe);



			return new ErrorOrWarning(){ Status=Status.OK};
			
		}
		catch (Exception ex)
		{
			// Also catches PlatformNotSupportedException from GetOSArchitectureString and errors
			// from creating the folder, so the method itself does not throw.
			return new ErrorOrWarning(){ 
				Status=Status.Error,
				Code=ErrorOrWarningCode.PythonBundleExtractionFailed,
				CompilationError = $"Unexpected error: {ex.Message}"
			};
			
			}
    }
	

    #region Python and OS utilities
    private static string GetPythonBundleFolder()
    {
	    var appDataFolder = GetApplicationDataFolder();
	    var osArch = GetOSArchitectureString();
	    // For example, Windows on x64 gives <appdata>/python/windows-x64.
	    return Path.Combine(appDataFolder, "python", osArch);
    }

    private static string GetPythonExecutableInBundle(string bundleFolder)
    {
	    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
		    return Path.Combine(bundleFolder, "python.exe");
	    else
		    return Path.Combine(bundleFolder, "bin", "python");
    }

    private static string GetPythonBundleZipPath()
    {
	    // Get path to bundle based on OS and architecture
	    return Renbevia.Helper.GetPath.GetPythonBundlePath (GetOSArchitectureString ());
    }

    private static string GetApplicationDataFolder()
    {
	    return SettingsManager.GetApplicationDataFolder();
    }

    /// <summary>
    /// An OS other than Windows, macOS or Linux, or a process architecture other than x64 or Arm64,
    /// throws PlatformNotSupportedException.
    /// </summary>
    private static string GetOSArchitectureString()
    {
	    var os = "";
	    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
		    os = "windows";
	    else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
		    os = "macos";
	    else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
		    os = "linux";
	    else
		    throw new PlatformNotSupportedException("Unsupported operating system");
    
	    var arch = RuntimeInformation.ProcessArchitecture switch
	    {
		    Architecture.X64 => "x64",
		    Architecture.Arm64 => "arm64",
		    _ => throw new PlatformNotSupportedException($"Unsupported architecture: {RuntimeInformation.ProcessArchitecture}")
	    };
    
	    return $"{os}-{arch}";
    }
    #endregion
    
    /// <summary>
    /// Runs /bin/chmod +x and waits for it; a missing file is skipped and any failure is swallowed,
    /// so extraction still reports its own result.
    /// </summary>
    private static void MakeExecutable(string filePath)
    {
	    
	    try
	    {
		    if (File.Exists(filePath))
		    {
			    var psi = new System.Diagnostics.ProcessStartInfo
			    {
				    FileName = "/bin/chmod",
				    ArgumentList = { "+x", filePath },
				    UseShellExecute = false,
				    RedirectStandardOutput = true,
				    CreateNoWindow = true
			    };
			    
			    using var process = System.Diagnostics.Process.Start(psi);
			    process?.WaitForExit();
		    }
	    }
	    catch
	    {
		    // Continue anyway - might still work
	    }
    }
    #region Python Settings
    public static PythonMode GetPythonMode()
    {
	    var setting = SettingsManager.GetSetting<string>("pythonMode", "Bundled");
	    // Any stored value other than exactly "Custom", including the unset default, maps to
	    // Bundled.
	    return setting == "Custom" ? PythonMode.Custom : PythonMode.Bundled;
    }

    public static void SetPythonMode(PythonMode mode)
    {
	    // Every mode other than Custom is stored as "Bundled", so reading back yields only these
	    // two modes.
	    SettingsManager.SetSetting("pythonMode", mode == PythonMode.Custom ? "Custom" : "Bundled");
    }

    public static string GetCustomPythonPath()
    {
	    return SettingsManager.GetSetting<string>("customPythonPath", string.Empty);
    }

    public static void SetCustomPythonPath(string path)
    {
	    // Null becomes the empty string, which GetPythonExecutablePath treats as no custom path.
	    SettingsManager.SetSetting("customPythonPath", path ?? string.Empty);
    }

    // Get the effective Python path to use
    public static string GetPythonExecutablePath()
    {
	    var mode = GetPythonMode();
        
	    if (mode == PythonMode.Custom)
	    {
		    var customPath = GetCustomPythonPath();
		    // An empty or nonexistent custom path falls through; the mode is still Custom, so the
		    // bundled branch is skipped and python3 or python.exe is returned.
		    if (!string.IsNullOrEmpty(customPath) && File.Exists(customPath))
			    return customPath;
	    }
        
	    // Fallback to bundled
	    if (mode == PythonMode.Bundled)
	    {
		    var bundleFolder = GetPythonBundleFolder();
		    var pythonExe = GetPythonExecutableInBundle(bundleFolder);
		    return pythonExe;
	    }
        
	    // Fallback to system Python
	    if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
		    return "python3";
	    else return "python.exe";
	   
    }

    /// <summary>
    /// Every failure becomes (false, message); on success the version text comes from stdout, or
    /// from stderr when stdout is empty.
    /// </summary>
    public static async Task<(bool isValid, string version)> ValidatePythonInstallationAsync(string pythonPath)
    {
	    try
	    {
		    if (string.IsNullOrEmpty(pythonPath))
			    return (false, "No Python path specified");

		    if (!File.Exists(pythonPath))
			    return (false, $"Python executable not found at: {pythonPath}");

		    var psi = new System.Diagnostics.ProcessStartInfo
		    {
			    FileName = pythonPath,
			    Arguments = "--version",
			    UseShellExecute = false,
			    RedirectStandardOutput = true,
			    RedirectStandardError = true,
			    CreateNoWindow = true
		    };

		    using (var process = System.Diagnostics.Process.Start(psi))
		    {
			    if (process == null)
				    return (false, "Failed to start Python process");

			    string output = await process.StandardOutput.ReadToEndAsync();
			    string error = await process.StandardError.ReadToEndAsync();
            
			    await process.WaitForExitAsync();

			    // Only the exit code decides validity, so a zero exit with both streams empty
			    // still returns true with an empty version.
			    if (process.ExitCode == 0)
			    {
				    string version = (!string.IsNullOrEmpty(output)) ? output.Trim() : error.Trim();
				    return (true, version);
			    }
			    else
			    {
				    return (false, $"Python exited with code {process.ExitCode}: {error}");
			    }
		    }
	    }
	    catch (Exception ex)
	    {
		    return (false, $"Error validating Python: {ex.Message}");
	    }
    }
    /// <summary>
    /// Deleting the folder first makes ExtractPythonBundle's existing-executable check fail,
    /// forcing a fresh unzip; a deletion error is returned as PythonBundleExtractionFailed with
    /// "Reinstall failed".
    /// </summary>
    public static ErrorOrWarning ReinstallBundledPython()
    {
	    try
	    {
		    var bundleFolder = GetPythonBundleFolder();
		    if (Directory.Exists(bundleFolder))
		    {
			    Directory.Delete(bundleFolder, recursive: true);
		    }

		    

		    var settings = new PythonSettings(){ PythonMode = PythonMode.Bundled};
			return settings.ExtractPythonBundle();
	    }
	    catch (Exception ex)
	    {
		    return new ErrorOrWarning(){ 
			    Status=Status.Error,
			    Code=ErrorOrWarningCode.PythonBundleExtractionFailed,
			    CompilationError=$"Reinstall failed: {ex.Message}"
				    };
	    }
        
    }
    #endregion
}
