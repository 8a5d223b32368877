using Renbevia.Helper;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;

namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// Wraps one native solver instance created by the Linux library. For every configured scope it
    /// owns pinned managed buffers that native code writes into while solving. They stay pinned
    /// until disposal.
    /// </summary>
    public class SolverLinuxNativeBridge : ISolverNativeBridge, IDisposable
    {
        /// <summary>
        /// The runtime resolves this library on the first native call, not when the class is
        /// constructed.
        /// </summary>
        private const string libraryPath = "Resources/libRenbevia.Solvers.so";

        /// <summary>
        /// Initial delegate to report the Status od the simulation by placing the results on the the pointer.
        /// </summary>
        /// <param name="status"></param>
        /// <param name="progress"></param>
        /// <param name="code"></param>
        /// <param name="deviceOrConnectorID"></param>
        /// <param name="pinIndex"></param>
        private delegate void NativeRepeortStatusDelegate(Status status, double progress, ErrorOrWarningCode code, string deviceOrConnectorID, int pinIndex);

        /// <summary>
        /// Delegate to keep track of Scope
        /// </summary>
        /// <param name="scopeGuid"></param>
        /// <param name="newRequiredSize"></param>
        /// <param name="newArrayData"></param>
        /// <returns></returns>
        private delegate Status UpdateArraySizeDelegate(string scopeGuid , int newRequiredSize, out IntPtr newArrayData);


        /// <summary>
        /// A List of ErrorOrWarning
        /// </summary>
        public List<ErrorOrWarning> ErrorsAndWarnings { get; set; }
        /// <summary>
        /// The delegate instances are held in fields because native code receives only their
        /// function pointers. Without these references the garbage collector could collect the
        /// delegates, and the native callbacks would then call into released thunks.
        /// </summary>
        private UpdateArraySizeDelegate _updateArraySizeDelegate;
        private readonly IntPtr _updateArraySizeDelegatePtr;

        /// <summary>
        /// Pointer to the native solver object.
        /// </summary>
        private IntPtr NativeObject;
        /// <summary>
        /// Guards Dispose(bool) so the native object and the pinned handles are released only once;
        /// freeing a GCHandle twice throws InvalidOperationException.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// This method constructs the objects timestep control, solver and determinant method factory.
        /// Additionally, It sets the analysis property in the solver and the requested parameters in the 
        /// determinant method factory.
        /// </summary>
        /// <param name="solverType">Type of the solver.</param>
        /// <param name="reportStatusDelegatePtr">Pointer to the status report callback.</param>
        /// <returns>A pointer to the native object.</returns>      
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern IntPtr Construct(SolverType solverType, IntPtr reportStatusDelegatePtr);


        /// <summary>
        /// Reports the status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="progress">The progress.</param>
        /// <param name="code">The code.</param>
        /// <param name="deviceOrConnectorID">The device or connector identifier.</param>
        /// <param name="pinIndex">Index of the pin.</param>
        private void ReportStatus(Status status, double progress, ErrorOrWarningCode code, string deviceOrConnectorID, int pinIndex)
        {
            // Only Error and Warning produce an entry. Other statuses carry progress only.
            ErrorOrWarning errorOrWarning = null;
            if (status == Status.Error || status == Status.Warning)
            {
                errorOrWarning = new ErrorOrWarning()
                {
                    Code = code,
                    DeviceOrConnectorID = deviceOrConnectorID,
                    Status = status,
                };
            }

            // Without a relay, the entry is stored here and the progress value is dropped. With a
            // relay, nothing is stored here, and the relay receives every status, including
            // progress-only ones with a null entry.
            if (_reportStatusDelegateRelay == null)
            {
                // Not Called from an interface -> Simulation
                if (errorOrWarning != null)
                {
                    ErrorsAndWarnings.Add(errorOrWarning);
                }
            }
            else
            {
                // Called from an interface -> ex. MAUI application
                _reportStatusDelegateRelay?.Invoke(status, progress, errorOrWarning);
            }
        }

        /// <summary>
        /// Same lifetime rule as the array-size delegate: this field keeps the callback alive for
        /// as long as the native object may call it.
        /// </summary>
        private NativeRepeortStatusDelegate _reportStatusDelegate;
        private readonly IntPtr _reportStatusDelegatePtr;
        private UpdateProgressDelegate _reportStatusDelegateRelay;

        /// <summary>
        /// Can be called after construction. Passing null switches back to collecting errors in
        /// ErrorsAndWarnings.
        /// </summary>
        public void SetUpdateProgressDelegate(UpdateProgressDelegate updateProgressDelegate = null)
        {
            _reportStatusDelegateRelay = updateProgressDelegate;
        }
        /// <summary>
        /// Frees native alocated memory
        /// </summary>
        /// <param name="SolverObjectPtr"></param>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern void Dispose(IntPtr SolverObjectPtr);

        /// <summary> Calls the NativeObject's AddDevice and creates a device, by using a string to identify it. </summary>
        /// <remarks>
        /// The device guid will be used to identify the device in the method SetDeviceParameter, SetConnection and SetScope that
        /// configure the device parameter, connection, and scope individually.
        /// </remarks>
        /// <param name="SolverObjectPtr">A pointer to the native object.</param>
        /// <param name="modelType">The model type of the device.</param>
        /// <param name="guid"> A string that contains the device's global unique identifier.</param>
        /// <returns> A status indicating if the method was able to add the device.</returns>     
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallAddDevice(IntPtr SolverObjectPtr, ModelType modelType, string guid, string subcircuitGuid,
            string subcircuiDefinitiontGuid);

        /// <summary>
        /// Sets the device double parameter.
        /// </summary>
        /// <param name="SolverObjectPtr">A pointer to the native object.</param>
        /// <param name="deviceGuid">A string that is the global unique identifier of the device to which the parameter needs to be configured.</param>
        /// <param name="parameterName">The string that contains the name of the parameter to be configured.</param>
        /// <param name="value">The value of the parameter that needs to be configured.</param>
        /// <returns> An integer indicating if the method was able to configure the parameter.</returns>       
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetDeviceDoubleParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, double value, string subcircuitGuid);

        

        /// <summary>
        /// Sets the device double array parameter.
        /// </summary>
        /// <param name="SolverObjectPtr">A pointer to the native object.</param>
        /// <param name="deviceGuid">A string that is the global unique identifier of the device to which the parameter needs to be configured.</param>
        /// <param name="parameterName">The string that contains the name of the parameter to be configured.</param>
        /// <param name="value">The double array to be passed as the parameter value.</param>
        /// <param name="size">An integer indicating the size of the array.</param>
        /// <returns> An integer indicating if the method was able to configure the parameter.</returns>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetDeviceDoubleArrayParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, double[] value, int size, string subcircuitGuid);

        /// <summary>
        /// Sets the device double matrix parameter.
        /// </summary>
        /// <param name="SolverObjectPtr">A pointer to the native object.</param>
        /// <param name="deviceGuid">A string that is the global unique identifier of the device to which the parameter needs to be configured.</param>
        /// <param name="parameterName">The string that contains the name of the parameter to be configured.</param>
        /// <param name="value">The double matrix to be passed as the parameter value.</param>
        /// <param name="number_of_lines">The number of lines of the matrix.</param>
        /// <param name="number_of_columns">The number of columns of the matrix.</param>
        /// <returns> An integer indicating if the method was able to configure the parameter.</returns>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetDeviceDoubleMatrixParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, double[,] value, int number_of_lines, int number_of_columns, string subcircuitGuid);

        /// <summary>
        /// Sets the device integer parameter.
        /// </summary>
        /// <param name="SolverObjectPtr">A pointer to the native object.</param>
        /// <param name="deviceGuid">A string that is the global unique identifier of the device to which the parameter needs to be configured.</param>
        /// <param name="parameterName">The string that contains the name of the parameter to be configured.</param>
        /// <param name="value">The integer value to be passed as the parameter value.</param>
        /// <returns> An integer indicating if the method was able to configure the parameter.</returns>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetDeviceIntParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, int value, string subcircuitGuid);

        /// <summary>
        /// Sets the device boolean parameter.
        /// </summary>
        /// <param name="SolverObjectPtr">A pointer to the native object.</param>
        /// <param name="deviceGuid">A string that is the global unique identifier of the device to which the parameter needs to be configured.</param>
        /// <param name="parameterName">The string that contains the name of the parameter to be configured.</param>
        /// <param name="value">The boolean value to be passed as the parameter value.</param>
        /// <returns> An integer indicating if the method was able to configure the parameter.</returns>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetDeviceBoolParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, bool value, string subcircuitGuid);

        /// <summary>
        /// Sets the device string parameter.
        /// </summary>
        /// <param name="SolverObjectPtr">A pointer to the native object.</param>
        /// <param name="deviceGuid">A string that is the global unique identifier of the device to which the parameter needs to be configured.</param>
        /// <param name="parameterName">The string that contains the name of the parameter to be configured.</param>
        /// <param name="value">The string to be passed as the parameter value.</param>
        /// <returns> An integer indicating if the method was able to configure the parameter.</returns>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetDeviceStringParameter(IntPtr SolverObjectPtr, string deviceGuid, string parameterName, string value, string subcircuitGuid);

        /// <summary>
        /// Sets the solver double parameter.
        /// </summary>
        /// <param name="SolverObjectPtr">A pointer to the native object.</param>
        /// <param name="parameter">The parameter type.</param>
        /// <param name="value">The value of the parameter that needs to be configured.</param>
        /// <returns> An integer indicating if the method was able to configure the parameter.</returns>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetAnalysisDoubleParameter(IntPtr SolverObjectPtr, SolverDoubleParameter parameter, double value);

        //
        // Summary:
        //     Sets the analysis int parameter.
        //
        // Parameters:
        //   parameter:
        //     The parameter type.
        //
        //   value:
        //     The value of the parameter that needs to be configured.
        //
        // Returns:
        //     An integer indicating if the method was able to configure the parameter.
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetAnalysisIntParameter(IntPtr SolverObjectPtr, SolverIntParameter parameter, int value);

        //
        // Summary:
        //     Sets the analysis bool parameter.
        //
        // Parameters:
        //   parameter:
        //     The parameter type.
        //
        //   value:
        //     The value of the parameter that needs to be configured.
        //
        // Returns:
        //     An integer indicating if the method was able to configure the parameter.
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetAnalysisBoolParameter(IntPtr SolverObjectPtr, SolverBooleanParameter parameter, bool value);

        /// <summary>
        /// Sets the thermal data.
        /// </summary>
        /// <param name="SolverObjectPtr">A pointer to the native object.</param>
        /// <param name="thermalDataId">The identifier of the thermal data.</param>
        /// <param name="type">The thermal data type.</param>
        /// <param name="array1">The first data array.</param>
        /// <param name="array2">The second data array.</param>
        /// <param name="size">The size of the arrays.</param>
        /// <param name="temperature">The temperature.</param>
        /// <param name="voltage">The voltage.</param>
        /// <returns> An integer indicating if the method was able to configure the thermal data.</returns>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetThermalData(IntPtr SolverObjectPtr, string thermalDataId, ThermalDataType type, double[] array1, double[] array2, int size, double temperature, double voltage);

        /// <summary>
        /// Sets the scope.
        /// </summary>
        /// <param name="SolverObjectPtr">A pointer to the native object.</param>
        /// <param name="deviceGuid">A string that is the global unique identifier of the device to which the scope needs to be associated.</param>
        /// <param name="scopeGuid">A string that is the global unique identifier of the scope that is to be associated with the device.</param>
        /// <param name="scopeType">Type of the scope.</param>
        /// <param name="controlPinIndex">An integer indicating the index of the pin that is used to control the scope trigger, when applicable.</param>
        /// <returns> An integer indicating if the method was able to set the scope.</returns>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetScope(IntPtr SolverObjectPtr, string deviceGuid, string scopeGuid, ScopeType scopeType, int controlPinIndex, string subcircuitGuid);

        /// <summary>
        /// Sets the connection between a device and a connector.
        /// </summary>
        /// <param name="SolverObjectPtr">A pointer to the native object.</param>
        /// <param name="deviceGuid">A string that is the global unique identifier of the device to which to set the connection.</param>
        /// <param name="pinName">A string that represents the name of the pin to be connected.</param>
        /// <param name="connectorGuid">A string that represents the connector global unique identifier.</param>
        /// <returns> An integer indicating if the method was able to set the connection.</returns>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSetConnection(IntPtr SolverObjectPtr, string deviceGuid, string pinName, string connectorGuid, string subcircuitGuid);

        /// <summary>
        /// Solves this instance.
        /// </summary>
        /// <returns> An integer to signal if the method encountered any problems while executing, OK on success and ERROR otherwise.</returns>        
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallSolve(IntPtr SolverObjectPtr);
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallGetScopeData(IntPtr SolverObjectPtr, string scopeGuid, out IntPtr arrayData, out int arraySize);
        /// <summary>
        /// Native code receives the buffer, a pointer to its item count, the current capacity, and
        /// the callback it uses to request a larger buffer.
        /// </summary>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private unsafe static extern Status CallSetScopeMemoryAdress(IntPtr SolverObjectPtr, string scopeGuid, double* arrayData, int* numberOfItems, int allocatedSize, IntPtr updateArraySizeDelegatePtr);
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallStop(IntPtr SolverObjectPtr);

        /// <summary>
        /// Checks the circuit consistency.
        /// </summary>
        /// <returns> An integer indicating if the method was able to find any problems while building the system.</returns>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private static extern Status CallCheckCircuitConsistency(IntPtr SolverObjectPtr);

        /// <summary>
        /// in_array is read for in_size values, and arrayData must have room for in_size / 2 + 1
        /// values.
        /// </summary>
        [DllImport(libraryPath)]
        [SuppressUnmanagedCodeSecurity]
        private unsafe static extern Status CallFFT(double* in_array, int in_size, IntPtr arrayData);

        /// <summary>
        /// Creates a new instance in native memory.
        /// </summary>
        /// <param name="solverType">Type of the solver.</param>
        public SolverLinuxNativeBridge(SolverType solverType, UpdateProgressDelegate updateProgressDelegate = null)
        {
            // Both function pointers must exist before Construct, because the native constructor
            // receives the status callback.
            _reportStatusDelegate = new NativeRepeortStatusDelegate(ReportStatus);
            _reportStatusDelegatePtr = Marshal.GetFunctionPointerForDelegate(_reportStatusDelegate);
            _reportStatusDelegateRelay = updateProgressDelegate;

            _updateArraySizeDelegate = new UpdateArraySizeDelegate(UpdateArraySize);
            _updateArraySizeDelegatePtr = Marshal.GetFunctionPointerForDelegate(_updateArraySizeDelegate);

            this.ErrorsAndWarnings = new List<ErrorOrWarning>();
            this.NativeObject = Construct(solverType, _reportStatusDelegatePtr);
        }

        /// <summary>
        /// Updates the size of the array.
        /// </summary>
        /// <param name="scopeGuidStr">The scope global unique identifier string</param>
        /// <param name="newRequiredSize">New size of the array.</param>
        /// <param name="newDataArrayPtr">Pointer to the array.</param>
        /// <returns></returns>
        private Status UpdateArraySize([MarshalAs(UnmanagedType.LPStr)] string scopeGuidStr, int newRequiredSize, out IntPtr newDataArrayPtr)
        {
            // Stays IntPtr.Zero on every error path, so native code never receives a stale
            // address.
            newDataArrayPtr = IntPtr.Zero;

            string scopeGuidKey = scopeGuidStr;

            // An unknown scope id returns Error. Only scopes set up through ConfigureScopeMemory
            // can grow.
            if (!ScopeMemoryHandleDictionary.ContainsKey(scopeGuidKey))
                return Status.Error;

            // newRequiredSize must be at least the current length, otherwise CopyTo throws
            // ArgumentException. Growing from 10 to 20, for example, copies the first 10 values
            // and leaves the other 10 at zero.
            double[] newArray = new double[newRequiredSize];
            ((double[])ScopeMemoryHandleDictionary[scopeGuidKey].Target).CopyTo(newArray, 0);

            if (!ScopeMemoryHandleDictionary.ContainsKey(scopeGuidKey))
                return Status.Error;
            // The old pinned array is released before the new one is pinned. From here on native
            // code must write through the returned address, and any pointer handed out earlier by
            // GetScopeData still refers to the old array.
            ScopeMemoryHandleDictionary[scopeGuidKey].Free();
            ScopeMemoryHandleDictionary[scopeGuidKey] = GCHandle.Alloc(newArray, GCHandleType.Pinned);
            newDataArrayPtr = ScopeMemoryHandleDictionary[scopeGuidKey].AddrOfPinnedObject();
            return Status.OK;
        }
        /// <summary>
        /// Dispose method that will release resources in unmanaged memory.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Reachable only through an IDisposable reference, because this is an explicit
            // interface implementation.
            Dispose(true);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The native object is stopped and released before the pinned buffers below are
                // freed, so it no longer holds their addresses. Clearing the pointer means later
                // calls pass IntPtr.Zero rather than the released address.
                if (NativeObject != IntPtr.Zero)
                {
                    Stop();
                    // Resolves to the extern Dispose(IntPtr), not Dispose(bool), because the
                    // argument is an IntPtr.
                    Dispose(NativeObject);
                    NativeObject = IntPtr.Zero;
                }
                // Pinned handles are released on both the explicit and the finalizer path, because
                // an unreleased handle keeps its array pinned and alive for the rest of the
                // process.
                foreach (var handle in ScopeMemoryHandleDictionary.Values)
                {
                    handle.Free();
                }

                foreach (var handle in ScopeSizeMemoryHandleDictionary.Values)
                {
                    handle.Free();
                }


                // Only an explicit Dispose suppresses the finalizer; the finalizer itself runs
                // this with disposing false.
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }

                disposed = true;
            }
        }
        /// <summary>
        /// Destructor for the C# SolverNativeBRidge Class.
        /// </summary>
        ~SolverLinuxNativeBridge()
        {
            Dispose(false);
        }

        /// <summary>
        /// Both dictionaries are keyed by the scope id string given to ConfigureScopeMemory, and
        /// lookups are exact, case-sensitive matches.
        /// </summary>
        private Dictionary<string, GCHandle> ScopeMemoryHandleDictionary = new Dictionary<string, GCHandle>();
        /// <summary>
        /// Each entry pins a boxed int into which native code writes the number of stored samples.
        /// </summary>
        private Dictionary<string, GCHandle> ScopeSizeMemoryHandleDictionary = new Dictionary<string, GCHandle>();


        #region INativeBridge implementation.
        public Status AddDevice(ModelType modelType, string guid, string subcircuitGuid = null, string subcircuiDefinitionGuid = null)
        {
            // guid must not be null, because ToString is called on it. Null subcircuit ids are
            // passed on as null.
            return CallAddDevice(NativeObject, modelType, guid.ToString(),
                subcircuitGuid != null ? subcircuitGuid.ToString() : null,
                subcircuiDefinitionGuid != null ? subcircuiDefinitionGuid.ToString() : null);
        }

        public Status SetDeviceParameter(string deviceGuid, string parameterName, double value, string subcircuitGuid = null)
        {
            return CallSetDeviceDoubleParameter(NativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }

        public Status SetDeviceParameter(string deviceGuid, string parameterName, int value, string subcircuitGuid = null)
        {
            return CallSetDeviceIntParameter(NativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }

        public Status SetDeviceParameter(string deviceGuid, string parameterName, bool value, string subcircuitGuid = null)
        {
            return CallSetDeviceBoolParameter(NativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }

        public Status SetDeviceParameter(string deviceGuid, string parameterName, double[] value, string subcircuitGuid = null)
        {
            // The size comes from the array, so value must not be null.
            return CallSetDeviceDoubleArrayParameter(NativeObject, deviceGuid.ToString(), parameterName, value, value.Length, subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }

        public Status SetDeviceParameter(string deviceGuid, string parameterName, double[,] value, string subcircuitGuid = null)
        {
            // Rows come from dimension 0 and columns from dimension 1; a 3x4 array, for example,
            // passes 3 and 4. The rectangular array is handed over as one contiguous row-major
            // block.
            return CallSetDeviceDoubleMatrixParameter(NativeObject, deviceGuid.ToString(), parameterName, value, value.GetLength(0), value.GetLength(1), subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }

        public Status SetDeviceParameter(string deviceGuid, string parameterName, string value, string subcircuitGuid = null)
        {
            return CallSetDeviceStringParameter(NativeObject, deviceGuid.ToString(), parameterName, value, subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }

        public Status SetConnection(string deviceGuid, string pinName, string connectorGuid, string subcircuitGuid = null)
        {
            return CallSetConnection(NativeObject, deviceGuid.ToString(), pinName, connectorGuid, subcircuitGuid != null ? subcircuitGuid.ToString() : null);
        }

        public Status SetScope(string deviceGuid, string scopeGuid, ScopeType scopeType, int controlPinIndex = 0, string subcircuitGuid = null)
        {
            // subcircuitGuid is passed through as given, which for a string equals the ToString
            // form the other setters use.
            return CallSetScope(NativeObject, deviceGuid.ToString(), scopeGuid.ToString(), scopeType, controlPinIndex, subcircuitGuid);
        }
        public unsafe Status ConfigureScopeMemory(string scopeGuid)
        {
            // Initial capacity of 10 samples. Native code asks for more through UpdateArraySize.
            int size = 10;
            ScopeMemoryHandleDictionary[scopeGuid] = GCHandle.Alloc(new double[size], GCHandleType.Pinned);
            // A boxed int starting at 0, pinned so native code can update the sample count in
            // place. GetScopeData reads it back by unboxing Target.
            ScopeSizeMemoryHandleDictionary[scopeGuid] = GCHandle.Alloc(0, GCHandleType.Pinned);
            return CallSetScopeMemoryAdress(NativeObject, scopeGuid.ToString(), (double*)ScopeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject(), (int*)ScopeSizeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject(), size, _updateArraySizeDelegatePtr);
        }


        public Status Solve()
        {
            return CallSolve(NativeObject);
        }

        public Status Stop()
        {
            return CallStop(NativeObject);
        }
        //
        // Summary:
        //     Sets the analysis parameter.
        //
        // Parameters:
        //   parameter:
        //     The parameter type.
        //
        //   value:
        //     The value of the parameter that needs to be configured.
        //
        // Returns:
        //     An integer indicating if the method was able to configure the parameter.
        public Status SetAnalysisParameter(SolverDoubleParameter parameter, double value)
        {
            return CallSetAnalysisDoubleParameter(this.NativeObject, parameter, value);
        }
        //
        // Summary:
        //     Sets the analysis parameter.
        //
        // Parameters:
        //   parameter:
        //     The parameter type.
        //
        //   value:
        //     The value of the parameter that needs to be configured.
        //
        // Returns:
        //     An integer indicating if the method was able to configure the parameter.
        public Status SetAnalysisParameter(SolverBooleanParameter parameter, bool value)
        {
            return CallSetAnalysisBoolParameter(this.NativeObject, parameter, value);
        }
        //
        // Summary:
        //     Sets the analysis parameter.
        //
        // Parameters:
        //   parameter:
        //     The parameter type.
        //
        //   value:
        //     The value of the parameter that needs to be configured.
        //
        // Returns:
        //     An integer indicating if the method was able to configure the parameter.
        public Status SetAnalysisParameter(SolverIntParameter parameter, int value)
        {
            return CallSetAnalysisIntParameter(this.NativeObject, parameter, value);
        }

        public Status SetThermalData(string thermalDataID, ThermalDataType type, double[] array1, double[] array2, double temperature, double voltage)
        {
            // Only array1's length is sent, so array2 must hold at least as many values.
            return CallSetThermalData(NativeObject, thermalDataID, type, array1, array2, array1.Length, temperature, voltage);
        }

        //
        // Summary:
        //     Gets the scope datapoints.
        //
        // Returns:
        //     A pointer to the scope data and its size.
        public unsafe Status GetScopeData(string scopeGuid, out double* data, out int size)
        {
            data = null;
            size = 0;
            // An unconfigured scope gives Error with a null pointer and size 0.
            if (!ScopeMemoryHandleDictionary.ContainsKey(scopeGuid))
                return Status.Error;
            // The pointer stays valid only until UpdateArraySize replaces the buffer or Dispose
            // frees it. Callers that need the data longer must copy it, as Signal.DataPoints does.
            data = (double*)ScopeMemoryHandleDictionary[scopeGuid].AddrOfPinnedObject();
            if (!ScopeSizeMemoryHandleDictionary.ContainsKey(scopeGuid))
                return Status.Error;
            // size is the number of samples written so far, not the buffer capacity.
            size = (int)ScopeSizeMemoryHandleDictionary[scopeGuid].Target;
            return Status.OK;
        }
        //
        // Summary:
        //     Checks the circuit consistency.
        //
        // Returns:
        //     An integer indicating if the method was able to find any problems while building
        //     the system.
        public Status CheckCircuitConsistency()
        {
            return CallCheckCircuitConsistency(NativeObject);
        }

        //
        // Summary:
        //     ffts the specified in_array.
        //
        // Parameters:
        //   in_array:
        //     The in_array.
        //
        //   out_array:
        //     The out_array.
        //
        // Returns:
        //     An integer indicating if the method was able to find any problems while building
        //     the system.
        public unsafe Status FFT(ref double[] in_array, out double[] out_array)
        {
            // in_array must not be empty, otherwise &in_array[0] throws IndexOutOfRangeException.
            // The fixed block pins it for the duration of the native call.
            fixed (double* in_array_ptr = &in_array[0])
            {
                // The output holds n / 2 + 1 values; for example, 8 input samples give 5, and 9
                // also give 5.
                int arraylength = (in_array.Length / 2 + 1);
                GCHandle outArrayHandler = GCHandle.Alloc(new double[arraylength], GCHandleType.Pinned);
                IntPtr arrayDataPtr = outArrayHandler.AddrOfPinnedObject();
                Status result = CallFFT(in_array_ptr, in_array.Length, arrayDataPtr);

                // The result is copied into a new managed array so the pinned buffer can be freed
                // before returning.
                out_array = new double[arraylength];
                ((double[])outArrayHandler.Target).CopyTo(out_array, 0);
                outArrayHandler.Free();
                return result;
            }
        }
        #endregion
    }
}
