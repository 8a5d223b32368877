/*
 * Wraps a native solver library, loaded from a macOS arm64 dylib, behind the ISolverNativeBridge
 * interface. The constructor turns two managed callbacks into function pointers and creates the
 * native solver object. Every later call passes that object's handle. Devices, parameters,
 * connections, scopes and thermal data are set through it before Solve runs. Status reports from
 * native code come back through ReportStatus and go either to a caller-supplied delegate or into
 * ErrorsAndWarnings. Scope output lives in pinned managed arrays that native code writes into
 * directly and asks to grow through UpdateArraySize; disposal stops and destroys the native object
 * and unpins that memory.
 */
using System;
using System.Runtime.InteropServices;

namespace Renbevia.Data.Analysis
{
    public class Solver_osx_arm64_NativeBridge : ISolverNativeBridge, IDisposable
    {
        /// <summary>
        /// Every DllImport below binds to this single relative library path, so all native entry
        /// points come from the same dylib.
        /// </summary>
        const string libraryPath = "Resources/libRenbevia.Solvers.osx-arm64.dylib";

        #region Native calls of the solver.
        #region Helper
        /// <summary>
        /// Signature native code uses to call back with status; the device or connector ID arrives
        /// as a narrow C string and is marshalled to a managed string.
        /// </summary>
        private delegate void NativeRepeortStatusDelegate(Status status, double progress, ErrorOrWarningCode code, [MarshalAs(UnmanagedType.LPStr)] string deviceOrConnectorID, int pinIndex);

        /// <summary>
        /// Only Error and Warning statuses produce an ErrorOrWarning; other statuses carry progress
        /// only, so the relay receives null for them. When no relay is set, errors and warnings
        /// accumulate in ErrorsAndWarnings; when one is set, they go to the relay alone and the
        /// list is left untouched.
        /// </summary>
        private void ReportStatus(Status status, double progress, ErrorOrWarningCode code, string deviceOrConnectorID, int pinIndex)
        {
            ErrorOrWarning? warnOrErr = null;

            if (status is Status.Error or Status.Warning)
            {
                warnOrErr = new ErrorOrWarning()
                {
                    Status = status,
                    Code = code,
                    DeviceOrConnectorID = deviceOrConnectorID
                };
            }

            if (_reportStatusDelegateRelay == null)
            {
                if (warnOrErr != null)
                    ErrorsAndWarnings.Add(warnOrErr);
            }
            else
            {
                _reportStatusDelegateRelay?.Invoke(status, progress, warnOrErr);
            }
        }

        /// <summary>
        /// Passing null, the default, switches reporting back to collecting errors and warnings in
        /// ErrorsAndWarnings; the native side keeps calling the same ReportStatus pointer either
        /// way.
        /// </summary>
        public void SetUpdateProgressDelegate(UpdateProgressDelegate? updateProgressDelegate = null)
        {
            _reportStatusDelegateRelay = updateProgressDelegate;
        }

        /// <summary>
        /// Held in a field so the delegate behind _reportStatusDelegatePtr stays reachable for the
        /// lifetime of this object; the function pointer alone does not keep it from being garbage
        /// collected.
        /// </summary>
        private NativeRepeortStatusDelegate _reportStatusDelegate;

        /// <summary>
        /// Used by native process to relay reports as C# events in form of delegate calls.
        /// </summary>
        private UpdateProgressDelegate? _reportStatusDelegateRelay;

        /// <summary>
        /// Pointer to the native delegate that translates native status report to event.
        /// </summary>
        private readonly IntPtr _reportStatusDelegatePtr;
        #endregion // Helper

        #region Constructor and exiting methods.

        /// <summary>
        /// Callback native code invokes when a scope needs more room than its current buffer; it
        /// must hand back, through newDataArrayPtr, a buffer of at least newRequiredSize doubles.
        /// </summary>
        private delegate Status UpdateArraySizeDelegate(
            [MarshalAs(UnmanagedType.LPStr)] string scopeGuid,
            int newRequiredSize,
            out IntPtr newDataArrayPtr,
            double sampling_time);

        /// <summary>
        /// Kept in a field for the same reason as _reportStatusDelegate: native code holds a
        /// pointer to it across calls.
        /// </summary>
        private UpdateArraySizeDelegate _updateArraySizeDelegate;

        /// <summary>
        /// Pointer to the delegate shared with the library, that allows to dynamically allocate
        /// memory for scope outputs, by continuously increasing the scope output size.
        /// </summary>
        private readonly IntPtr _updateArraySizeDelegatePtr;

