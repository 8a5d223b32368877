/*
 * Wraps a native circuit solver loaded from a DLL through P/Invoke, keeping one native solver
 * handle that is created in the constructor and passed to almost every call. Callers add devices,
 * set their parameters, connections and scopes, and set analysis parameters. They then call
 * ConfigureScopeMemory for each scope, call Solve, and read results with GetScopeData. Two managed
 * callbacks are handed to native code as function pointers: one reports status, errors and
 * progress, and the other grows a scope's buffer when the native side needs more room. The
 * per-scope dictionaries of pinned handles are shared by ConfigureScopeMemory, UpdateArraySize,
 * GetScopeData and Dispose, and Dispose stops and destroys the native object before releasing
 * every pinned handle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Runtime;
using System.Runtime.InteropServices;


using System.Security;

namespace Renbevia.Data.Analysis
{
    public class SolverWindowsNativeBridge : ISolverNativeBridge, IDisposable
    {
        /// <summary>
        /// Every import below refers to this constant; it has to be a compile-time constant because
        /// attribute arguments cannot be computed at run time.
        /// </summary>
        private const string libraryPath = @"Resources\Renbevia.Solvers.dll";

        #region DLL Imports
        // construct solver object
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        static extern IntPtr Construct(SolverType solverType, IntPtr reportStatusDelegatePtr);

        // destroy solver object
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        static extern void Dispose(IntPtr SolverObjectPtr);

        // adding a device
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallAddDevice(IntPtr SolverObjectPtr, ModelType modelType, string guid, string subcircuitGuid, string subcircuiDefinitiontGuid);

        // setting a device parameter
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSetDeviceDoubleParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, double value, string subcircuitGuid);

        // setting a device parameter
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSetDeviceDoubleArrayParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, double[] value, int size, string subcircuitGuid);

        // setting a device parameter
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSetDeviceDoubleMatrixParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, double[,] value, int number_of_lines, int number_of_columns, string subcircuitGuid);

        // setting a device parameter
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSetDeviceIntParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, int value, string subcircuitGuid);
        
        // setting a device parameter
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSetDeviceBoolParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, bool value, string subcircuitGuid);

        // setting a device parameter
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSetDeviceStringParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, string value, string subcircuitGuid);

        // setting double parameters for DC or AC
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSetAnalysisDoubleParameter(IntPtr SolverObjectPtr, SolverDoubleParameter parameter, double value);

        // setting int parameters for DC or AC
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSetAnalysisIntParameter(IntPtr SolverObjectPtr, SolverIntParameter parameter, int value);

        // setting boolean parameters for DC or AC
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSetAnalysisBoolParameter(IntPtr SolverObjectPtr, SolverBooleanParameter parameter, bool value);

        // setting thermal data 
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSetThermalData(IntPtr SolverObjectPtr, string thermalDataId, ThermalDataType type, double[] array1, double[] array2, int size, double temperature, double voltage);

        // create a scope
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSetScope(IntPtr SolverObjectPtr, string deviceGuid, string scopeGuid, ScopeType scopeType, int controlPinIndex, string subcircuitGuid);

        // set connections
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSetConnection(IntPtr SolverObjectPtr, string deviceGuid, string pinName, string connectorGuid, string subcircuitGuid);

        // Calling Solution
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallSolve(IntPtr SolverObjectPtr);

        // Get Result
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallGetScopeData(IntPtr SolverObjectPtr, string scopeGuid, out IntPtr arrayData, out int arraySize);

        // Get Result
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        static extern unsafe Status CallSetScopeMemoryAdress(IntPtr SolverObjectPtr, string scopeGuid, double* arrayData, int* numberOfItems, int allocatedSize, IntPtr updateArraySizeDelegatePtr);

        // Stop Solution
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallStop(IntPtr SolverObjectPtr);

        // Compile when doing only a post processing
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        static extern Status CallCheckCircuitConsistency(IntPtr SolverObjectPtr);

        // Compute result of a post processing
        [DllImport(libraryPath, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        static extern unsafe Status CallFFT(double* in_array, int in_size, IntPtr arrayData);

        #endregion

        /// <summary>
        /// Contains a list of error and warning (None stored)
        /// </summary>
        public List<ErrorOrWarning> ErrorsAndWarnings { get; set; }

        /// <summary>
        /// Native code calls this through _reportStatusDelegatePtr. An ErrorOrWarning is built only
        /// for Error or Warning, so a progress-only report produces a null error; pinIndex is not
        /// used when building the record.
        /// </summary>
        private void ReportStatus(Status status, double progress, ErrorOrWarningCode code, string deviceOrConnectorID, int pinIndex)
        {
            ErrorOrWarning error = null;

            if (status == Status.Error || status == Status.Warning)
            {
                error = new ErrorOrWarning
                {
                    Code = code,
                    DeviceOrConnectorID = deviceOrConnectorID,
                    Status = status
                };
            }

            // With no relay set, errors and warnings accumulate in ErrorsAndWarnings and progress
            // values are dropped. With a relay set, every report goes to the relay, including a
            // null error, and nothing is added to the list.
            if (_reportStatusDelegateRelay == null)
            {
                if (error != null)
                {
                    ErrorsAndWarnings.Add(error);
                }
            }
            else
            {
                _reportStatusDelegateRelay?.Invoke(status, progress, error);
            }
        }

        /// <summary>
        /// Set the delegate to use to report back status information
        /// </summary>
        /// <param name="updateProgressDelegate">The delegate to use to report back to the callee</param>
        public void SetUpdateProgressDelegate(UpdateProgressDelegate updateProgressDelegate = null)
        {
            // Passing null switches reporting back to collecting errors and warnings in
            // ErrorsAndWarnings.
            _reportStatusDelegateRelay = updateProgressDelegate;
        }

        // Report status (errors, warning, progress) delegate
        private delegate void NativeRepeortStatusDelegate(Status status, double progress, ErrorOrWarningCode code, string deviceOrConnectorID, int pinIndex);
        /// <summary>
        /// The delegate instance is kept in a field because a function pointer from
        /// Marshal.GetFunctionPointerForDelegate does not keep its delegate alive; if the delegate
        /// were collected, native callbacks would jump to freed code.
        /// </summary>
        private NativeRepeortStatusDelegate _reportStatusDelegate;
        private UpdateProgressDelegate _reportStatusDelegateRelay;
        /// <summary>
        /// Obtained once in the constructor and given to the native Construct, so the native side
        /// holds it for the object's whole life.
        /// </summary>
        private readonly IntPtr _reportStatusDelegatePtr;

        /// <summary>
        /// Signature of the callback the native side uses to request a larger buffer for a scope;
        /// the new buffer address comes back through the out parameter.
        /// </summary>
        private delegate Status UpdateArraySizeDelegate(string scopeGuid, int newRequiredSize, out IntPtr newArrayData);
        /// <summary>
        /// Rooted in a field for the same reason as _reportStatusDelegate, because native code
        /// keeps _updateArraySizeDelegatePtr after ConfigureScopeMemory returns.
        /// </summary>
        private UpdateArraySizeDelegate _updateArraySizeDelegate;
        private readonly IntPtr _updateArraySizeDelegatePtr;

        /// <summary>
        /// Native solver handle; it is set to IntPtr.Zero once Dispose has destroyed the native
        /// object.
        /// </summary>
        IntPtr m_pNativeObject;

        /// <summary>
        /// Makes Dispose run its cleanup at most once, whether it is reached explicitly or from the
        /// finalizer.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Pinned double arrays keyed by scope guid. They are pinned so their address stays fixed
        /// while native code writes samples into them.
        /// </summary>
        private Dictionary<string, GCHandle> ScopeMemoryHandleDictionary = new Dictionary<string, GCHandle>();
        /// <summary>
        /// Pinned boxed ints keyed by scope guid; native code writes each scope's current item
        /// count through the int pointer into the box.
        /// </summary>
        private Dictionary<string, GCHandle> ScopeSizeMemoryHandleDictionary = new Dictionary<string, GCHandle>();

        /// <summary>
        /// Construct the object for the solver
        /// </summary>
        public SolverWindowsNativeBridge(SolverType solverType, UpdateProgressDelegate updateProgressDelegate = null)
        {
            // Both delegates and their pointers must exist before Construct runs, because
            // Construct receives the status pointer.
            _reportStatusDelegate = ReportStatus;
            _reportStatusDelegatePtr = Marshal.GetFunctionPointerForDelegate(_reportStatusDelegate);
            _reportStatusDelegateRelay = updateProgressDelegate;

            _updateArraySizeDelegate = UpdateArraySize;
            _updateArraySizeDelegatePtr = Marshal.GetFunctionPointerForDelegate(_updateArraySizeDelegate);

            // Created before Construct so that a status reported while the native object is being
            // built has a list to go into.
            ErrorsAndWarnings = new List<ErrorOrWarning>();
            m_pNativeObject = Construct(solverType, _reportStatusDelegatePtr);
        }

        /// <summary>
        /// Native code calls this when a scope's buffer is full. It allocates newRequiredSize
        /// doubles, copies the old samples, frees the old pin and pins the new array. For example,
        /// with the initial capacity of 10 and a request for 25, the first 10 values are copied
        /// into a new 25-slot array. newRequiredSize must be at least the current length, or CopyTo
        /// throws.
        /// </summary>
        private Status UpdateArraySize([MarshalAs(UnmanagedType.LPStr)] string scopeGuidStr, int newRequiredSize, out System.IntPtr newDataArrayPtr)
        {
            // Get Guid
            newDataArrayPtr = IntPtr.Zero;
            string scopeGuid = scopeGuidStr;
            // An unknown scope guid returns Error with a zero pointer, so the native side has no
            // new buffer.
            if (!ScopeMemoryHandleDictionary.ContainsKey(scopeGuid))
            {
                return Status.Error;
            }

            double[] newDataArray = new double[newRequiredSize];
            ((double[])(this.ScopeMemoryHandleDictionary[scopeGuid].Target)).CopyTo(newDataArray, 0);

            // test if guid known
            if(!ScopeMemoryHandleDictionary.ContainsKey(scopeGuid))
            {
                return Status.Error;
            }

            // free time!
            ScopeMemoryHandleDictionary[scopeGuid].Free();

            // Pin it
            ScopeMemoryHandleDictionary[scopeGuid] = GCHandle.Alloc(newDataArray, GCHandleType.Pinned);

            // Send it
            newDataArrayPtr = ScopeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject();
            // The old address is invalid once its handle has been freed, so native code must
            // switch to the returned pointer. The count handle in ScopeSizeMemoryHandleDictionary
            // stays the same.
            return Status.OK;
        }

        /// <summary>
        /// Explicit interface implementation, so callers must go through IDisposable, for example
        /// with a using statement, to dispose deterministically.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// The disposing flag only decides whether the finalizer is suppressed; native teardown and
        /// handle freeing run on both the explicit and the finalizer path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (m_pNativeObject != IntPtr.Zero)
                {
                    // The solver is stopped before the native object is destroyed, so it is not
                    // freed while a solve may still be running.
                    this.Stop();
                    Dispose(m_pNativeObject);
                    m_pNativeObject = IntPtr.Zero;
                }

                // Free Memory Handles
                foreach(var handle in ScopeMemoryHandleDictionary.Values)
                {
                    // Unpins every scope buffer; after this, pointers returned by GetScopeData no
                    // longer point at valid memory.
                    handle.Free();
                }
                foreach (var handle in ScopeSizeMemoryHandleDictionary.Values)
                {
                    handle.Free();
                }

                if (disposing)
                    GC.SuppressFinalize(this);

                // Indicate that the instance has been disposed.
                this.disposed = true;
            }
        }

        /// <summary>
        /// Runs the same cleanup if the object was never disposed explicitly.
        /// </summary>
        ~SolverWindowsNativeBridge()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Add a device to the SolverRenbeviaObject
        /// </summary>
        public Status AddDevice(ModelType modelType, string guid, string subcircuitGuid = null, string subcircuiDefinitionGuid = null)
        {
            // Optional guids that are null pass through the null-conditional calls as null, which
            // is marshalled as a null string pointer; a null guid throws NullReferenceException
            // before the native call is made.
            return CallAddDevice(m_pNativeObject, modelType, guid.ToString(), subcircuitGuid?.ToString(), subcircuiDefinitionGuid?.ToString());
        }

        /// <summary>
        /// Set the parameter of a device
        /// </summary>
        public Status SetDeviceParameter(string deviceGuid, string parameterName, double value, string subcircuitGuid = null)
        {
            // This and the following overloads differ only in value type, and each one picks the
            // native setter that matches it; all of them forward the solver handle and marshal
            // strings as ANSI.
            return CallSetDeviceDoubleParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid?.ToString());
        }

        /// <summary>
        /// Set the parameter of a device
        /// </summary>
        public Status SetDeviceParameter(string deviceGuid, string parameterName, int value, string subcircuitGuid = null)
        {
            return CallSetDeviceIntParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid?.ToString());
        }

        /// <summary>
        /// Set the parameter of a device
        /// </summary>
        public Status SetDeviceParameter(string deviceGuid, string parameterName, bool value, string subcircuitGuid = null)
        {
            return CallSetDeviceBoolParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid?.ToString());
        }

        /// <summary>
        /// Set the parameter of a device
        /// </summary>
        public Status SetDeviceParameter(string deviceGuid, string parameterName, double[] value, string subcircuitGuid = null)
        {
            // The element count is taken from the array itself, so the native side receives the
            // exact length; a null array throws before the call.
            return CallSetDeviceDoubleArrayParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, value.Length, subcircuitGuid?.ToString());
        }

        /// <summary>
        /// Set the parameter of a device
        /// </summary>
        public Status SetDeviceParameter(string deviceGuid, string parameterName, double[,] value, string subcircuitGuid = null)
        {
            // GetLength(0) gives the rows and GetLength(1) the columns, so a 3x4 matrix passes 3
            // and 4. A rectangular C# array is stored row by row in one contiguous block.
            return CallSetDeviceDoubleMatrixParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, value.GetLength(0), value.GetLength(1), subcircuitGuid?.ToString());
        }

        public Status SetDeviceParameter(string deviceGuid, string parameterName, string value, string subcircuitGuid = null)
        {
            return CallSetDeviceStringParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid?.ToString());
        }

        /// <summary>
        /// Attaches the named pin of a device to a connector, optionally within a subcircuit.
        /// </summary>
        public Status SetConnection(string deviceGuid, string pinName, string connectorGuid, string subcircuitGuid = null)
        {
            return CallSetConnection(m_pNativeObject, deviceGuid.ToString(), pinName, connectorGuid, subcircuitGuid?.ToString());
        }

        public Status SetScope(string deviceGuid, string scopeGuid, ScopeType scopeType, int controlPinIndex = 0, string subcircuitGuid = null)
        {
            return CallSetScope(m_pNativeObject, deviceGuid.ToString(), scopeGuid.ToString(), scopeType, controlPinIndex, subcircuitGuid);
        }

        /// <summary>
        /// ConfigureScopeMemory must be called after SetScope for the same guid and before Solve,
        /// so that the native side has somewhere to write samples.
        /// </summary>
        public unsafe Status ConfigureScopeMemory(string scopeGuid)
        {
            int initializationCapacity = 10;
            ScopeMemoryHandleDictionary[scopeGuid] = GCHandle.Alloc(
                new double[initializationCapacity],
                GCHandleType.Pinned
                );
            // Alloc boxes the int 0, and the pinned box is the memory the native side updates with
            // the item count; GetScopeData later reads it back through Target.
            ScopeSizeMemoryHandleDictionary[scopeGuid] = GCHandle.Alloc(
                0,
                GCHandleType.Pinned
                );
            // Passes the buffer address, the count address, the capacity of 10 and the resize
            // callback; if more than 10 values are needed, native code later calls
            // UpdateArraySize.
            return CallSetScopeMemoryAdress(
                m_pNativeObject, 
                scopeGuid.ToString(),
                (double*)ScopeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject(),
                (int*)ScopeSizeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject(),
                initializationCapacity,
                _updateArraySizeDelegatePtr
                );
        }

        public Status Solve()
        {
            return CallSolve(m_pNativeObject);
        }

        /// <summary>
        /// Also called from Dispose before the native object is destroyed.
        /// </summary>
        public Status Stop()
        {
            return CallStop(m_pNativeObject);
        }

        public Status SetAnalysisParameter(SolverDoubleParameter parameter, double value)
        {
            return CallSetAnalysisDoubleParameter(m_pNativeObject, parameter, value);
        }

        public Status SetAnalysisParameter(SolverIntParameter parameter, int value)
        {
            return CallSetAnalysisIntParameter(m_pNativeObject, parameter, value);
        }

        public Status SetAnalysisParameter(SolverBooleanParameter parameter, bool value)
        {
            return CallSetAnalysisBoolParameter(m_pNativeObject, parameter, value);
        }

        public Status SetThermalData(string thermalDataID, ThermalDataType type, double[] array1, double[] array2, double temperature, double voltage)
        {
            // Only array1's length is passed, so the native side receives no separate length for
            // array2.
            return CallSetThermalData(m_pNativeObject, thermalDataID, type, array1, array2, array1.Length, temperature, voltage);
        }

        /// <summary>
        /// Returns a pointer into the pinned managed array rather than a copy. It stays valid only
        /// until the next UpdateArraySize for this scope or Dispose, both of which free that
        /// handle.
        /// </summary>
        public unsafe Status GetScopeData(string scopeGuid, out double* data, out int size)
        {
            data = null;
            size = 0;

            // find memory adress of the scope memnory
            if(!ScopeMemoryHandleDictionary.ContainsKey(scopeGuid))
            {
                // On any failure, data is null and size is 0.
                return Status.Error;
            }

            data = (double*)this.ScopeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject().ToPointer();

            // get size
            if (!ScopeSizeMemoryHandleDictionary.ContainsKey(scopeGuid))
            {
                return Status.Error;
            }

            // Unboxes the count the native side last wrote, which can be smaller than the array's
            // allocated length.
            size = (int)ScopeSizeMemoryHandleDictionary[scopeGuid].Target;

            return Status.OK;
        }

        public Status CheckCircuitConsistency()
        {
            return CallCheckCircuitConsistency(m_pNativeObject);
        }

        /// <summary>
        /// Does not use the solver handle, so it works independently of any circuit.
        /// </summary>
        public unsafe Status FFT(ref double[] in_array, out double[] out_array)
        {
            // The fixed statement pins the input while native code reads it; an empty array throws
            // IndexOutOfRangeException when taking &in_array[0].
            fixed (double* in_array_ptr = &in_array[0])
            {
                // Output length is n/2 + 1 with integer division, so 8 input values give 5 outputs
                // and 7 give 4.
                int out_size = in_array.Length / 2 + 1;

                // The output buffer is pinned so native code can write into it at a fixed address.
                // It is then copied into a new managed array and unpinned before returning.
                GCHandle outDataPtr = GCHandle.Alloc(
                new double[out_size],
                GCHandleType.Pinned
                );
                IntPtr dataPtr = outDataPtr.AddrOfPinnedObject();
                Status result = CallFFT(in_array_ptr, in_array.Length, dataPtr);

                out_array = new double[out_size];
                ((double[])(outDataPtr.Target)).CopyTo(out_array, 0);
                outDataPtr.Free();

                return result;
            }
        }
    }
}
