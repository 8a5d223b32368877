/*
 * Computes a derived signal from a text formula using a native calculator. The constructor creates
 * the native object and gives it a function pointer to ReportStatus. Run hands each named input
 * signal to the native side as time and value arrays, runs the formula to learn the result length,
 * allocates arrays of that length, and has the native side fill them. The filled arrays become a
 * new Signal appended to Signals. Native status reports go to the relay delegate when one was
 * given, and otherwise into ErrorsAndWarnings. Explicit disposal or the finalizer destroys the
 * native object once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Renbevia.Data.Analysis
{
    public class SignalCalculatorJob : Job, IDisposable
    {
        /// <summary>
        /// Every DllImport in this class binds to this shared library path.
        /// </summary>
        private const string libraryPath = @"Resources/libRenbevia.Solvers.linux-arm64.so";
        private SignalCalculatorSettings _signalCalculatorSettings;
        /// <summary>
        /// Handle to the native calculator, passed as the first argument of every Call* entry
        /// point. It is zeroed after destruction.
        /// </summary>
        private IntPtr m_pNativeObject;

        /// <summary>
        /// Signature of the callback the native object receives. The native side invokes it through
        /// the pointer stored in _reportStatusDelegatePtr.
        /// </summary>
        private delegate void NativeReportStatusDelegate(Status status, double progress, ErrorOrWarningCode code, string deviceOrConnectorID, int pinIndex, string parameterName, string parameterExpression);

        /// <summary>
        /// Kept in a field because a function pointer from GetFunctionPointerForDelegate does not
        /// keep its delegate alive. Without this field the delegate could be collected while native
        /// code still calls it.
        /// </summary>
        private NativeReportStatusDelegate _reportStatusDelegate;
        /// <summary>
        /// Optional progress sink. It is null when the job is built with SignalCalculatorSettings.
        /// </summary>
        private UpdateProgressDelegate _reportStatusDelegateRelay;
        private readonly IntPtr _reportStatusDelegatePtr;

        [DllImport(libraryPath, EntryPoint = "ConstructSignalCalculator")]
        [System.Security.SuppressUnmanagedCodeSecurity]
        private static extern IntPtr ConstructSignalCalculator(IntPtr reportStatusDelegatePtr);

        [DllImport(libraryPath, EntryPoint = "DisposeSignalCalculator")]
        [System.Security.SuppressUnmanagedCodeSecurity]
        private static extern void DisposeSignalCalculator(IntPtr SignalCalculatorObjectPtr);

        [DllImport(libraryPath, EntryPoint = "CallSetSignalData")]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static private extern unsafe Status CallSetSignalData(IntPtr SignalCalculatorObjectPtr, string signal_name, double* time_data, double* y_data, int size);

        [DllImport(libraryPath, EntryPoint = "CallRunSignalCalculatorJob")]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static private extern unsafe Status CallRunSignalCalculatorJob(IntPtr SignalCalculatorObjectPtr, string expression, int* size);

        [DllImport(libraryPath, EntryPoint = "CallGetCalculatedSignal")]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static private extern unsafe Status CallGetCalculatedSignal(IntPtr SignalCalculatorObjectPtr, double* time_data, double* y_data);

        /// <summary>
        /// A method that is called when the calculation progresses.
        /// </summary>
        /// <param name="progress">progress in percent, between 0 and 1.</param>
        private void ReportStatus(Status status, double progress, ErrorOrWarningCode code, string deviceOrConnectorID, int pinIndex, string parameterName, string parameterExpression)
        {
            ErrorOrWarning statusError = null;
            // Only errors and warnings produce a record. Other statuses pass through with just
            // their progress value.
            if (status == Status.Error || status == Status.Warning)
                statusError = new ErrorOrWarning { Code = code, DeviceOrConnectorID = deviceOrConnectorID, Status = status, ParameterName = parameterName, ParameterExpression = parameterExpression };

            if (_reportStatusDelegateRelay == null)
            {
                // Standalone mode: no progress UI to drive. Record failures on ErrorsAndWarnings so
                // the caller can inspect Job.ErrorsAndWarnings instead of just getting a bare Error.
                if (statusError != null)
                    ErrorsAndWarnings.Add(statusError);
            }
            else
            {
                // When a relay is set, records go to it and are not added to ErrorsAndWarnings.
                _reportStatusDelegateRelay?.Invoke(status, progress, statusError);
            }
        }

        /// <summary>
        /// Construct a SignalCalculator object.
        /// </summary>
        public SignalCalculatorJob(UpdateProgressDelegate updateProgressDelegate = null)
        {
            _reportStatusDelegate = ReportStatus;
            // The delegate is stored before its pointer is taken, and the native object is built
            // with that pointer.
            _reportStatusDelegatePtr = Marshal.GetFunctionPointerForDelegate(_reportStatusDelegate);
            _reportStatusDelegateRelay = updateProgressDelegate;
            m_pNativeObject = ConstructSignalCalculator(_reportStatusDelegatePtr);
            ErrorsAndWarnings = new List<ErrorOrWarning>();
            Name = "Signal Calculator";
        }

        /// <summary>
        /// Chains with a null relay, so native errors are collected in ErrorsAndWarnings, and
        /// progress goes to the given IProgress through AnalysisProgressInterface.
        /// </summary>
        public SignalCalculatorJob(SignalCalculatorSettings signalCalculatorSettings, IProgress<AnalysisProgress> progress = null) : this(updateProgressDelegate: null)
        {
            _signalCalculatorSettings = signalCalculatorSettings;
            AnalysisProgressInterface = progress;
        }

        public override Status Run()
        {
            StartTime = DateTime.Now;
            UpdateProgress(Status.Running, 0);

            // Settings are set only by the second constructor, so a job built with the first one
            // fails here.
            if (_signalCalculatorSettings == null)
            {
                UpdateProgress(Status.Error, 1, new ErrorOrWarning { Status = Status.Error, Code = ErrorOrWarningCode.SignalCalculatorError, CompilationError = "_signalCalculatorSettings is null." });
                return Status.Error;
            }

            Name = _signalCalculatorSettings.Name;

            try
            {
                // Each key is the variable name the formula uses for that signal, for example
                // "AC1_Voltage".
                foreach (KeyValuePair<string, Signal> entry in _signalCalculatorSettings.Signals)
                {
                    string variableName = entry.Key;
                    Signal signal = entry.Value;
                    double[] x_data = null;
                    double[] y_data = null;
                    int sizeY = 0;
                    int sizeX = 0;
                    int size = 0;

                    double initialTime = 0;
                    double? sampling_time = null;
                    // The samples are copied into a managed array so they can be pinned later for
                    // the native call. A size of 0 yields an empty array.
                    signal.Get_Y_Pointer((IntPtr data_y, int size_y, double? s_time) =>
                    {
                        sizeY = size_y;
                        y_data = new double[size_y];
                        if (size_y > 0)
                        {
                            Marshal.Copy(data_y, y_data, 0, size_y);
                        }
                        sampling_time = s_time;
                    });

                    // Fixed-rate signals get synthesized times. Example: a first sample at 2.0 s
                    // and a step of 0.001 give 2.0, 2.001, 2.002 and so on. A missing
                    // FirstSampleTime starts from 0.
                    if (sampling_time != null)
                    {
                        x_data = new double[sizeY];
                        for (int i = 0; i < sizeY; i++)
                            x_data[i] = (signal.FirstSampleTime ?? 0) + (double)sampling_time * i;
                        size = sizeY;
                    }
                    else
                    {
                        signal.Get_X_Pointer((IntPtr data_x, int size_x, double? _) =>
                        {
                            sizeX = size_x;
                            x_data = new double[size_x];
                            Marshal.Copy(data_x, x_data, 0, size_x);
                        });
                        // Only complete pairs are sent. Example: 1000 times and 998 values give
                        // 998 samples.
                        size = Math.Min(sizeX, sizeY);
                    }

                    // Missing data or zero samples for any signal aborts the whole run with an
                    // error.
                    if (x_data != null && y_data != null && size > 0)
                    {
                        unsafe
                        {
                            // fixed pins both arrays, so the garbage collector cannot move them
                            // during the native call.
                            fixed (double* desired_time_array_ptr = x_data)
                            fixed (double* y_data_ptr = y_data)
                            {
                                if (SetSignalData(variableName, desired_time_array_ptr, y_data_ptr, size) == Status.Error)
                                {
                                    UpdateProgress(Status.Error, 1, new ErrorOrWarning { Status = Status.Error, Code = ErrorOrWarningCode.SignalCalculatorError, CompilationError = "error when sending time data to calculator." });
                                    return Status.Error;
                                }
                            }
                        }
                    }
                    else
                    {
                        UpdateProgress(Status.Error, 1, new ErrorOrWarning { Status = Status.Error, Code = ErrorOrWarningCode.SignalCalculatorError, CompilationError = "error when getting time and y data." });
                        return Status.Error;
                    }
                }

                int resultSize = 0;

                unsafe
                {
                    // The native side writes the result length into resultSize, which sizes the output
                    // arrays.
                    if (RunSignalCalculatorJob(_signalCalculatorSettings.Formula, &resultSize) == Status.Error)
                    {
                        UpdateProgress(Status.Error, 1, new ErrorOrWarning { Status = Status.Error, Code = ErrorOrWarningCode.SignalCalculatorError, CompilationError = "Error when computing the expression. Please check the following:\n- all signals used in the expression are available as signal variables,\n- function syntax,\n- expression syntax (see help),\n- delay(...) and t_window(...) are restricted to a root-level call with a single signal variable as first argument.\n  Allowed: delay(AC1_Voltage,1e-3), t_window(AC1_Voltage,1e-3,2e-3)\n  Not allowed: delay(AC1_Voltage,1e-3)+AC2_Voltage, t_window(AC1_Voltage+AC2_Voltage,1e-3,2e-3)" });
                        return Status.Error;
                    }
                }
                // Both arrays get the length the native side wrote into resultSize, and
                // GetCalculatedSignal then fills them.
                double[] time = new double[resultSize];
                double[] resultYData = new double[resultSize];

                unsafe
                {
                    // Pins the first element of each array, so the native side writes directly
                    // into the managed arrays.
                    fixed (double* timePtr = &time[0])
                    fixed (double* yDataPtr = &resultYData[0])
                    {
                        if (GetCalculatedSignal(timePtr, yDataPtr) == Status.Error)
                        {
                            UpdateProgress(Status.Error, 1, new ErrorOrWarning { Status = Status.Error, Code = ErrorOrWarningCode.SignalCalculatorError, CompilationError = "error when getting the calculated signal." });
                            return Status.Error;
                        }
                    }
                }

                // The result uses "Time" in seconds as its axis and the formula text as its name.
                Signal outSignal = new Signal("Time", "s", _signalCalculatorSettings.Formula, "", ref time, ref resultYData);
                // Signals is created on first use, and each successful Run appends one signal.
                if (Signals == null)
                    Signals = new List<Signal>();
                Signals.Add(outSignal);
            }
            catch (Exception ex)
            {
                // Any exception from the copies or native calls becomes a single error entry. The
                // native object stays alive until disposal.
                UpdateProgress(Status.Error, 1, new ErrorOrWarning { Status = Status.Error, Code = ErrorOrWarningCode.SignalCalculatorError, CompilationError = $"Exception during Signal Calculator process: {ex.Message}" });
                return Status.Error;
            }

            EndTime = DateTime.Now;
            UpdateProgress(Status.Finished, 1);

            // Result listeners are notified only after a successful run.
            _updateResultJobs?.Invoke(this);
            return Status.OK;
        }

        /// <summary>
        /// Sends an ordered list of times and corresponding signal values to the Calculator.
        /// </summary>
        /// <param name="signal_name">this name has to be used (in the expression) to identify the signal.</param>
        /// <param name="time_data">an ordered (increasing) list of time values.</param>
        /// <param name="y_data">corresponding signal values.</param>
        /// <param name="size">number of samples.</param>
        public unsafe Status SetSignalData(string signal_name, double* time_data, double* y_data, int size)
        {
            // call dll function
            return CallSetSignalData(m_pNativeObject, signal_name, time_data, y_data, size);
        }

        /// <summary>
        /// Gives an expression that the Calculator will handle.
        /// <para>Eg. '(an1562 * 45800) / (2 * 710.5 * 0.68)'. </para>
        /// </summary>
        /// <param name="expression">expression in plain text using variables that were define in SetSignalData.</param>
        /// <param name="size">gets the size of the resulting data.</param>
        public unsafe Status RunSignalCalculatorJob(string expression, int* size)
        {
            // call dll function
            return CallRunSignalCalculatorJob(m_pNativeObject, expression, size);
        }

        /// <summary>
        /// Gives pointers to memory where the processed signal will be written.
        /// </summary>
        /// <param name="time_data">time data is write into this pointer.</param>
        /// <param name="y_data">the calculted signal is write in this pointer.</param>
        public unsafe Status GetCalculatedSignal(double* time_data, double* y_data)
        {
            // call dll function
            return CallGetCalculatedSignal(m_pNativeObject, time_data, y_data);
        }

        public override void Dispose()
        {
            Dispose(true);
            // After explicit disposal the finalizer is suppressed, so the native object is not
            // released a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Makes repeated Dispose(bool) calls a no-op.
        /// </summary>
        bool disposed = false;

        /// <summary>
        /// The virtual dispose method that allows
        /// classes inherithed from this one to dispose their resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Explicit disposal and the finalizer both take this path, because the native handle
            // is the only resource to release.
            if (!disposed)
            {
                // Release Unmanaged Resources. If disposing equals false, 
                // only the following code is executed.
                DisposeUnmanagedResources();

                disposed = true;
            }
        }

        /// <summary>
        /// Destruction, TO BE CALLED BEFORE CLOSING THE DLL. Will delete the calculator main object.
        /// </summary>
        public void DisposeUnmanagedResources()
        {
            // Zeroing the handle makes repeat calls no-ops. This also covers direct calls to this
            // method, which do not set the disposed flag.
            if (m_pNativeObject != IntPtr.Zero)
            {
                DisposeSignalCalculator(m_pNativeObject);
                m_pNativeObject = IntPtr.Zero;
            }
        }

        /// <summary>
        /// This destructor will run only if the Dispose method
        /// does not get called.
        /// </summary>
        ~SignalCalculatorJob()
        {
            // Reached only when Dispose was never called. It passes false.
            Dispose(false);
        }
    }
}
