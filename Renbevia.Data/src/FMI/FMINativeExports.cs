using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Renbevia.Data.Analysis;
using Renbevia.Data.Repository;
// These exports provide a native C# entry-point environment
// Each function is callable from C and can control a transient simulation through FMIAnalysisJob

namespace Renbevia.Data.FMI;

/// <summary>
/// All entry points share one static set of loaded model, design and job, so the process can hold
/// only one model instance at a time, which matches canBeInstantiatedOnlyOncePerProcess in the
/// generated description.
/// </summary>
public static unsafe class FMINativeExports
{
    // This variable is used for debug logging
    static bool is_log_enabled = false;

    // These variables hold the objects built for the simulation and are used for simulation process
    static SQLiteProjectRepository? repository;
    static Design? design;
    static FMIAnalysisJob? job;
    
    // These variables are helpful for getting number of inputs, outputs, and parameters
    static int numInputs;
    static int numOutputs;
    static int numParameters;

    // These arrays are allocated to match the input/output/parameter counts of the model
    static double[]? inputs;
    static double[]? outputs;
    static double[]? parameters;

    // Log function prints the input string for diagnostic and debugging if enabled
    static void Log(string msg) {
        if (!is_log_enabled || string.IsNullOrWhiteSpace(msg)) {
            return;
        }
        Console.WriteLine("[C# FMI] " + msg);
    }

    // Error buffer variables to store the latest error and protect concurrent access with a lock
    static string _lastError = "";
    /// <summary>
    /// The last error is guarded by a lock because hosts may read it from a thread other than the
    /// one that set it.
    /// </summary>
    static readonly object _errLock = new();
    
    // Store last error message in a thread-safe way and log it for diagnostic purposes
    static void SetLastError(string msg) {
        // An empty message is ignored, so a stale error is never overwritten with an empty string.
        if (string.IsNullOrEmpty(msg)) {
            return;
        }

        lock (_errLock) {
            _lastError = msg;
        }
        Log(msg);
    }


