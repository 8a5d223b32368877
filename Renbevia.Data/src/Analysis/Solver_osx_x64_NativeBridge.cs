using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// <para>Solver_osx_x64_NativeBridge class for solver Native Bridge</para>
    /// <para>code to import the modules from dll</para>
    /// </summary>
    public class Solver_osx_x64_NativeBridge : ISolverNativeBridge, IDisposable
    {
        private const string libraryPath = "Resources/libRenbevia.Solvers.osx-x64.dylib";

        /// <summary>
        /// This is zero after DisposeNativeSolver, and every later bridge call passes that zero
        /// pointer to the native library.
        /// </summary>
        private IntPtr m_pNativeObject;
        private bool disposed;

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern IntPtr Construct(SolverType solverType, IntPtr reportStatusDelegatePtr);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern void Dispose(IntPtr SolverObjectPtr);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallAddDevice(IntPtr SolverObjectPtr, ModelType modelType, [MarshalAs(UnmanagedType.LPStr)] string guid, [MarshalAs(UnmanagedType.LPStr)] string subcircuitGuid, [MarshalAs(UnmanagedType.LPStr)] string subcircuiDefinitiontGuid);
        
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetDeviceDoubleParameter(IntPtr SolverObjectPtr, [MarshalAs(UnmanagedType.LPStr)] string deviceGuid, [MarshalAs(UnmanagedType.LPStr)] string parameterName, double value, [MarshalAs(UnmanagedType.LPStr)] string subcircuitGuid);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetDeviceDoubleArrayParameter(IntPtr SolverObjectPtr, [MarshalAs(UnmanagedType.LPStr)] string deviceGuid, [MarshalAs(UnmanagedType.LPStr)] string parameterName, double[] value, int size, [MarshalAs(UnmanagedType.LPStr)] string subcircuitGuid);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetDeviceDoubleMatrixParameter(IntPtr SolverObjectPtr, [MarshalAs(UnmanagedType.LPStr)] string deviceGuid, [MarshalAs(UnmanagedType.LPStr)] string parameterName, double[,] value, int number_of_lines, int number_of_columns, [MarshalAs(UnmanagedType.LPStr)] string subcircuitGuid);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetDeviceIntParameter(IntPtr SolverObjectPtr, [MarshalAs(UnmanagedType.LPStr)] string deviceGuid, [MarshalAs(UnmanagedType.LPStr)] string parameterName, int value, [MarshalAs(UnmanagedType.LPStr)] string subcircuitGuid);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetDeviceBoolParameter(IntPtr SolverObjectPtr, [MarshalAs(UnmanagedType.LPStr)] string deviceGuid, [MarshalAs(UnmanagedType.LPStr)] string parameterName, bool value, [MarshalAs(UnmanagedType.LPStr)] string subcircuitGuid);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetDeviceStringParameter(IntPtr SolverObjectPtr, [MarshalAs(UnmanagedType.LPStr)] string deviceGuid, [MarshalAs(UnmanagedType.LPStr)] string parameterName, string value, [MarshalAs(UnmanagedType.LPStr)] string subcircuitGuid);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetAnalysisDoubleParameter(IntPtr SolverObjectPtr, SolverDoubleParameter parameter, double value);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetAnalysisIntParameter(IntPtr SolverObjectPtr, SolverIntParameter parameter, int value);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetAnalysisBoolParameter(IntPtr SolverObjectPtr, SolverBooleanParameter parameter, bool value);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetThermalData(IntPtr SolverObjectPtr, string thermalDataId, ThermalDataType type, double[] array1, double[] array2, int size, double temperature, double voltage);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetThermalDataComputationMethod(IntPtr SolverObjectPtr, string thermalDataId, ThermalDataType type, ThermalComputationMethodType thermalComputationMethodType, string Formula);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetThermalDataCustomTable(IntPtr SolverObjectPtr, string thermalDataId, string customTableName, int dim0_length, int dim1_length, int dim2_length, double[] axis0_ptr, double[] axis1_ptr, double[] axis2_ptr, double[] data);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetScope(IntPtr SolverObjectPtr, [MarshalAs(UnmanagedType.LPStr)] string deviceGuid, [MarshalAs(UnmanagedType.LPStr)] string scopeGuid, ScopeType scopeType, int controlPinIndex = 0, [MarshalAs(UnmanagedType.LPStr)] string subcircuitGuid = null);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetConnection(IntPtr SolverObjectPtr, [MarshalAs(UnmanagedType.LPStr)] string deviceGuid, [MarshalAs(UnmanagedType.LPStr)] string pinName, [MarshalAs(UnmanagedType.LPStr)] string connectorGuid, [MarshalAs(UnmanagedType.LPStr)] string subcircuitGuid);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSolve(IntPtr SolverObjectPtr);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallGetScopeData(IntPtr SolverObjectPtr, [MarshalAs(UnmanagedType.LPStr)] string scopeGuid, out IntPtr arrayData, out int arraySize);

        /// <summary>
        /// The native side keeps both pointers and writes through them while solving, which is why
        /// they must point to pinned memory.
        /// </summary>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private unsafe static extern Status CallSetScopeMemoryAdress(IntPtr SolverObjectPtr, [MarshalAs(UnmanagedType.LPStr)] string scopeGuid, double* arrayData, int* numberOfItems, int allocatedSize, IntPtr updateArraySizeDelegatePtr);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallStop(IntPtr SolverObjectPtr);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallCheckCircuitConsistency(IntPtr SolverObjectPtr);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private unsafe static extern Status CallFFT(double* in_array, int in_size, IntPtr arrayData);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private unsafe static extern Status NonUniformelySampledDFT(double* x, double* y, int size, double target_frequency, double xmin, double xmax, out double out_real, out double out_imag);

        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallClearScopesData(IntPtr SolverObjectPtr, bool clear_all, double start_time);

        /// <summary>
        /// ErrorsAndWarnings property for solver
        /// </summary>
        public List<ErrorOrWarning> ErrorsAndWarnings { get; set; }

        private delegate void NativeRepeortStatusDelegate(Status status, double progress, ErrorOrWarningCode code, string deviceOrConnectorID, int pinIndex);

        /// <summary>
        /// Delegate for updating progress
        /// </summary>
        /// <param name="status"></param>
        /// <param name="progress"></param>
        /// <param name="code"></param>
        /// <param name="deviceOrConnectorID"></param>
        /// <param name="pinIndex"></param>
        private void ReportStatus(Status status, double progress, ErrorOrWarningCode code, string deviceOrConnectorID, int pinIndex)
        {
            ErrorOrWarning error = null;
            // Only Error and Warning create an entry. For any other status the relay gets a null
            // error.
            if (status == Status.Error || status == Status.Warning)
            {
                error = new ErrorOrWarning()
                {
                    Code = code,
                    DeviceOrConnectorID = deviceOrConnectorID,
                    Status = status
                };
            }
            // With a relay set, errors and warnings go only to the relay and ErrorsAndWarnings
            // gets nothing. Without a relay only errors and warnings are kept, and the progress
            // value is dropped.
            if (_reportStatusDelegateRelay is null)
            {
                if (error is not null)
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
        /// The delegate is kept in a field because the function pointer from
        /// GetFunctionPointerForDelegate does not keep the delegate alive. Without this field the
        /// native solver could call into a collected delegate.
        /// </summary>
        private NativeRepeortStatusDelegate _reportStatusDelegate;
        private UpdateProgressDelegate _reportStatusDelegateRelay;
        private readonly IntPtr _reportStatusDelegatePtr;

        /// <summary>
        /// Passing null makes later errors and warnings collect in ErrorsAndWarnings again.
        /// </summary>
        public void SetUpdateProgressDelegate(UpdateProgressDelegate updateProgressDelegate = null)
        {
            _reportStatusDelegateRelay = updateProgressDelegate;
        }


        /// <summary>
        /// All three dictionaries are keyed by scope guid. ConfigureScopeMemory fills the two
        /// handle dictionaries, and UpdateArraySize fills ScopeSamplingTimes.
        /// </summary>
        private Dictionary<string, GCHandle> ScopeMemoryHandleDictionary = new();
        private Dictionary<string, double> ScopeSamplingTimes = new();
        private Dictionary<string, GCHandle> ScopeSizeMemoryHandleDictionary = new();
        /// <summary>
        /// The native side gets the address of the new buffer through newArrayData.
        /// </summary>
        private delegate Status UpdateArraySizeDelegate(string scopeGuid, int newRequiredSize, out IntPtr newArrayData, double sampling_time);
        /// <summary>
        /// Kept in a field for the same reason as _reportStatusDelegate. The native side holds its
        /// function pointer for every scope configured through ConfigureScopeMemory.
        /// </summary>
        private UpdateArraySizeDelegate _updateArraySizeDelegate;
        private readonly IntPtr _updateArraySizeDelegatePtr;

        /// <summary>
        /// Constructor with solver type passed as parameter
        /// </summary>
        /// <param name="solverType"></param>
        /// <param name="updateProgressDelegate"></param>
        public Solver_osx_x64_NativeBridge(SolverType solverType, UpdateProgressDelegate updateProgressDelegate = null)
        {
            _reportStatusDelegate = ReportStatus;
            _reportStatusDelegatePtr = Marshal.GetFunctionPointerForDelegate(_reportStatusDelegate);
            _reportStatusDelegateRelay = updateProgressDelegate;

            _updateArraySizeDelegate = UpdateArraySize;
            _updateArraySizeDelegatePtr = Marshal.GetFunctionPointerForDelegate(_updateArraySizeDelegate);

            // From this call on, the native solver may call ReportStatus through
            // _reportStatusDelegatePtr.
            ErrorsAndWarnings = new List<ErrorOrWarning>();
            m_pNativeObject = Construct(solverType, _reportStatusDelegatePtr);
        }

        /// <summary>
        /// Called from native code when a scope buffer is full. It allocates a larger array, copies
        /// the samples gathered so far, moves the pin to the new array and returns its address
        /// through newDataArrayPtr. Unknown scope guids return Error with a zero pointer.
        /// newRequiredSize must be at least the current array length, because CopyTo copies the
        /// whole old array and throws if the destination is shorter.
        /// </summary>
        private Status UpdateArraySize([MarshalAs(UnmanagedType.LPStr)] string scopeGuidStr, int newRequiredSize, out IntPtr newDataArrayPtr, double sampling_time)
        {
            newDataArrayPtr = IntPtr.Zero;
            var scopeGuid = scopeGuidStr;
            if (!this.ScopeMemoryHandleDictionary.ContainsKey(scopeGuid))
                return Status.Error;
            double[] newMem = new double[newRequiredSize];
            ((double[])(this.ScopeMemoryHandleDictionary[scopeGuid].Target)).CopyTo(newMem, 0);         // copy current data to new array
            if (!this.ScopeMemoryHandleDictionary.ContainsKey(scopeGuid))
                return Status.Error;
            // Once this pin is released the old array may move or be collected, so the native side
            // must switch to the address returned below and stop writing to the old one.
            this.ScopeMemoryHandleDictionary[scopeGuid].Free();                                         // free memory pinned to the old array             
            this.ScopeMemoryHandleDictionary[scopeGuid] = GCHandle.Alloc(newMem, GCHandleType.Pinned);  // pin the new array (a real c# object allocated on heap (managed memory)                                      
            newDataArrayPtr = this.ScopeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject();         // the pinned address is actually an unmanaged memory adsress!! 
            // Only a positive sampling time is recorded. Zero or a negative value keeps the time
            // stored earlier, or leaves none at all.
            if (sampling_time > 0)
            {
                ScopeSamplingTimes[scopeGuid] = sampling_time;
            }
            return Status.OK;
        }

        /// <summary>
        /// This is an explicit interface implementation, so callers reach it through IDisposable,
        /// for example in a using statement.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(disposing: true);                               // explicitly calling the Dispose() function
        }

        /// <summary>
        /// Dispose the native solver
        /// </summary>
        public void DisposeNativeSolver()
        {
            // Stop is called before the native object is released, so a running solve is halted
            // before its memory goes away. Setting the pointer to zero turns repeated calls into
            // no-ops.
            if (m_pNativeObject != IntPtr.Zero)                     // call the unmanaged Dispose() function in the DLL
            {
                Stop();
                Dispose(m_pNativeObject);
                m_pNativeObject = IntPtr.Zero;
            }
        }
        /// <summary>
        /// Runs both from an explicit dispose and from the finalizer. The disposed flag makes sure
        /// every pinned handle is freed only once, because freeing a GCHandle a second time throws
        /// InvalidOperationException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                DisposeNativeSolver();
                foreach(var handle in ScopeMemoryHandleDictionary.Values)
                {
                    handle.Free();
                }
                foreach(var handle in ScopeSizeMemoryHandleDictionary.Values)
                {
                    handle.Free();
                }

                if (disposing)
                {
                    // Only an explicit dispose skips the finalizer, because everything the
                    // finalizer would release has already been released here.
                    GC.SuppressFinalize(this);                      // ignore finalizer destructor
                }
                disposed = true;
            }
        }
        ~Solver_osx_x64_NativeBridge()
        {
            Dispose(disposing: false);  // explicitly calling the Dispose() function
        }


        /// <summary>
        /// Code to import AddDevice function
        /// </summary>
        /// <param name="modelType"></param>
        /// <param name="guid"></param>
        /// <param name="subcircuitGuid"></param>
        /// <param name="subcircuiDefinitionGuid"></param>
        /// <returns></returns>
        public Status AddDevice(ModelType modelType, string guid, string subcircuitGuid = null, string subcircuiDefinitionGuid = null)
        {
            // guid is required, because calling ToString on a null guid throws
            // NullReferenceException. The optional guids are passed as null when they are not
            // given.
            return CallAddDevice(m_pNativeObject, modelType, guid.ToString(), subcircuitGuid != null ? subcircuitGuid.ToString() : null, subcircuiDefinitionGuid != null ? subcircuiDefinitionGuid.ToString() : null);
        }
        /// <summary>
        /// <para>Code to import SetDeviceParameter function</para>
        /// <para>Sets double parameter of the device using the deviceGuid</para>
        /// </summary>
        /// <param name="deviceGuid"></param>
        /// <param name="parameterName"></param>
        /// <param name="value"></param>
        /// <param name="subcircuitGuid"></param>
        /// <returns></returns>
        public Status SetDeviceParameter(string deviceGuid, string parameterName, double value, string subcircuitGuid = null)
        {
            return CallSetDeviceDoubleParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }
        /// <summary>
        /// <para>Code to import SetDeviceParameter function</para>
        /// <para>Sets integer parameter of the device using the deviceGuid</para>
        /// </summary>
        /// <param name="deviceGuid"></param>
        /// <param name="parameterName"></param>
        /// <param name="value"></param>
        /// <param name="subcircuitGuid"></param>
        /// <returns></returns>
        public Status SetDeviceParameter(string deviceGuid, string parameterName, int value, string subcircuitGuid = null)
        {
            return CallSetDeviceIntParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }

        /// <summary>
        /// <para>Code to import SetDeviceParameter function</para>
        /// <para>Sets boolean parameter of the device using the deviceGuid</para>
        /// </summary>
        /// <param name="deviceGuid"></param>
        /// <param name="parameterName"></param>
        /// <param name="value"></param>
        /// <param name="subcircuitGuid"></param>
        /// <returns></returns>
        public Status SetDeviceParameter(string deviceGuid, string parameterName, bool value, string subcircuitGuid = null)
        {
            return CallSetDeviceBoolParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }
        /// <summary>
        /// <para>Code to import SetDeviceParameter function</para>
        /// <para>Sets double array parameter of the device using the deviceGuid</para>
        /// </summary>
        /// <param name="deviceGuid"></param>
        /// <param name="parameterName"></param>
        /// <param name="value"></param>
        /// <param name="subcircuitGuid"></param>
        /// <returns></returns>
        public Status SetDeviceParameter(string deviceGuid, string parameterName, double[] value, string subcircuitGuid = null)
        {
            // The element count comes from value.Length, so value must not be null.
            return CallSetDeviceDoubleArrayParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, value.Length, subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }

        /// <summary>
        /// <para>Code to import SetDeviceParameter function</para>
        /// <para>Sets double matrix parameter of the device using the deviceGuid</para>
        /// </summary>
        /// <param name="deviceGuid"></param>
        /// <param name="parameterName"></param>
        /// <param name="value"></param>
        /// <param name="subcircuitGuid"></param>
        /// <returns></returns>
        public Status SetDeviceParameter(string deviceGuid, string parameterName, double[,] value, string subcircuitGuid = null)
        {
            // The rectangular array is passed as one block in row-major order, with GetLength(0)
            // as the number of lines and GetLength(1) as the number of columns.
            return CallSetDeviceDoubleMatrixParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, value.GetLength(0), value.GetLength(1), subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }
        /// <summary>
        /// <para>Code to import SetDeviceParameter function</para>
        /// <para>Sets string parameter of the device using the deviceGuid</para>
        /// </summary>
        /// <param name="deviceGuid"></param>
        /// <param name="parameterName"></param>
        /// <param name="value"></param>
        /// <param name="subcircuitGuid"></param>
        /// <returns></returns>
        public Status SetDeviceParameter(string deviceGuid, string parameterName, string value, string subcircuitGuid = null)
        {
            return CallSetDeviceStringParameter(m_pNativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }
        /// <summary>
        /// <para>Code to import SetConnection function</para>
        /// <para>Sets connection of device pin to the connector specified by connectorGuid</para>
        /// </summary>
        /// <param name="deviceGuid"></param>
        /// <param name="pinName"></param>
        /// <param name="connectorGuid"></param>
        /// <param name="subcircuitGuid"></param>
        /// <returns></returns>
        public Status SetConnection(string deviceGuid, string pinName, string connectorGuid, string subcircuitGuid = null)
        {
            return CallSetConnection(m_pNativeObject, deviceGuid.ToString(), pinName, connectorGuid, subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }
        /// <summary>
        /// <para>Code to import SetScope function</para>
        /// <para>Sets a scope for the specified property of the specified device</para>
        /// </summary>
        /// <param name="deviceGuid"></param>
        /// <param name="scopeGuid"></param>
        /// <param name="scopeType"></param>
        /// <param name="controlPinIndex"></param>
        /// <param name="subcircuitGuid"></param>
        /// <returns></returns>
        public Status SetScope(string deviceGuid, string scopeGuid, ScopeType scopeType, int controlPinIndex = 0, string subcircuitGuid = null)
        {
            // Unlike the other calls, subcircuitGuid is passed through as it is, and null is
            // allowed.
            return CallSetScope(m_pNativeObject, deviceGuid.ToString(), scopeGuid.ToString(), scopeType, controlPinIndex, subcircuitGuid);
        }

        /// <summary>
        /// <para>Code to import the memory of scope</para>
        /// <para>Configuration of scope memory by </para>
        /// <para>- allocate initial data array for the scope</para>
        /// <para>- allocate space and pins it to map the managed c# 32 bit integer</para>
        /// <para>be the number of items currently in the scope data array</para>
        /// </summary>
        /// <param name="scopeGuid"></param>
        /// <returns></returns>
        public unsafe Status ConfigureScopeMemory(string scopeGuid)
        {
            // The buffer starts with room for one sample. Every later growth goes through
            // UpdateArraySize.
            var initialAllocatedSize = 1;
            this.ScopeMemoryHandleDictionary[scopeGuid] = GCHandle.Alloc(new double[initialAllocatedSize], GCHandleType.Pinned);                      // allocate initial data array for the scope
            // Pins a boxed int whose address the native side uses as the scope's item count and
            // updates while solving. GetScopeData reads it back by unboxing Target, so it has to
            // stay pinned and must not be replaced while a solve is running.
            this.ScopeSizeMemoryHandleDictionary[scopeGuid] = GCHandle.Alloc(0, GCHandleType.Pinned);                                        // allocate space and pins it to map the managed c# 32 bit integer to 
                                                                                                                                            // the actual scope.numberOfitems, which will be the number of items currently in the scope data array
            return CallSetScopeMemoryAdress(m_pNativeObject, scopeGuid.ToString(), (double*)this.ScopeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject(), (int*)this.ScopeSizeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject(), initialAllocatedSize, _updateArraySizeDelegatePtr);
        }
        /// <summary>
        /// <para>Code to import Solver module</para>
        /// <para>Solves the circuit</para>
        /// </summary>
        /// <returns></returns>
        public Status Solve()
        {
            return CallSolve(m_pNativeObject);
        }
        /// <summary>
        /// <para>Code to import Stop function</para>
        /// <para>Stops the solver</para>
        /// </summary>
        /// <returns></returns>
        public Status Stop()
        {
            return CallStop(m_pNativeObject);
        }
        /// <summary>
        /// <para>Code to import function SetAnalysisParameter</para>
        /// <para>Sets the analysis parameter using the parameter and value</para>
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public Status SetAnalysisParameter(SolverDoubleParameter parameter, double value)
        {
            return CallSetAnalysisDoubleParameter(m_pNativeObject, parameter, value);
        }
        /// <summary>
        /// <para>Code to import function SetAnalysisParameter</para>
        /// <para>Sets the analysis parameter using the parameter and value</para>
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public Status SetAnalysisParameter(SolverBooleanParameter parameter, bool value)
        {
            return CallSetAnalysisBoolParameter(m_pNativeObject, parameter, value);
        }
        /// <summary>
        /// <para>Code to import function SetAnalysisParameter</para>
        /// <para>Sets the analysis parameter using the parameter and value</para>
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public Status SetAnalysisParameter(SolverIntParameter parameter, int value)
        {
            return CallSetAnalysisIntParameter(m_pNativeObject, parameter, value);
        }
        /// <summary>
        /// <para>Code to import ClearScopesData function</para>
        /// <para>Clear all scopes data possibly after a certain time threshold</para>
        /// </summary>
        /// <param name="clear_all"></param>
        /// <param name="start_time"></param>
        /// <returns></returns>
        public Status ClearScopesData(bool clear_all, double start_time)
        {
            return CallClearScopesData(m_pNativeObject, clear_all, start_time);
        }

        /// <summary>
        /// <para>Code to import SetThermalData function</para>
        /// <para>Sets thermal data using the thermalDataID</para>
        /// </summary>
        /// <param name="thermalDataID"></param>
        /// <param name="type"></param>
        /// <param name="array1"></param>
        /// <param name="array2"></param>
        /// <param name="temperature"></param>
        /// <param name="voltage"></param>
        /// <returns></returns>
        public Status SetThermalData(string thermalDataID, ThermalDataType type, double[] array1, double[] array2, double temperature, double voltage)
        {
            // The size passed is array1.Length, so array2 must hold at least as many elements as
            // array1.
            return CallSetThermalData(m_pNativeObject, thermalDataID, type, array1, array2, array1.Length, temperature, voltage);
        }
        /// <summary>
        /// <para>Sets the computation method for the specified thermal relation</para>
        /// </summary>
        /// <param name="thermalDataID"></param>
        /// <param name="thermalDataType"></param>
        /// <param name="thermalComputationMethodType"></param>
        /// <param name="Formula"></param>
        /// <returns></returns>
        public Status SetThermalDataComputationMethod(string thermalDataID, ThermalDataType thermalDataType, ThermalComputationMethodType thermalComputationMethodType, string Formula = "")
        {
            return CallSetThermalDataComputationMethod(m_pNativeObject, thermalDataID, thermalDataType, thermalComputationMethodType, Formula);
        }

        /// <summary>
        /// <para>Code to import GetScopeData function</para>
        /// <para>Call the scope data at the specified scope guid</para>
        /// </summary>
        /// <param name="scopeGuid"></param>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <param name="sampling_time"></param>
        /// <returns></returns>
        public unsafe Status GetScopeData(string scopeGuid, out double* data, out int size, out double? sampling_time)
        {
            data = null;
            size = 0;
            // Stays null until the native side has passed a positive sampling time through
            // UpdateArraySize for this scope.
            sampling_time = ScopeSamplingTimes.ContainsKey(scopeGuid) ? ScopeSamplingTimes[scopeGuid] : null;
            if (!ScopeMemoryHandleDictionary.ContainsKey(scopeGuid))
                return Status.Error;
            // This pointer refers to the array pinned right now. A later UpdateArraySize frees
            // that pin, so the pointer must not be kept across further solving.
            data = (double*)(ScopeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject());            // obtain the unmanaged memory pointer transformed in c# double*
            if (!ScopeSizeMemoryHandleDictionary.ContainsKey(scopeGuid))
                return Status.Error;
            // This is the number of valid samples, which can be smaller than the length of the
            // pinned array.
            size = (int)ScopeSizeMemoryHandleDictionary[scopeGuid].Target;
            return Status.OK;
        }
        /// <summary>
        /// <para>Code to import CheckCircuitConsistency function</para>
        /// <para>Checks (not solving) the circuit for consistency</para>
        /// </summary>
        /// <returns></returns>
        public Status CheckCircuitConsistency()
        {
            return CallCheckCircuitConsistency(m_pNativeObject);
        }
        /// <summary>
        /// <para>Code to import FFT module</para>
        /// <para>Computes the Fast Fourier Transform of the data contained in in_array</para>
        /// <para>and returns it in out_array</para>
        /// </summary>
        /// <param name="in_array">input data</param>
        /// <param name="out_array">output data</param>
        /// <returns>Renbevia solver status</returns>
        public unsafe Status FFT(ref double[] in_array, out double[] out_array)
        {
            // The input must not be empty, because taking &in_array[0] on an empty array throws
            // IndexOutOfRangeException. The fixed statement pins the input only for the length of
            // the call.
            fixed (double* array_in = &in_array[0])
            {
                // Output length is half the input length plus one, using integer division. An
                // input of 8 values gives 5 outputs, and 9 values also give 5. The native code
                // must write no more than that many values.
                var size = in_array.Length / 2 + 1;
                // The output buffer is pinned so the native code writes to a fixed address. The
                // result is then copied into a normal array and the pin is released.
                GCHandle arrayHandle = GCHandle.Alloc(new double[size], GCHandleType.Pinned);
                IntPtr arrayPtr = arrayHandle.AddrOfPinnedObject();
                var res = CallFFT(array_in, in_array.Length, arrayPtr);
                out_array = new double[size];
                ((double[])(arrayHandle.Target)).CopyTo(out_array, 0);
                arrayHandle.Free();
                return res;
            }
        }
        /// <summary>
        /// <para>Code to import NonUniformSampledDFT module</para>
        /// <para>Computes the continuous Fourier Transform of the data contained in signal</para>
        /// <para>at the specified target_frequency</para>
        /// </summary>
        /// <param name="x_start"></param>
        /// <param name="y_start"></param>
        /// <param name="size"></param>
        /// <param name="target_frequency"></param>
        /// <param name="xmin"></param>
        /// <param name="xmax"></param>
        /// <param name="out_real"></param>
        /// <param name="out_imag"></param>
        /// <returns></returns>
        public unsafe Status NonUniformSampledDFT(double* x_start, double* y_start, int size, double target_frequency, double xmin, double xmax, out double out_real, out double out_imag)
        {
            // size applies to both x_start and y_start. No length check is done on the managed
            // side.
            return NonUniformelySampledDFT(x_start, y_start, size, target_frequency, xmin, xmax, out out_real, out out_imag);
        }

        /// <summary>
        /// <para>Code to import the CallSetThermalDataCustomTable module</para>
        /// <para>Sets the custom temperature data for the specified guid</para>
        /// </summary>
        /// <param name="thermalDataID"></param>
        /// <param name="customTableName"></param>
        /// <param name="axis_0"></param>
        /// <param name="axis_1"></param>
        /// <param name="axis_2"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public Status SetThermalDataCustomTable(string thermalDataID, string customTableName, double[] axis_0, double[] axis_1, double[] axis_2, double[,,] data)
        {
            var dim_0 = axis_0.Length;
            var dim_1 = axis_1.Length;
            var dim_2 = axis_2.Length;

            // The table is flattened row-major with the last index changing fastest, so [i,j,k]
            // lands at (i*dim_1 + j)*dim_2 + k. For dims 2, 3, 4, element [1,2,3] goes to
            // (1*3+2)*4+3 = 23, and the array holds 24 values. Each dimension of data must be at
            // least as long as the matching axis, or indexing throws. Any extra entries are
            // ignored.
            double[] data_flatten = new double[dim_0 * dim_1 * dim_2];
            int c_x = 0;
            for (int port_index = 0; port_index < dim_0; port_index++)
            {
                for (int corner_index = 0; corner_index < dim_1; corner_index++)
                {
                    for (int temp_index = 0; temp_index < dim_2; temp_index++)
                    {
                        data_flatten[c_x] = data[port_index, corner_index, temp_index];
                        c_x++;
                    }
                }
            }
            return CallSetThermalDataCustomTable(m_pNativeObject, thermalDataID, customTableName, dim_0, dim_1, dim_2, axis_0, axis_1, axis_2, data_flatten);
        }
    }
}
