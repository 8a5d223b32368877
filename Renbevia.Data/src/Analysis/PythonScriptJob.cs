/*
 * Runs the code of a PythonScript in a separate interpreter process and turns the result into a
 * job status. Run writes the code to a temp .py file with a unique name and starts the interpreter
 * on it, adding a --project-path argument when a project is set. Each non-empty stdout and stderr
 * line goes to OutputCallback, and stderr lines are also collected. Run then polls for exit every
 * half second; on macOS each poll also tries a non-blocking waitpid reap. StopCalculation is set
 * inside Run and kills the process tree so that Run ends with OK. Dispose kills a still-running
 * process, releases handles and deletes the temp file, so it belongs after Run.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Renbevia.Data.CodeEditor;
using System;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Renbevia.Data.Analysis
{
    public partial class PythonScriptJob : Job
    {
        /// <summary>
        /// The interpreter process started by Run. The stop delegate and Dispose read it to kill
        /// the process if it is still running.
        /// </summary>
        private Process _scriptProcess;
        /// <summary>
        /// Path of the temp script written by Run. It stays empty until a file is created, and
        /// Dispose deletes the file.
        /// </summary>
        private string _tempScriptPath;
        /// <summary>
        /// Set in Dispose's finally block, so a second Dispose returns at once even if the first
        /// one threw.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Created anew by each Run and cancelled by the stop delegate. Run checks it after the
        /// process ends to tell a user stop from a failed script.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        
        /// <summary>
        /// waitpid option that makes the call return immediately instead of blocking while the
        /// child is still running.
        /// </summary>
        private const int WNOHANG = 1;
        
        /// <summary>
        /// Binds the C library's waitpid. It is called only from TryReapExitedProcess, and only on
        /// macOS.
        /// </summary>
        [DllImport("libc", EntryPoint = "waitpid", SetLastError = true)]
        private static extern int waitpid(int pid, out int status, int options);
        
        /// <summary>
        /// Checks (without blocking) whether the process has exited and reaps it. Only active on macOS.
        /// Returns the decoded exit code: the exit status for a normal exit (0 for success),
        /// and 128 + signal number for a process terminated by a signal.
        /// </summary>
        private static bool TryReapExitedProcess(int pid, out int exitCode)
        {
            // Assigned before any early return, so the out value is defined even when the method
            // returns false.
            exitCode = 0;
            // On other platforms this returns false, and Run relies on Process.WaitForExit alone.
            if (!OperatingSystem.IsMacOS())
                return false;
            try
            {
                // waitpid returns the pid only when that child has been reaped. A return of 0
                // (still running) or -1 (error) both give false, so polling continues.
                if (waitpid(pid, out int statusCode, WNOHANG) != pid)
                    return false; // not exited yet, or some other wait error
                exitCode = DecodeWaitpidStatus(statusCode);
                return true;
            }
            catch
            {
                // Any failure of the native call, such as the library failing to load, counts as
                // "not exited yet".
                return false;
            }
        }

        /// <summary>
        /// Decodes a raw POSIX waitpid status word into a single exit code integer.
        /// Normal termination (low 7 bits = 0): exit code is (status &amp; 0xFF00) &gt;&gt; 8 (unsigned, 0-255).
        /// Signaled (low 7 bits != 0, assumed != 0x7F stopped): exit code is 128 + signal_number.
        /// </summary>
        private static int DecodeWaitpidStatus(int status)
        {
            // Example: sys.exit(3) produces status 0x0300. The low seven bits are 0, so the result
            // is 3.
            if ((status & 0x7F) == 0)
                return (status >> 8) & 0xFF;
            // Example: a process killed by signal 9 has status 9, which decodes to 137. Run treats
            // any non-zero result as a failed script.
            int signal = status & 0x7F;
            return 128 + signal;
        }

        /// <summary>
        /// Callback for output messages
        /// </summary>
        public Action<string> OutputCallback { get; set; }

        /// <summary>
        /// Run writes Script.Code to the temp file, then sets or clears Script.LastExecutionError
        /// depending on the outcome.
        /// </summary>
        [ObservableProperty]
        private PythonScript script;
        /// <summary>
        /// When PythonMode is Bundled, Run extracts the bundle and sets MPLBACKEND. When the
        /// settings are null, or the mode is anything else, both steps are skipped.
        /// </summary>
        [ObservableProperty]
        private PythonSettings pythonSettings;
        /// <summary>
        /// Passed to the script after --project-path. Its containing directory becomes the working
        /// directory if that directory exists.
        /// </summary>
        [ObservableProperty]
        public string projectPath;

        /// <summary>
        /// Sets safe defaults. StartTime is set again when Run begins.
        /// </summary>
        public PythonScriptJob()
        {
            _scriptProcess = null;
            _tempScriptPath = string.Empty;
            _cancellationTokenSource = null;
            script = null;
            pythonSettings = null;
            projectPath = string.Empty;
            OutputCallback = null;
            StartTime = DateTime.Now;
            Name = "Python Script";
        }

        /// <summary>
        /// Chains to the default constructor first. A null script keeps the name "Python Script".
        /// </summary>
        public PythonScriptJob(PythonScript script, string projectPath) : this()
        {
            Script = script;
            ProjectPath = projectPath;
            Name = script?.Name ?? "Python Script";
            Annotation = $"Executed at {DateTime.Now}";
        }

        /// <summary>
        /// Returns OK on success or after a user stop, and Error for a missing script, demo mode, a
        /// failed extraction, a non-zero exit code or any exception.
        /// </summary>
        public override Status Run()
        {
            // With no script, no file is written and no process is started.
            if (Script == null)
            {
                UpdateProgress(Status.Error, 0);
                return Status.Error;
            }

            // In demo mode the error is stored on the script, so it shows when that script is
            // selected, and progress is reported complete with that error.
            if (License.IsDemoModeActive)
            {
                var demoError = new ErrorOrWarning
                {
                    Status = Status.Error,
                    Code = ErrorOrWarningCode.DemoModePythonScriptsNotAvailable
                };
                Script.LastExecutionError = demoError;
                UpdateProgress(Status.Error, 1.0, demoError);
                return Status.Error;
            }
            try
            {
                StartTime = DateTime.Now;
                _cancellationTokenSource = new CancellationTokenSource();
                
                // Extract bundled runtime only if in Bundled mode
                if (PythonSettings?.PythonMode == PythonMode.Bundled)
                {
                    // Progress shows InstallingPython during extraction. A failed extraction
                    // returns before any temp file is written.
                    UpdateProgress(Status.InstallingPython, 0);
                    var extractResult = PythonSettings.ExtractPythonBundle();
                    
                    if (extractResult.Status != Status.OK)
                    {
                        UpdateProgress(Status.Error, 0);
                        return Status.Error;
                    }
                }
                
                // Get the Python executable path
                string pythonPath = Data.PythonSettings.GetPythonExecutablePath();
                
                // Create a temporary Python script file
                _tempScriptPath = Path.Combine(Path.GetTempPath(), $"renbevia_script_{Guid.NewGuid()}.py");
                // The GUID in the name stops concurrent runs from overwriting each other's file.
                // The file stays until Dispose deletes it.
                File.WriteAllText(_tempScriptPath, Script.Code);

                // Start the process
                _scriptProcess = new Process();
                
                // Set MPLBACKEND environment variable to QtAgg for the process
                if (PythonSettings?.PythonMode == PythonMode.Bundled)
                {
                    // Sets matplotlib's backend for the bundled runtime only. For other modes the
                    // environment inherited from this process applies.
                    _scriptProcess.StartInfo.EnvironmentVariables["MPLBACKEND"] = "QtAgg";
                }
                
                _scriptProcess.StartInfo.FileName = pythonPath;
                
                // Build arguments with project path if available
                _scriptProcess.StartInfo.ArgumentList.Add(_tempScriptPath);
                // ArgumentList passes each entry as a separate argument, so paths with spaces stay
                // whole. The script sees "--project-path" followed by the path.
                if (!string.IsNullOrEmpty(ProjectPath))
                {
                    _scriptProcess.StartInfo.ArgumentList.Add("--project-path");
                    _scriptProcess.StartInfo.ArgumentList.Add(ProjectPath);
                }
                
                // Set working directory to project directory for relative paths in scripts
                if (!string.IsNullOrEmpty(ProjectPath))
                {
                    // ProjectPath is treated as a file path. Example: "projects/motor.rbp" gives
                    // the working directory "projects".
                    var projectDir = Path.GetDirectoryName(ProjectPath);
                    if (projectDir != null && Directory.Exists(projectDir))
                    {
                        _scriptProcess.StartInfo.WorkingDirectory = projectDir;
                    }
                }
                
                _scriptProcess.StartInfo.CreateNoWindow = true;
                // Captured stderr text is what gets parsed into code errors when the exit code is
                // non-zero.
                _scriptProcess.StartInfo.RedirectStandardError = true;
                _scriptProcess.StartInfo.RedirectStandardOutput = true;
                // UseShellExecute must be false for stream redirection and for the custom
                // environment variable.
                _scriptProcess.StartInfo.UseShellExecute = false;
                _scriptProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;

                // Both builders are appended from the process's event-handler threads while Run is
                // blocked waiting.
                var output = new System.Text.StringBuilder();
                var errors = new System.Text.StringBuilder();

                _scriptProcess.OutputDataReceived += (s, d) =>
                {
                    // The end of a stream arrives as a null Data value. Empty lines are skipped as
                    // well, so they reach neither the buffer nor the callback.
                    if (!string.IsNullOrEmpty(d.Data))
                    {
                        output.AppendLine(d.Data);
                        OutputCallback?.Invoke($"[PythonScript] {d.Data}");
                    }
                };

                _scriptProcess.ErrorDataReceived += (s, d) =>
                {
                    if (!string.IsNullOrEmpty(d.Data))
                    {
                        errors.AppendLine(d.Data);
                        OutputCallback?.Invoke($"[PythonScript Error] {d.Data}");
                    }
                };

                // Set up stop delegate
                StopCalculation = () =>
                {
                    // The stop delegate may run on another thread while Run is blocked. Kill(true)
                    // also ends processes the script spawned. Errors while killing, such as the
                    // process exiting between the check and the kill, are reported through the
                    // callback instead of being thrown.
                    try
                    {
                        _cancellationTokenSource?.Cancel();
                        if (_scriptProcess != null && !_scriptProcess.HasExited)
                        {
                            _scriptProcess.Kill(true);
                            UpdateProgress(Status.OK, 1);
                        }
                    }
                    catch (Exception ex)
                    {
                        OutputCallback?.Invoke($"[PythonScriptJob] Error stopping process: {ex.Message}");
                    }
                    return Status.OK;
                };

                UpdateProgress(Status.Running, 0);
                _scriptProcess.Start();
                // Both handlers are attached before Start, and async reading can only begin after
                // Start.
                _scriptProcess.BeginErrorReadLine();
                _scriptProcess.BeginOutputReadLine();

                // Wait for process, polling and reaping on macOS. See TryReapExitedProcess.
                int? reapedExitCode = null;
                // Each 500 ms timeout on macOS tries to reap the child. A successful reap exits
                // the loop with the decoded exit code, which is then used in place of
                // Process.ExitCode.
                while (!_scriptProcess.WaitForExit(500))
                {
                    if (TryReapExitedProcess(_scriptProcess.Id, out int code))
                    {
                        reapedExitCode = code;
                        break;
                    }
                }
                if (!reapedExitCode.HasValue)
                    _scriptProcess.WaitForExit(); // also completes async stdout/stderr
                EndTime = DateTime.Now;

                // A user stop counts as OK whatever exit code the killed process left behind, such
                // as 137.
                if (_cancellationTokenSource.Token.IsCancellationRequested)
                {
                    UpdateProgress(Status.OK, 1);
                    return Status.OK;
                }

                int exitCode = reapedExitCode ?? _scriptProcess.ExitCode;
                if (exitCode == 0)
                {
                    // Clear any previous error on success
                    Script.LastExecutionError = null;
                    UpdateProgress(Status.Finished, 1);
                    return Status.OK;
                }
                else
                {
                    string errorMessage = errors.ToString();
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        // Used when stderr was empty. Example: exit code 2 gives "Script exited
                        // with code 2".
                        errorMessage = $"Script exited with code {exitCode}";
                    }
                    
                    var pythonErrorParser = new PythonErrorParser();
                    // The full stderr text is kept as CompilationError, and the parsed entries
                    // become CodeErrors.
                    var codeErrors = pythonErrorParser.ParseErrors(errorMessage);

                    var warning = new ErrorOrWarning
                    {
                        Status = Status.Error,
                        Code = ErrorOrWarningCode.SignalCalculatorError,
                        CompilationError = errorMessage,
                        CodeErrors = codeErrors
                    };
                    
                    // Store for later display when user selects this script
                    Script.LastExecutionError = warning;
                    
                    // The same error record is stored on the script and added to this job's
                    // ErrorsAndWarnings.
                    ErrorsAndWarnings.Add(warning);
                    UpdateProgress(Status.Error, 1);
                    return Status.Error;
                }
            }
            catch (Exception ex)
            {
                // Catches failures such as a missing interpreter at Start or a temp-file write
                // error. A temp file that was already created is removed only by Dispose.
                OutputCallback?.Invoke($"[PythonScriptJob] Exception: {ex.Message}");
                EndTime = DateTime.Now;
                UpdateProgress(Status.Error, 0);
                return Status.Error;
            }
        }

        public override void Dispose()
        {
            if (_disposed) return;

            try
            {
                if (_scriptProcess != null && !_scriptProcess.HasExited)
                {
                    // Kills the whole process tree before the process object is released.
                    _scriptProcess.Kill(true);
                }

                _scriptProcess?.Dispose();
                _cancellationTokenSource?.Dispose();
                
                if (!string.IsNullOrEmpty(_tempScriptPath) && File.Exists(_tempScriptPath))
                {
                    // A failed delete is ignored, so a locked temp file does not stop the rest of
                    // disposal.
                    try { File.Delete(_tempScriptPath); } catch { }
                }
            }
            catch (Exception ex)
            {
                OutputCallback?.Invoke($"[PythonScriptJob] Error disposing: {ex.Message}");
            }
            finally
            {
                _disposed = true;
            }
        }
    }
}