    // Activates a license from raw native string pointer, logs the activation steps and returns success status
    [UnmanagedCallersOnly(EntryPoint = "ActivateLicenseFromAOT", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static byte ActivateLicenseFromAOT(nint utf8Key)
    {
        try
        {
            string? key = Marshal.PtrToStringUTF8(utf8Key);
            if (string.IsNullOrEmpty(key))
            {
                SetLastError("License key is null or empty");
                return 0;
            }

            Log("Activating license");
            // This blocks on the asynchronous activation because a native entry point cannot
            // await.
            LoginStatus result = License.ActivateUserAsync(key!, null, true).Result;
            if (result != LoginStatus.LicenseOK)
            {
                SetLastError($"License activation failed ({result})");
                return 0;
            }
            return 1;
        }
        catch (Exception ex)
        {
            SetLastError("ActivateLicense exception(" + ex.Message + ")");
            return 0;
        }
    }

    // Loads a model file using a project repository, searches for the first design and returns success status
[UnmanagedCallersOnly(EntryPoint = "LoadModelFromFile", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static byte LoadModelFromFile(nint utf8Path)
    {
        try
        {
            string? path = Marshal.PtrToStringUTF8(utf8Path);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                SetLastError("Model file not found: " + path);
                return 0;
            }

            Log("Loading model from: " + path);
            // Loading replaces the previous repository and design but leaves any existing job in
            // place.
            repository = new SQLiteProjectRepository(path);
            // Only the first design in the project is used.
            design = repository.Project.Designs.FirstOrDefault();

            if (design is null)
            {
                SetLastError("No design found in repository");
                return 0;
            }
            Log("Model loaded successfully");
            return 1;
        }
        catch (Exception ex)
        {
            SetLastError("LoadModelFromFile exception(" + ex.Message + ")");
            return 0;
        }
    }

    // This function evaluates a FMU export device found in the loaded design circuit,
    // populates input/output/parameter counts, allocates arrays and returns the counts to the caller
    [UnmanagedCallersOnly(EntryPoint = "GetModelIO", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static int GetModelIO(int* numInputsPtr, int* numOutputsPtr, int* numParametersPtr)
    {
        // The return value is 1 for success and 0 for failure; the counts are written only on
        // success.
        if (numInputsPtr == null || numOutputsPtr == null || numParametersPtr == null)
        {
            return 0;
        }
        if (design is null)
        {
            return 0;
        }

        // The device is found first by its type and, failing that, by its library item name.
        var fmuDevice = design.Circuit
            .Devices
            .OfType<Renbevia.Data.Model.Control.FMI.FMUExport>()
            .FirstOrDefault()
            ?? design.Circuit.GetDevicesByLibraryItemName("FMU (Export)").FirstOrDefault();

        if (fmuDevice is null)
        {
            SetLastError("FMU export device not found in circuit");
            return 0;
        }

        // A ControlOut pin drives the circuit, so it counts as an FMU input; a ControlIn pin
        // counts as an output. This mirrors the causality used in the model description.
        numInputs = fmuDevice.Pins.Count(p => p.Type == SignalType.ControlOut);
        numOutputs = fmuDevice.Pins.Count(p => p.Type == SignalType.ControlIn);
        
        // This variable counts only the circuit variables of the FMU device
        numParameters = fmuDevice.Circuit.Variables.Count;

        *numInputsPtr = numInputs;
        *numOutputsPtr = numOutputs;
        *numParametersPtr = numParameters;

        inputs = new double[numInputs];
        outputs = new double[numOutputs];
        parameters = new double[numParameters];

        Log($"Inputs={numInputs}, Outputs={numOutputs}, Parameters={numParameters}");
        return 1;
    }

    // This function enables or disables debug logging in the C# FMI adapter
    [UnmanagedCallersOnly(EntryPoint = "SetDebugLogging", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static byte SetDebugLogging(byte enabled)
    {
        // The flag is set before the log call, so the log message appears only when logging is
        // being enabled.
        is_log_enabled = enabled != 0;
        Log("SetDebugLogging started");
        return 1;
    }

    // This function returns the last error message stored in the adapter, allocated as a native UTF-8 string
    [UnmanagedCallersOnly(EntryPoint = "GetLastErrorFMI", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static nint GetLastErrorFMI()
    {
        lock (_errLock) {
            // The string is allocated with CoTaskMem, so the caller must release it through
            // FreeMem, which uses the matching free; a zero pointer passed to FreeMem is ignored.
            return Marshal.StringToCoTaskMemUTF8(_lastError);
        }
    }

    // Releases a pointer previously allocated by the adapter's native string helpers
    [UnmanagedCallersOnly(EntryPoint = "FreeMem", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static void FreeMem(nint p)
    {
        if (p != 0)
        {
            Marshal.FreeCoTaskMem(p);
        }
            
    }

    // Prepares model simulation, prepares transient analysis input, builds the job for the simulation
    [UnmanagedCallersOnly(EntryPoint = "EnterInitializationMode", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static byte EnterInitializationMode(double end_time)
    {
        try
        {
            Log("EnterInitializationMode started");
            if (design is null)
            {
                SetLastError("EnterInitializationMode failed: design is null");
                return 0;
            }

            // The step size is fixed at 1e-5 s here, independent of the stepSize written into the
            // DefaultExperiment.
            var transientSolver = new TransientSolver(design)
            {
                TimeStep = 0.00001,   // Sets the timestep size (in seconds) for the transient solver
                EndTime = end_time,   // Sets the endpoint of the simulation in seconds, these are passed from the FMI
                FixedTimeStep = true // Sets whether the solver uses fixed timesteps (static) or adaptive timestep control for improved accuracy and stability 
            };

            if (transientSolver is null)
            {
                SetLastError("EnterInitializationMode failed: could not create TransientSolver");
                return 0;
            }

            Log("TransientSolver created");

            // This job contains the simulation 
            job = new FMIAnalysisJob(transientSolver, "fmi");

            if (job is null)
            {
                SetLastError("EnterInitializationMode failed: could not create FMIAnalysisJob");
                return 0;
            }

            Log("Job created");
            // This function must be called AFTER changing the parameter values
            // (e.g., timestep, endTime) and BEFORE doStep
            var initStatus = job.Initialization(is_log_enabled);
            if (initStatus != Status.OK)
            {
                // The job is disposed on failure but the static field keeps its reference. This
                // same pattern of disposing on a failed status is followed in the entry points
                // below.
                SetLastError(job.ResumeErrorAndWarningMessage("EnterInitializationMode failed"));
                job.Dispose();
                return 0;
            }

            Log("EnterInitializationMode completed.");
            return 1;
        }
        // Hides the detailed exception, just report an exception
        catch (Exception ex)
        {
            SetLastError("EnterInitializationMode exception(" + ex.Message + ")");
            return 0;
        }
    }

    // This function finalizes the initialization of the model (job) and prepare it for simulation steps
    [UnmanagedCallersOnly(EntryPoint = "ExitInitializationMode", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static byte ExitInitializationMode()
    {
        try
        {
            if (job is null)
            {
                return 0;
            }

            var exitStatus = job.ExitInitializationMode();
            if (exitStatus != Status.OK)
            {
                SetLastError(job.ResumeErrorAndWarningMessage("ExitInitializationMode failed"));
                job.Dispose();
                return 0;
            }
            Log("Solver initialized.");
            return 1;
        }
        // Hides the detailed exception, just report an exception
        catch (Exception ex)
        {
            SetLastError("ExitInitializationMode exception (" + ex.Message + ")");
            return 0;
        }
    }

    // Advances a simulation job one step, uses the provided current time and step size, returns success status
    [UnmanagedCallersOnly(EntryPoint = "DoStep", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static byte DoStep(double currentTime, double stepSize)
    {
        try
        {
            if (job is null)
            {
                return 0;
            }
            Log($"Doing solver step at time {currentTime} with step size {stepSize}");
            // Only the step size is passed to the job; the current time is used only for logging.
            var doStepStatus = job.DoStep(stepSize);
            if (doStepStatus != Status.OK)
            {
                SetLastError(job.ResumeErrorAndWarningMessage("DoStep failed"));
                job.Dispose();
                return 0;
            }
            Log("Step finished");
            return 1;
        }
        // Hides the detailed exception, just report an exception
        catch (Exception ex)
        {
            SetLastError("DoStep exception (" + ex.Message + ")");
            return 0;
        }
    }

    // Terminates the active simulation job and releases job resources
    [UnmanagedCallersOnly(EntryPoint = "Terminate", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static byte Terminate()
    {
        try
        {
            if (job is null)
            {
                Log("No Job existing.");
                // Having no job counts as a successful termination, so repeated Terminate calls
                // return 1.
                return 1;              
            }
            Log("End the simulation.");
            
            // Call the Terminate analysis function  
            var terminateStatus = job.Terminate();
            if (terminateStatus != Status.OK)
            {
                SetLastError(job.ResumeErrorAndWarningMessage("Terminate failed"));
                job.Dispose();
                return 0;
            }
            
            // Release resources of the simulation
            job.Dispose();
            Log("Solver terminated.");
            return 1;
        }
        // Hides the detailed exception, just report an exception
        catch (Exception ex)
        {
            SetLastError("Terminate exception (" + ex.Message + ")");
            return 0;
        }
    }

    // Gets device inputs from FMI, stores them in an array and passes them to the simulation through the SetFMIInputs method of FMIAnalysisJob
    [UnmanagedCallersOnly(EntryPoint = "SetInputs", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static byte SetInputs(nuint* index, double* values, nuint n)
    {
        try
        {
            if (job is null)
            {
                return 0;
            }
            // Pointers are checked before n, so a call with null pointers fails even when n is 0.
            if (index == null || values == null)
            {
                return 0;
            }
            if (n == 0)
            {
                return 1;
            }
            Log($"Setting inputs (n={n})");
            
            // Copy the unmanaged (C) values into a managed (C#) array to allow safe pinning 
            int count = (int)n;

            nuint[] fmiIndices = new nuint[count];
            double[] fmiValues = new double[count];
            for (int i = 0; i < count; i++)
            {
                fmiIndices[i] = index[i];
                fmiValues[i] = values[i];
            }

            // Call the setFMIInputs function from the simulation execution method
            var status = job.SetFMIInputs(fmiIndices, fmiValues);
            if (status != Status.OK)
            {
                SetLastError(job.ResumeErrorAndWarningMessage("SetInputs"));
                job.Dispose();
                return 0;
            }
            Log("Inputs successfully sent");
            return 1;
        }
        // Hides the detailed exception, just report an exception
        catch (Exception ex)
        {
            SetLastError("SetInputs exception (" + ex.Message + ")");
            return 0;
        }
    }

    // Gets device outputs from simulation, retrieves them via GetFMIOutputs and writes them to the caller (Projecting to FMI)
    [UnmanagedCallersOnly(EntryPoint = "GetOutputs", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static byte GetOutputs(nuint* index, double* values, nuint n)
    {
        try
        {
            if (job is null)
            {
                return 0;
            }
            if (index == null || values == null)
            {
                return 0;
            }
            if (n == 0)
            {
                return 1;
            }
            Log($"Getting outputs (n={n})");

            int count = (int)n;

            // Copy the unmanaged (C) values into a managed (C#) array to allow safe pinning 
            nuint[] fmiIndices = new nuint[count];
            double[] fmiValues = new double[count];
            // The caller's current values are copied in as well as the indices, and the results
            // are then written back into the same caller buffer.
            for (int i = 0; i < count; i++)
            {
                fmiIndices[i] = index[i];
                fmiValues[i] = values[i];
            }
            // Call the getFMIOutputs function from the simulation execution method
            var status = job.GetFMIOutputs(fmiIndices, fmiValues);
            if (status != Status.OK)
            {
                SetLastError(job.ResumeErrorAndWarningMessage("GetOutputs"));
                job.Dispose();
                return 0;
            }
            for (int i = 0; i < count; i++)
            {
                values[i] = fmiValues[i];
            }
            Log("Outputs successfully returned");
            return 1;
        }
        // Hides the detailed exception, just report an exception
        catch (Exception ex)
        {
            SetLastError("GetOutputs exception (" + ex.Message + ")");
            return 0;
        }
    }
    
    // Sets a circuit variable in the loaded design by name and value
    [UnmanagedCallersOnly(EntryPoint = "SetParameter", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static byte SetParameter(nint nameUtf8, double value)
    {
        try
        {
            if (design is null)
            {
                return 0;
            }

            string? name = Marshal.PtrToStringUTF8(nameUtf8);

            if (string.IsNullOrEmpty(name))
            {
                SetLastError("SetParameter failed: name is null or empty");
                return 0;
            }
            
            var circuit = design.Circuit;

            if (circuit is null)
            {
                SetLastError("SetParameter failed: circuit is null");
                return 0;
            }
            
            if (circuit.Variables is null || circuit.Variables.Count() == 0)
            {
                SetLastError("SetParameter failed: no variables in circuit");
                return 0;
            }

            // The value is stored as text in the invariant culture; when several
            // variables share the name, only the first one is changed.
            if (circuit.Variables.FirstOrDefault(v => v.Name == name) is not null)
            {
                circuit.Variables.First(v => v.Name == name).Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                Log($"SetParameter: name={name}, value={value}");
                return 1;
            }

            SetLastError($"SetParameter failed: name={name}, value={value}");
            return 0;
        }
        // Hides the detailed exception, just report an exception
        catch (Exception ex)
        {
            SetLastError("SetParameter exception (" + ex.Message + ")");
            return 0;
        }
    }
    
    // Disposes job and clears cached state and counts, for using tool environment cleanly
    [UnmanagedCallersOnly(EntryPoint = "DisposeModel", CallConvs = new[] { typeof(CallConvCdecl) })]
    public static void DisposeModel()
    {
        Log("Disposing FMI model");
        // Cached state is cleared only when a job exists, so after a load with no job the design
        // and repository stay loaded. The arrays are never cleared.
        if (job is not null)
        {
            try { job?.Dispose(); } catch (Exception ex) { Log(ex.ToString()); }
            finally
            {
                job = null;
                design = null;
                repository = null;
                numInputs = 0;
                numOutputs = 0;
                numParameters = 0;
            }
        }
    }
}