        /// <summary>
        /// Handle to the native solver instance; it is IntPtr.Zero after DisposeNativeSolver, which
        /// is how a repeated disposal is detected.
        /// </summary>
        private IntPtr m_pNativeObject;

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern IntPtr Construct(SolverType solverType, IntPtr reportStatusDelegatePtr);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern void Dispose(IntPtr SolverObjectPtr);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallAddDevice(IntPtr SolverObjectPtr, ModelType modelType, string guid, string? subcircuitGuid, string? subcircuiDefinitiontGuid);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetDeviceDoubleParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, double value, string? subcircuitGuid);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetDeviceDoubleArrayParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, double[] value, int size, string? subcircuitGuid);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetDeviceDoubleMatrixParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, double[,] value, int number_of_lines, int number_of_columns, string? subcircuitGuid);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetDeviceIntParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, int value, string? subcircuitGuid);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetDeviceBoolParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, bool value, string? subcircuitGuid);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetDeviceStringParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, string value, string? subcircuitGuid);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetAnalysisDoubleParameter(IntPtr SolverObjectPtr, SolverDoubleParameter parameter, double value);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetAnalysisIntParameter(IntPtr SolverObjectPtr, SolverIntParameter parameter, int value);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetAnalysisBoolParameter(IntPtr SolverObjectPtr, SolverBooleanParameter parameter, bool value);
        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetThermalData(IntPtr SolverObjectPtr, string thermalDataId, ThermalDataType type, double[] array1, double[] array2, int size, double temperature, double voltage);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetThermalDataComputationMethod(IntPtr SolverObjectPtr, string thermalDataId, ThermalDataType type, ThermalComputationMethodType thermalComputationMethodType, string Formula);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetThermalDataCustomTable(IntPtr SolverObjectPtr, string thermalDataId, string customTableName, int dim0_length, int dim1_length, int dim2_length, double[] axis0_ptr, double[] axis1_ptr, double[] axis2_ptr, double[] data);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetScope(IntPtr SolverObjectPtr, string deviceGuid, string scopeGuid, ScopeType scopeType, int controlPinIndex, string? subcircuitGuid);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSetConnection(IntPtr SolverObjectPtr, string deviceGuid, string pinName, string connectorGuid, string? subcircuitGuid);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallSolve(IntPtr SolverObjectPtr);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallGetScopeData(IntPtr SolverObjectPtr, string scopeGuid, out IntPtr arrayData, out int arraySize);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        unsafe static extern Status CallSetScopeMemoryAdress(IntPtr SolverObjectPtr, string scopeGuid, double* arrayData, int* numberOfItems, int allocatedSize, IntPtr updateArraySizeDelegatePtr);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallStop(IntPtr SolverObjectPtr);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallCheckCircuitConsistency(IntPtr SolverObjectPtr);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        unsafe static extern Status CallFFT(double* in_array, int in_size, IntPtr arrayData);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        unsafe static extern Status NonUniformelySampledDFT(double* x, double* y, int size, double target_frequency, double xmin, double xmax, out double out_real, out double out_imag);

        [DllImport(libraryPath)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern Status CallClearScopesData(IntPtr SolverObjectPtr, bool clear_all, double start_time);

        #endregion
        #endregion

        #region Members.

        #region Error Reports

        /// <summary>
        /// Contains all the errors and warnings that were generated by the solver checkups.
        /// </summary>
        public System.Collections.Generic.List<ErrorOrWarning> ErrorsAndWarnings { get; set; }

        #endregion
        #region Scope Updates

        /// <summary>
        /// Per scope GUID, the pinned handle of the sample array native code writes into;
        /// UpdateArraySize swaps in a larger array under the same key.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Runtime.InteropServices.GCHandle> ScopeMemoryHandleDictionary = new System.Collections.Generic.Dictionary<string, System.Runtime.InteropServices.GCHandle>();
        /// <summary>
        /// Per scope GUID, the sampling time last reported through a resize callback; absent until
        /// a positive value is received.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, double> ScopeSamplingTimes = new System.Collections.Generic.Dictionary<string, double>();

        /// <summary>
        /// Per scope GUID, a pinned boxed int that native code updates with the number of samples
        /// written.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Runtime.InteropServices.GCHandle> ScopeSizeMemoryHandleDictionary = new System.Collections.Generic.Dictionary<string, System.Runtime.InteropServices.GCHandle>();
        #endregion

        #endregion
        #region Public Functions.

        #region Constructors and Destructors

        /// <summary>
        /// Both callbacks are converted to pointers, and ErrorsAndWarnings is created, before
        /// Construct. The native solver receives the status pointer in that call, and any report
        /// made with no relay set is added to the list.
        /// </summary>
        public Solver_osx_arm64_NativeBridge(SolverType solverType, UpdateProgressDelegate? updateProgressDelegate = null)
        {
            _reportStatusDelegate = ReportStatus;
            _reportStatusDelegatePtr = Marshal.GetFunctionPointerForDelegate(_reportStatusDelegate);
            _reportStatusDelegateRelay = updateProgressDelegate;
            _updateArraySizeDelegate = UpdateArraySize;
            _updateArraySizeDelegatePtr = Marshal.GetFunctionPointerForDelegate(_updateArraySizeDelegate);
            ErrorsAndWarnings = new System.Collections.Generic.List<ErrorOrWarning>();
            m_pNativeObject = Construct(solverType, _reportStatusDelegatePtr);
        }

        /// <summary>
        /// Grows a scope buffer on native request. It allocates newRequiredSize doubles, copies the
        /// current contents to their start, unpins and frees the old array, then pins the new one
        /// and returns its address. For example, a scope configured with size 1 that asks for 1024
        /// gets a fresh 1024-element array whose first element is the old sample. Native code must
        /// switch to the returned pointer, since the old address is no longer pinned.
        /// </summary>
        private Status UpdateArraySize(
            [MarshalAs(UnmanagedType.LPStr)] string scopeGuidStr,
            int newRequiredSize,
            out IntPtr newDataArrayPtr,
            double sampling_time)
        {
            // Set first so the out parameter is zero on every error path, such as an unknown scope
            // GUID.
            newDataArrayPtr = IntPtr.Zero;
            var scopeGuid = scopeGuidStr;

            if (!ScopeMemoryHandleDictionary.ContainsKey(scopeGuid))
                return Status.Error;

            // CopyTo requires newRequiredSize to be at least the current array length, otherwise
            // it throws.
            var dataArray = new double[newRequiredSize];
            ((double[])ScopeMemoryHandleDictionary[scopeGuid].Target).CopyTo(dataArray, 0);


            if (!ScopeMemoryHandleDictionary.ContainsKey(scopeGuid))
                return Status.Error;

            // Freeing the old handle lets the old array be collected; its address must not be used
            // after this.
            ScopeMemoryHandleDictionary[scopeGuid].Free();
            ScopeMemoryHandleDictionary[scopeGuid] = GCHandle.Alloc(dataArray, GCHandleType.Pinned);
            newDataArrayPtr = ScopeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject();

            // A zero or negative sampling time leaves any earlier value for this scope in place.
            if (sampling_time > 0)
                ScopeSamplingTimes[scopeGuid] = sampling_time;
            return Status.OK;
        }

        /// <summary>
        /// Explicit interface implementation, so callers need an IDisposable reference to reach it;
        /// it runs the full disposal including finalizer suppression.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Stops any running solve before destroying the native object, then clears the handle so a
        /// second call does nothing. Scope memory is not released here; Dispose(bool) does that.
        /// </summary>
        public void DisposeNativeSolver()
        {
            if (m_pNativeObject != IntPtr.Zero)
            {
                Stop();
                Dispose(m_pNativeObject);
                m_pNativeObject = IntPtr.Zero;
            }
        }

        private bool disposed = false;

        /// <summary>
        /// Runs once, guarded by disposed. The native solver is destroyed before the scope handles
        /// are freed, so it is gone before the buffers it writes into are unpinned. The finalizer
        /// path passes false and skips SuppressFinalize.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                DisposeNativeSolver();
                // Free the scope memory handles
                foreach (GCHandle dataHandle in ScopeMemoryHandleDictionary.Values)
                {
                    dataHandle.Free();
                }

                foreach (GCHandle dataHandle in ScopeSizeMemoryHandleDictionary.Values)
                {
                    dataHandle.Free();
                }
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Runs for instances that were never disposed: it still destroys the native solver and
        /// unpins the scope buffers.
        /// </summary>
        ~Solver_osx_arm64_NativeBridge()
        {
            Dispose(false);
        }


        #endregion
        #region Setting Devices and Connections.

        /// <summary>
        /// Optional subcircuit arguments are passed to native code as null when omitted.
        /// </summary>
        public Status AddDevice(ModelType modelType, string guid, string? subcircuitGuid = null, string? subcircuiDefinitionGuid = null)
        {
            return CallAddDevice(m_pNativeObject, modelType, guid.ToString(), subcircuitGuid?.ToString(), subcircuiDefinitionGuid?.ToString());
        }

        public Status SetDeviceParameter(string deviceGuid, string parameterName, double value, string? subcircuitGuid = null)
        {
            return CallSetDeviceDoubleParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid?.ToString());
        }

        public Status SetDeviceParameter(string deviceGuid, string parameterName, int value, string? subcircuitGuid = null)
        {
            return CallSetDeviceIntParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid?.ToString());

        }
        public Status SetDeviceParameter(string deviceGuid, string parameterName, bool value, string? subcircuitGuid = null)
        {

            return CallSetDeviceBoolParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid?.ToString());
        }
        public Status SetDeviceParameter(string deviceGuid, string parameterName, double[] value, string? subcircuitGuid = null)
        {
            // The length is taken from the array itself, so a null array throws here before
            // reaching native code.
            return CallSetDeviceDoubleArrayParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, value.Length, subcircuitGuid?.ToString());
        }

        public Status SetDeviceParameter(string deviceGuid, string parameterName, double[,] value, string? subcircuitGuid = null)
        {
            // GetLength(0) is the row count and GetLength(1) the column count; a 3x4 matrix sends
            // 3 and 4.
            return CallSetDeviceDoubleMatrixParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, value.GetLength(0), value.GetLength(1), subcircuitGuid?.ToString());
        }
        public Status SetDeviceParameter(string deviceGuid, string parameterName, string value, string? subcircuitGuid = null)
        {
            return CallSetDeviceStringParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid?.ToString());
        }

        public Status SetConnection(string deviceGuid, string pinName, string connectorGuid, string? subcircuitGuid = null)
        {
            return CallSetConnection(m_pNativeObject, deviceGuid.ToString(), pinName, connectorGuid, subcircuitGuid?.ToString());
        }

        #endregion
        #region Interacting with the circuit and its devices.

        public Status SetScope(string deviceGuid, string scopeGuid, ScopeType scopeType, int controlPinIndex = 0, string? subcircuitGuid = null)
        {
            return CallSetScope(m_pNativeObject, deviceGuid.ToString(), scopeGuid.ToString(), scopeType, controlPinIndex, subcircuitGuid);
        }

        /// <summary>
        /// Must be called for a scope before its output can be read through GetScopeData. It starts
        /// with a one-element pinned buffer and a pinned zero count. Native code fills the buffer,
        /// updates the count and calls UpdateArraySize whenever it needs more room.
        /// </summary>
        public unsafe Status ConfigureScopeMemory(string scopeGuid)
        {
            var initSize = 1;
            ScopeMemoryHandleDictionary[scopeGuid] = GCHandle.Alloc(new double[initSize], GCHandleType.Pinned);
            // Boxing 0 and pinning the box gives native code a fixed int address; GetScopeData
            // later reads the same box back.
            ScopeSizeMemoryHandleDictionary[scopeGuid] = GCHandle.Alloc(0, GCHandleType.Pinned);
            return CallSetScopeMemoryAdress(m_pNativeObject, scopeGuid.ToString(),
                                            (double*)ScopeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject(),
                                            (int*)ScopeSizeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject(),
                                            initSize,
                                            _updateArraySizeDelegatePtr);
        }

        public Status Solve()
        {
            return CallSolve(m_pNativeObject);
        }

        /// <summary>
        /// Also called by DisposeNativeSolver before the native object is destroyed.
        /// </summary>
        public Status Stop()
        {
            return CallStop(m_pNativeObject);
        }
        public Status SetAnalysisParameter(SolverDoubleParameter parameter, double value)
        {
            return CallSetAnalysisDoubleParameter(m_pNativeObject, parameter, value);
        }

        public Status SetAnalysisParameter(SolverBooleanParameter parameter, bool value)
        {
            return CallSetAnalysisBoolParameter(m_pNativeObject, parameter, value);
        }

        public Status SetAnalysisParameter(SolverIntParameter parameter, int value)
        {
            return CallSetAnalysisIntParameter(m_pNativeObject, parameter, value);
        }

        public Status ClearScopesData(bool clear_all, double start_time)
        {
            return CallClearScopesData(m_pNativeObject, clear_all, start_time);
        }

        public Status SetThermalData(string thermalDataID, ThermalDataType type, double[] array1, double[] array2, double temperature, double voltage)
        {
            // array1.Length is sent as the size of both arrays, so array2 must be at least as
            // long.
            return CallSetThermalData(m_pNativeObject, thermalDataID, type, array1, array2, array1.Length, temperature, voltage);
        }

        public Status SetThermalDataComputationMethod(string thermalDataID, ThermalDataType thermalDataType, ThermalComputationMethodType thermalComputationMethodType, string Formula = "")
        {
            return CallSetThermalDataComputationMethod(m_pNativeObject, thermalDataID, thermalDataType, thermalComputationMethodType, Formula);
        }

        /// <summary>
        /// The data pointer stays valid only until the next UpdateArraySize for this scope swaps
        /// the buffer, and size is the count native code has written so far. sampling_time is null
        /// until a positive value has been reported. A scope that was never configured returns
        /// Error with a null pointer and size 0.
        /// </summary>
        public unsafe Status GetScopeData(string scopeGuid, out double* data, out int size, out double? sampling_time)
        {
            data = null;
            size = 0;
            sampling_time = !ScopeSamplingTimes.ContainsKey(scopeGuid) ? null : ScopeSamplingTimes[scopeGuid];
            if (!ScopeMemoryHandleDictionary.ContainsKey(scopeGuid))
                return Status.Error;
            data = (double*)ScopeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject();
            if (!ScopeSizeMemoryHandleDictionary.ContainsKey(scopeGuid))
                return Status.Error;
            // Reads the boxed int through the handle's target, which reflects the writes native
            // code made through its pinned address.
            size = (int)ScopeSizeMemoryHandleDictionary[scopeGuid].Target;
            return Status.OK;
        }

        public Status CheckCircuitConsistency()
        {
            return CallCheckCircuitConsistency(m_pNativeObject);
        }

        /// <summary>
        /// Needs a non-empty input, since the address of element 0 is taken. The output holds
        /// in_array.Length / 2 + 1 values, so 8 inputs give 5 outputs. Native code writes them into
        /// a pinned scratch array, which is copied to out_array and unpinned before returning.
        /// </summary>
        public unsafe Status FFT(ref double[] in_array, out double[] out_array)
        {
            fixed (double* p_in = &in_array[0])
            {
                var out_size = in_array.Length / 2 + 1;
                var out_array_data = new double[out_size];
                var out_array_dataHandle = System.Runtime.InteropServices.GCHandle.Alloc(out_array_data, GCHandleType.Pinned);
                var out_array_dataPtr = out_array_dataHandle.AddrOfPinnedObject();
                var result = CallFFT(p_in, in_array.Length, out_array_dataPtr);
                out_array = new double[out_size];
                ((double[])out_array_dataHandle.Target).CopyTo(out_array, 0);
                out_array_dataHandle.Free();
                return result;
            }
        }
        /// <summary>
        /// Pass-through; the caller keeps x_start and y_start fixed for the call, and both must
        /// point at no fewer than size values.
        /// </summary>
        public unsafe Status NonUniformSampledDFT(double* x_start, double* y_start, int size, double target_frequency, double xmin, double xmax, out double out_real, out double out_imag)
        {
            return NonUniformelySampledDFT(x_start, y_start, size, target_frequency, xmin, xmax, out out_real, out out_imag);
        }

        /// <summary>
        /// Flattens data row by row, with the last index varying fastest: element [x, y, z] lands
        /// at (x*dim1 + y)*dim2 + z. With axes of length 2, 3 and 4, data[1,2,3] goes to index 23,
        /// the last of 24. The dimensions come from the axis arrays, so data must be at least that
        /// large in each dimension.
        /// </summary>
        public Status SetThermalDataCustomTable(string thermalDataID, string customTableName, double[] axis_0, double[] axis_1, double[] axis_2, double[,,] data)
        {
            var dim0 = axis_0.Length;
            var dim1 = axis_1.Length;
            var dim2 = axis_2.Length;
            var flat_data = new double[dim0 * dim1 * dim2];
            int index = 0;

            for (int x = 0; x < dim0; x++)
                for (int y = 0; y < dim1; y++)
                    for (int z = 0; z < dim2; z++)
                    {
                        flat_data[index] = data[x, y, z];
                        index++;
                    }
            return CallSetThermalDataCustomTable(m_pNativeObject, thermalDataID, customTableName, dim0, dim1, dim2, axis_0, axis_1, axis_2, flat_data);
        }



        #endregion
        #endregion
    }
}
