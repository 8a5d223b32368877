/*
 * Wraps one native solver instance behind managed methods. The constructor creates the native
 * object through Construct and passes it a function pointer for status callbacks. The returned
 * handle is forwarded as the first argument of most later native calls. Scope buffers are
 * ScopeMemory blocks kept in a dictionary keyed by scope GUID. ConfigureScopeMemory hands native
 * code their data and count pointers plus a resize callback, so the solver writes samples directly
 * and calls back into UpdateArraySize when it needs more room. Status reports go through
 * ReportStatus, and teardown frees the native solver before the scope memories.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;

namespace Renbevia.Data.Analysis;

/// <summary>
/// Owns the native solver handle and every ScopeMemory registered with it; both are released
/// together in Dispose(bool).
/// </summary>
public class SolverNativeBridge: ISolverNativeBridge, IDisposable
{
    /// <summary>
    /// Every DllImport in this class names this path, and the runtime loads the library on the
    /// first native call, so a missing or wrong-architecture file fails as soon as the constructor
    /// calls Construct.
    /// </summary>
    private const String libraryPath = "Resources/libRenbevia.Solvers.linux-arm64.so";
    
    //Delegate to get the status of the calculation
    private delegate void NativeRepeortStatusDelegate(Status status, double progress, ErrorOrWarningCode code, String deviceOrConnectorID, Int32 pinIndex, string parameterName, string parameterExpression);
    /// <summary>
    /// Held in a field so the delegate stays reachable while native code keeps the function pointer
    /// taken from it; the pointer alone does not keep the delegate alive.
    /// </summary>
    private NativeRepeortStatusDelegate? _reportStatusDelegate;
    /// <summary>
    /// When set, ReportStatus forwards every report here and ErrorsAndWarnings is not filled from
    /// status callbacks.
    /// </summary>
    private UpdateProgressDelegate? _reportStatusDelegateRelay;    
    /// <summary>
    /// Handed to Construct; it stays callable only as long as _reportStatusDelegate remains
    /// referenced.
    /// </summary>
    private IntPtr _reportStatusDelegatePtr;

    //Delegate to dynamically update array size
    private delegate Status UpdateArraySizeDelegate(string scopeGuid, Int32 newRequiredSize, out IntPtr newArrayData ,double sampling_time, double first_sample_time);
    /// <summary>
    /// Kept referenced for the same lifetime reason, because its pointer is handed to native code
    /// for each configured scope.
    /// </summary>
    private UpdateArraySizeDelegate? _updateArraySizeDelegate;
    /// <summary>
    /// A single pointer shared by every scope passed to CallSetScopeMemoryAdress.
    /// </summary>
    private readonly IntPtr _updateArraySizeDelegatePtr;
    
    /// <summary>
    /// Native solver handle; DisposeNativeSolver resets it to IntPtr.Zero, which is how repeat
    /// disposal skips the native free.
    /// </summary>
    IntPtr m_pNativeObject;

    /// <summary>
    /// Filled by status callbacks only while no relay is set, and by UpdateArraySize allocation
    /// failures whether or not a relay is set.
    /// </summary>
    public List<ErrorOrWarning> ErrorsAndWarnings { get; set; }
    
    /// <summary>
    /// Managed delegate for the C++ callback methods
    /// </summary>
    void ReportStatus(Status status, double progress, ErrorOrWarningCode code, String deviceOrConnectorID, Int32 pinIndex, string parameterName, string parameterExpression)
    {
        // Stays null for statuses other than Error and Warning, so a relay receives null with
        // plain progress updates.
        ErrorOrWarning? error = null;
        if (status == Status.Error || status == Status.Warning)
        {
            error = new ErrorOrWarning()
            {
                Code = code,
                DeviceOrConnectorID = deviceOrConnectorID,
                Status = status,
                ParameterName = parameterName,
                ParameterExpression = parameterExpression
            };
        }

        // Example: a Warning with a relay set reaches the relay as (Warning, progress, error) and
        // the list is untouched; with no relay the list gains one entry and the progress value is
        // dropped.
        if (_reportStatusDelegateRelay != null)
        {
            _reportStatusDelegateRelay?.Invoke(status, progress, error);
        }
        else
        {
            if (error != null)
                ErrorsAndWarnings.Add(error);
        }
    }

    /// <summary>
    /// Can be called after construction; passing null switches reporting back to the
    /// ErrorsAndWarnings list.
    /// </summary>
    public void SetUpdateProgressDelegate(UpdateProgressDelegate? updateProgressDelegate = null)
    {
        _reportStatusDelegateRelay = updateProgressDelegate;
    }

    /// <summary>
    /// Managed constructor
    /// </summary>
    public SolverNativeBridge(SolverType solverType, UpdateProgressDelegate? updateProgressDelegate = null)
    {
        // The delegate is stored in the field before the pointer is taken, so the object behind
        // the pointer is the one kept alive.
        _reportStatusDelegate = ReportStatus;
        _reportStatusDelegatePtr = Marshal.GetFunctionPointerForDelegate(_reportStatusDelegate);

        _reportStatusDelegateRelay = updateProgressDelegate;
        
        _updateArraySizeDelegate = UpdateArraySize;
        _updateArraySizeDelegatePtr = Marshal.GetFunctionPointerForDelegate(_updateArraySizeDelegate);
        
        ErrorsAndWarnings = new List<ErrorOrWarning>();
        // The relay and the list are both set before this call, so status reports made during
        // Construct already have somewhere to go.
        m_pNativeObject = Construct(solverType, _reportStatusDelegatePtr);
    }

    /// <summary>
    /// Called from native code when a scope buffer must grow. It looks up the scope, resizes it,
    /// and returns the new data pointer together with OK. An unknown GUID or a failed resize
    /// returns Error with IntPtr.Zero, and the two handled exception types are turned into a status
    /// instead of leaving the callback.
    /// </summary>
    private Status UpdateArraySize(
        [MarshalAs(UnmanagedType.LPStr)] String scopeGuid,
        Int32 newRequiredSize,
        out IntPtr newDataArrayPtr,
        double sampling_time,
        double first_sample_time)
    {
        try
        {
            // An out parameter must be assigned on every return; setting it first covers the
            // unknown-GUID exit.
            newDataArrayPtr = IntPtr.Zero;

            if (!ScopeData.ContainsKey(scopeGuid))
                return Status.Error;

            var scopeMemory = ScopeData[scopeGuid];

            scopeMemory.Resize(newRequiredSize);
            // Read after Resize so the native side receives the data pointer as it stands once the
            // resize is done.
            newDataArrayPtr = scopeMemory.data_ptr;

            // A non-positive value keeps the previous sampling time; the test helper's default of
            // 0 therefore leaves it unchanged.
            if (sampling_time > 0) scopeMemory.sampling_time = sampling_time;

            // NaN marks "no first sample time" and is stored as null; the test helper's default
            // NaN clears the stored value.
            if (!double.IsNaN(first_sample_time))
                scopeMemory.first_sample_time = first_sample_time;
            else
                scopeMemory.first_sample_time = null;
            return Status.OK;
        }
        catch (OutOfMemoryException)
        {
            newDataArrayPtr = IntPtr.Zero;
            // The detail is only recorded when the GUID is registered; allocated_size is read
            // after the failed Resize and reported next to the requested count.
            if (ScopeData.TryGetValue(scopeGuid, out var scopeMemory))
                ErrorsAndWarnings.Add(new ErrorOrWarning
                {
                    Status = Status.Error,
                    Code = ErrorOrWarningCode.ImpossibleToAllocateMemoryError,
                    ParameterName = scopeGuid,
                    ParameterExpression = BuildScopeAllocationFailureDetail(
                        scopeGuid,
                        newRequiredSize,
                        scopeMemory.allocated_size)
                });

            return Status.Error;
        }
        catch (ArgumentOutOfRangeException)
        {
            // Handled like the OutOfMemoryException branch, for sizes the resize rejects with
            // ArgumentOutOfRangeException.
            newDataArrayPtr = IntPtr.Zero;
            if (ScopeData.TryGetValue(scopeGuid, out var scopeMemory))
                ErrorsAndWarnings.Add(new ErrorOrWarning
                {
                    Status = Status.Error,
                    Code = ErrorOrWarningCode.ImpossibleToAllocateMemoryError,
                    ParameterName = scopeGuid,
                    ParameterExpression = BuildScopeAllocationFailureDetail(
                        scopeGuid,
                        newRequiredSize,
                        scopeMemory.allocated_size)
                });

            return Status.Error;
        }
    }


    // normal dispose, free managed resources
    void IDisposable.Dispose()
    {
        Dispose(disposing: true);
    }

    /// <summary>
    /// Managed dispose
    /// </summary>
    public void DisposeNativeSolver()
    {
        // The zero check makes repeated calls no-ops; Stop runs before the native Dispose so the
        // solver is halted before its object is freed.
        if (m_pNativeObject != IntPtr.Zero)
        {
            Stop();

            // Resolves to the extern overload taking an IntPtr, not to the managed Dispose(bool).
            Dispose(m_pNativeObject);
            m_pNativeObject = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Guards Dispose(bool) so the native free and the scope disposal run at most once per
    /// instance.
    /// </summary>
    private bool disposed = false;
    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            // The native solver is freed before the scope memories, so the buffers it was given
            // outlive it.
            DisposeNativeSolver();

            // dispose all scope memories
            foreach (var keyValue in ScopeData)
                keyValue.Value.Dispose();
                    
            // Only the explicit Dispose path passes true; the finalizer passes false and has no
            // need to suppress itself.
            if (disposing)
                GC.SuppressFinalize(this);

            disposed = true;    // Mark this instance as disposed 
        }
    }

    /// <summary>
    /// Runs the same cleanup when Dispose was never called.
    /// </summary>
    ~SolverNativeBridge()
    {
        // Finalizer calls Dispose(false)
        Dispose(false);
    }

    /// <summary>
    /// The returned handle becomes m_pNativeObject and is passed back as SolverObjectPtr in later
    /// calls.
    /// </summary>
    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern IntPtr Construct(SolverType solverType, IntPtr reportStatusDelegatePtr);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern void Dispose(IntPtr SolverObjectPtr);

    /// <summary>
    /// String parameters without MarshalAs use the default string marshalling for DllImport, while
    /// those marked LPUTF8Str are passed explicitly as UTF-8.
    /// </summary>
    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallAddDevice(IntPtr SolverObjectPtr, ModelType modelType, String guid, String subcircuitGuid, String subcircuiDefinitiontGuid);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallSetDeviceParameter(IntPtr SolverObjectPtr, String deviceGuid, 
        String parameterName, 
        [MarshalAs(UnmanagedType.LPUTF8Str)] String parameter_expression,
        String subcircuitGuid);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallSetAnalysisParameter(IntPtr SolverObjectPtr, SolverParameter parameter, [MarshalAs(UnmanagedType.LPUTF8Str)] String parameter_expression);

    /// <summary>
    /// The optional null arguments reach native code as null pointers.
    /// </summary>
    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallSetVariable(
        IntPtr SolverObjectPtr, 
        String variable_name, 
        [MarshalAs(UnmanagedType.LPUTF8Str)] String variable_expression, 
        String subcircuit_definition_id = null, 
        String subcircuit_instance_id = null);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallSetThermalData(IntPtr SolverObjectPtr, String thermalDataId, ThermalDataType type, String array1, String array2, double temperature, double voltage);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallSetThermalDataComputationMethod(IntPtr SolverObjectPtr, String thermalDataId, ThermalDataType type, ThermalComputationMethodType thermalComputationMethodType, String Formula);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallSetThermalDataCustomTable(IntPtr SolverObjectPtr, String thermalDataId, String customTableName, String axis_data, String data);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallSetScope(IntPtr SolverObjectPtr, 
        String deviceGuid, 
        String scopeGuid, 
        ScopeType scopeType, 
        Int32 controlPinIndex,
        String subcircuitGuid);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallSetConnection(IntPtr SolverObjectPtr,
        String deviceGuid, 
        String pinName,
        String connectorGuid,
        String subcircuitGuid);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallSolve(IntPtr SolverObjectPtr);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallGetScopeData(
        IntPtr SolverObjectPtr, 
        String scopeGuid,
        out IntPtr arrayData,
        out Int32 arraySize);

    /// <summary>
    /// Raw pointers let native code write samples and the item count straight into memory owned by
    /// a ScopeMemory; the callback pointer is how it asks for more room.
    /// </summary>
    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private unsafe static extern Status CallSetScopeMemoryAdress(IntPtr SolverObjectPtr,
        String scopeGuid,
        double* arrayData,
        Int32* numberOfItems,
        Int32 allocatedSize,
        IntPtr updateArraySizeDelegatePtr);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallStop(IntPtr SolverObjectPtr);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallCheckCircuitConsistency(IntPtr SolverObjectPtr);

    /// <summary>
    /// Takes no solver handle; the result is written into the buffer behind arrayData.
    /// </summary>
    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private unsafe static extern Status CallFFT(double* in_array, Int32 in_size, IntPtr arrayData);

    /// <summary>
    /// Takes no solver handle; results come back through the two out doubles.
    /// </summary>
    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private unsafe static extern Status NonUniformelySampledDFT(double* x, double* y, Int32 size, double target_frequency, double xmin, double xmax, out double out_real, out double out_imag);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallClearScopesData(IntPtr SolverObjectPtr, Boolean clear_all, double start_time);



    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallSetLogLevel(IntPtr SolverObjectPtr, LogType log_type, Int32 log_level);



    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallSetDebugLogging(IntPtr SolverObjectPtr, Boolean is_log_enabled);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallEnterInitializationMode(IntPtr SolverObjectPtr);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallExitInitializationMode(IntPtr SolverObjectPtr);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallDoStep(IntPtr SolverObjectPtr, double stepSize);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private static extern Status CallTerminate(IntPtr SolverObjectPtr);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private unsafe static extern Status CallSetFMIInputs(IntPtr solverObjectPtr, nuint* index, double* values, nuint n);

    [DllImport(libraryPath), SuppressUnmanagedCodeSecurity]
    private unsafe static extern Status CallGetFMIOutputs(IntPtr solverObjectPtr, nuint* index, double* values, nuint n);
    
    /// <summary>
    /// The public wrappers from here pass m_pNativeObject through and return the native Status
    /// without interpreting it.
    /// </summary>
    public Status AddDevice(ModelType modelType, String guid, String subcircuitGuid = null, String subcircuiDefinitionGuid = null)
    {
        return CallAddDevice(m_pNativeObject, modelType, guid, subcircuitGuid, subcircuiDefinitionGuid);
    }

    public Status SetDeviceParameter(String deviceGuid, String parameterName, String parameter_expression, String subcircuitGuid = null)
    {
        return CallSetDeviceParameter(m_pNativeObject, deviceGuid, parameterName, parameter_expression, subcircuitGuid);
    }

    public Status SetConnection(String deviceGuid, String pinName, String connectorGuid, String subcircuitGuid = null)
    {
        return CallSetConnection(m_pNativeObject, deviceGuid, pinName, connectorGuid, subcircuitGuid);
    }

    public Status SetScope(String deviceGuid, String scopeGuid, ScopeType scopeType, Int32 controlPinIndex = 0, String subcircuitGuid = null)
    {
        return CallSetScope(m_pNativeObject, deviceGuid, scopeGuid, scopeType, controlPinIndex, subcircuitGuid);
    }

    public unsafe Status ConfigureScopeMemory(String scopeGuid, bool unique_time_scope = false)
    {
        // A GUID that is already registered returns Error before any native call, so each GUID is
        // configured once through this path.
        if (ScopeData.ContainsKey(scopeGuid))
            return Status.Error;

        // Buffers start at one element and grow later through UpdateArraySize.
        var initialSize = 1;

        // With unique_time_scope the time scope's existing ScopeMemory is reused under a second
        // key, so the time scope must be configured first or the indexer throws
        // KeyNotFoundException.
        var memory = unique_time_scope ? ScopeData[Constants.TransientAnalysis_TimeScopeGuid] : new ScopeMemory(initialSize);
        ScopeData[scopeGuid] = memory;

        // The IntPtr fields are converted to typed pointers for the native signature;
        // allocated_size tells native code the current capacity.
        return CallSetScopeMemoryAdress(m_pNativeObject,
            scopeGuid,
            (double*)memory.data_ptr.ToPointer(),
            (Int32*)memory.size_ptr.ToPointer(),
            memory.allocated_size,
            _updateArraySizeDelegatePtr);
    }

    /// <summary>
    /// Calls UpdateArraySize directly; the defaults 0 and NaN keep the stored sampling time and
    /// clear the first sample time.
    /// </summary>
    internal Status InvokeUpdateArraySizeForTesting(string scopeGuid,
        Int32 newRequiredSize,
        out IntPtr newDataArrayPtr,
        double samplingTime = 0,
        double firstSampleTime = double.NaN)
    {
        return UpdateArraySize(scopeGuid, newRequiredSize, out newDataArrayPtr, samplingTime, firstSampleTime);
    }

    /// <summary>
    /// Overwrites any existing entry, unlike ConfigureScopeMemory, and makes no native call.
    /// </summary>
    internal void RegisterScopeMemoryForTesting(string scopeGuid, ScopeMemory scope)
    {
        ScopeData[scopeGuid] = scope;
    }

    public Status Solve()
    {
        return CallSolve(m_pNativeObject);
    }

    public Status Stop()
    {
        return CallStop(m_pNativeObject);
    }

    public Status SetAnalysisParameter(SolverParameter parameter, String expression)
    {
        return CallSetAnalysisParameter(m_pNativeObject, parameter, expression);
    }

    public Status ClearScopesData(bool clear_all, double start_time)
    {
        return CallClearScopesData(m_pNativeObject, clear_all, start_time);
    }

    public Status SetThermalData(String thermalDataID, ThermalDataType type, DoubleArrayParameter array1, DoubleArrayParameter array2, double temperature, double voltage)
    {
        return CallSetThermalData(m_pNativeObject, thermalDataID, type, array1.UserValue, array2.UserValue, temperature, voltage);
    }

    public Status SetThermalDataComputationMethod(String thermalDataID, ThermalDataType thermalDataType, ThermalComputationMethodType thermalComputationMethodType, String Formula = "")
    {
        return CallSetThermalDataComputationMethod(m_pNativeObject, thermalDataID, thermalDataType, thermalComputationMethodType, Formula);
    }

    public Status SetThermalDataCustomTable(String thermalDataID, String customTableName, String axis_data, String data)
    {
        return CallSetThermalDataCustomTable(m_pNativeObject, thermalDataID, customTableName, axis_data, data);
    }

    /// <summary>
    /// Keyed by scope GUID; each ScopeMemory is disposed in Dispose(bool).
    /// </summary>
    private Dictionary<String, ScopeMemory> ScopeData = new Dictionary<String, ScopeMemory>();

    /// <summary>
    /// Returns the live ScopeMemory reference whose pointers were handed to native code, not a
    /// snapshot.
    /// </summary>
    public Status GetScopeData(String scopeGuid, out ScopeMemory scope_data)
    {
        if (ScopeData.TryGetValue(scopeGuid, out var scopeMemory))
        {
            scope_data = scopeMemory;
            return Status.OK;
        }
        else
        {
            scope_data = null;
            return Status.Error;
        }
            
    }

    public Status CheckCircuitConsistency()
    {
        return CallCheckCircuitConsistency(m_pNativeObject);
    }

    public unsafe Status FFT(ref double[] in_array, out double[] out_array)
    {
        // Indexing element 0 throws IndexOutOfRangeException for an empty input, so callers must
        // pass at least one sample.
        fixed (double* in_ptr = &in_array[0])
        {
            // Example: an input of 8 samples gives 5 output values, and an input of 7 gives 4.
            var half_size = (in_array.Length / 2) + 1;
            // Pinned so its address stays fixed while native code writes into it.
            var lDataHandle = GCHandle.Alloc(new double[half_size], GCHandleType.Pinned);
            IntPtr outArray;
            Status result;

            try
            {
                outArray = lDataHandle.AddrOfPinnedObject();
                result = CallFFT(in_ptr, in_array.Length, outArray);
                out_array = new double[half_size];
                // The pinned array is copied into a fresh array so the pinned one can be released
                // in the finally block.
                if (lDataHandle.Target is double[] buffer)
                    buffer.CopyTo(out_array, 0);
                else
                    return Status.Error;

                return result;
            }
            finally
            {
                // Runs on every exit, including the early Error return and exceptions, so the
                // pinned handle is always released.
                lDataHandle.Free();
            }
        }
    }

    /// <summary>
    /// The caller must keep both pointers valid for size elements for the duration of the call.
    /// </summary>
    public unsafe Status NonUniformSampledDFT(double* x_start, double* y_start, int size,double target_frequency, double xmin, double xmax, out double out_real, out double out_imag)
    {
        return NonUniformelySampledDFT(x_start, y_start, size, target_frequency, xmin, xmax, out out_real, out out_imag);
    }

    public Status SetVariable(string variable_name, string variable_expression, string subcircuit_definition_id = null, string subcircuit_instance_id = null)
    {
        return CallSetVariable(m_pNativeObject, variable_name, variable_expression, subcircuit_definition_id, subcircuit_instance_id);
    }

    public Status SetLogLevel(LogType log_type, int log_level)
    {
        return CallSetLogLevel(m_pNativeObject, log_type, log_level);
    }

    public Status FMISetDebugLogging(bool is_log_enabled)
    {
        return CallSetDebugLogging(m_pNativeObject, is_log_enabled);
    }

    public Status FMIEnterInitializationMode()
    {
        return CallEnterInitializationMode(m_pNativeObject);
    }

    public Status FMIExitInitializationMode()
    {
        return CallExitInitializationMode(m_pNativeObject);
    }

    public Status FMIDoStep(double stepSize)
    {
        return CallDoStep(m_pNativeObject, stepSize);
    }

    public Status FMITerminate()
    {
        return CallTerminate(m_pNativeObject);
    }

    public unsafe Status SetFMIInputs(nuint[] index, double[] values, nuint n)
    {
        // Both arrays are pinned only for this call; empty arrays throw, and n must not exceed
        // either length.
        fixed(nuint* index_ptr = &index[0])
        {
            fixed (double* values_ptr = &values[0])
            {
                return CallSetFMIInputs(m_pNativeObject, index_ptr, values_ptr, n);
            }
        }
    }

    public unsafe Status GetFMIOutputs(nuint[] index, double[] values, nuint n)
    {
        // The same pinning as SetFMIInputs, keeping values fixed in place while the native call
        // uses it.
        fixed (nuint* index_ptr = &index[0])
        {
            fixed (double* values_ptr = &values[0])
            {
                return CallGetFMIOutputs(m_pNativeObject, index_ptr, values_ptr, n);
            }
        }
    }

    private static string BuildScopeAllocationFailureDetail(String scopeGuid, Int32 requestedElements, Int32 currentAllocatedElements)
    {
        // Widening to long before multiplying keeps the product exact; Int32.MaxValue elements
        // gives 17179869176 bytes.
        var requestedBytes = checked((long)requestedElements * sizeof(double));
        var allocatedBytes = checked((long)currentAllocatedElements * sizeof(double));
        // InvariantCulture keeps the numbers in the message the same under every culture setting.
        return string.Format(
            CultureInfo.InvariantCulture,
            "Scope '{0}' resize failed. Requested elements: {1}, requested bytes: {2}, current allocated bytes: {3}.",
            scopeGuid,
            requestedElements,
            requestedBytes,
            allocatedBytes);
    }
}
