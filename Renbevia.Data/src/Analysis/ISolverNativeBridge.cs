/*
 * Declares the contract for driving a native circuit solver. Devices, connections, scopes,
 * variables and analysis parameters are registered by string IDs, Solve runs the analysis, and
 * results are read back per scope as ScopeMemory. Each typed SetDeviceParameter and
 * SetAnalysisParameter overload is a default interface method that turns its value into text and
 * forwards to the string overload, so an implementation only has to supply the string versions.
 * The FMI calls drive co-simulation stepping, and progress is reported through the delegate passed
 * to SetUpdateProgressDelegate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// Callback signature used by SetUpdateProgressDelegate; each call carries the current Status,
    /// a progress value and an ErrorOrWarning record.
    /// </summary>
    public delegate void UpdateProgressDelegate(Status status, double progress, ErrorOrWarning errorAndWarning);
    /// <summary>
    /// Same shape as the pointer overload of GetScopeData below, so that method can be handed over
    /// wherever this delegate is expected.
    /// </summary>
    public unsafe delegate Status GetScopeDataDelegate(string scopeGuid, out double* data, out int size);

    public interface ISolverNativeBridge : IDisposable
    {
        /// <summary>
        /// The parameter defaults to null, so a call with no argument passes null to the
        /// implementation.
        /// </summary>
        void SetUpdateProgressDelegate(UpdateProgressDelegate updateProgressDelegate = null);
        Status AddDevice(ModelType modelType, string guid, string subcircuitID = null, string subcircuiDefinitiontID = null);
        /// <summary>
        /// Invariant culture keeps the decimal point culture-independent, so 0.5 becomes "0.5" even
        /// when the current culture would write "0,5".
        /// </summary>
        Status SetDeviceParameter(string deviceID, string parameterName, double value, string subcircuitID = null) => SetDeviceParameter(deviceID, parameterName, value.ToString(CultureInfo.InvariantCulture), subcircuitID);
        /// <summary>
        /// Arrays and matrices are sent as the UserValue text of a DoubleArrayParameter or
        /// DoubleMatrixParameter rather than element by element.
        /// </summary>
        Status SetDeviceParameter(string deviceID, string parameterName, double[] value, string subcircuitID = null) => SetDeviceParameter(deviceID, parameterName, new DoubleArrayParameter(value).UserValue, subcircuitID);
        Status SetDeviceParameter(string deviceID, string parameterName, double[,] value, string subcircuitID = null) => SetDeviceParameter(deviceID, parameterName, new DoubleMatrixParameter(value).UserValue, subcircuitID);
        Status SetDeviceParameter(string deviceID, string parameterName, int value, string subcircuitID = null) => SetDeviceParameter(deviceID, parameterName, value.ToString(CultureInfo.InvariantCulture), subcircuitID);
        /// <summary>
        /// Booleans go through Helper.BoolToString, so every boolean parameter reaches the solver
        /// in the same text form.
        /// </summary>
        Status SetDeviceParameter(string deviceID, string parameterName, bool value, string subcircuitID = null) => SetDeviceParameter(deviceID, parameterName, Helper.BoolToString(value), subcircuitID);
        /// <summary>
        /// Single string overload that every typed overload above forwards to.
        /// </summary>
        Status SetDeviceParameter(string deviceID, string parameterName, string value, string subcircuitID = null);
        Status SetConnection(string deviceID, string pinName, string connectorID, string subcircuitID = null);
        Status SetScope(string deviceID, string scopeID, ScopeType scopeType, int controlPinIndex, string subcircuitID = null);
        Status ConfigureScopeMemory(string scopeGuid, bool unique_time_scope = false);
        Status Solve();
        Status Stop();

        Status SetAnalysisParameter(SolverParameter parameter, string expression);
        /// <summary>
        /// The typed enum is mapped to SolverParameter by member name with Enum.Parse, so each
        /// member of SolverDoubleParameter, SolverBooleanParameter and SolverIntParameter needs a
        /// same-named SolverParameter member, or Enum.Parse throws ArgumentException.
        /// </summary>
        Status SetAnalysisParameter(SolverDoubleParameter parameter, double value) => SetAnalysisParameter(Enum.Parse<SolverParameter>(parameter.ToString()), value.ToString(CultureInfo.InvariantCulture));
        Status SetAnalysisParameter(SolverBooleanParameter parameter, bool value) => SetAnalysisParameter(Enum.Parse<SolverParameter>(parameter.ToString()), Helper.BoolToString(value));
        Status SetAnalysisParameter(SolverIntParameter parameter, int value) => SetAnalysisParameter(Enum.Parse<SolverParameter>(parameter.ToString()), value.ToString(CultureInfo.InvariantCulture));
        Status ClearScopesData(bool clear_all, double start_time);

        /// <summary>
        /// Gets the scope data.
        /// </summary>
        Status GetScopeData(string scopeID, out ScopeMemory scope_data);
        /// <summary>
        /// Unsafe view over the managed overload: it reads the scope into a ScopeMemory and exposes
        /// its data_ptr as a double pointer along with GetSize.
        /// </summary>
        unsafe Status GetScopeData(string scopeID, out double* data, out int size)
        {
            var status = GetScopeData(scopeID, out ScopeMemory memory);
            // A null ScopeMemory gives a null pointer and a size of 0, and the status from the
            // managed call is still returned as it is.
            data = memory == null ? null : (double*)memory.data_ptr;
            size = memory?.GetSize() ?? 0;
            return status;
        }

        /// <summary>
        /// Settable list, so callers can replace it as well as read it.
        /// </summary>
        List<ErrorOrWarning> ErrorsAndWarnings { get; set; }

        Status SetThermalData(string thermalDataID, ThermalDataType type, DoubleArrayParameter array1, DoubleArrayParameter array2, double temperature, double voltage);
        /// <summary>
        /// Plain arrays are wrapped in DoubleArrayParameter objects before forwarding to the
        /// overload above.
        /// </summary>
        Status SetThermalData(string thermalDataID, ThermalDataType type, double[] array1, double[] array2, double temperature, double voltage) => SetThermalData(thermalDataID, type, new DoubleArrayParameter(array1), new DoubleArrayParameter(array2), temperature, voltage);
        /// <summary>
        /// Formula defaults to an empty string when no formula is given.
        /// </summary>
        Status SetThermalDataComputationMethod(string thermalDataID, ThermalDataType thermalDataType, ThermalComputationMethodType thermalComputationMethodType, string Formula = "");
        Status SetThermalDataCustomTable(string thermalDataID, string customTableName, string axis_data, string data);

        Status CheckCircuitConsistency();
        /// <summary>
        /// Takes x and y samples through raw pointers plus a count, and returns the real and
        /// imaginary parts at target_frequency through out parameters.
        /// </summary>
        unsafe Status NonUniformSampledDFT(double* x_start, double* y_start, int size, double target_frequency, double xmin, double xmax, out double out_real, out double out_imag);
        Status SetVariable(string variable_name, string variable_expression, string subcircuit_definition_id = null, string subcircuit_instance_id = null);
        Status SetLogLevel(LogType log_type, int log_level);
        Status FMISetDebugLogging(bool is_log_enabled);
        Status FMIEnterInitializationMode();
        Status FMIExitInitializationMode();
        Status FMIDoStep(double stepSize);
        Status FMITerminate();
        /// <summary>
        /// Index and value arrays are passed together with an explicit count n of type nuint.
        /// </summary>
        Status SetFMIInputs(nuint[] index, double[] values, nuint n);
        Status GetFMIOutputs(nuint[] index, double[] values, nuint n);
        void DisposeNativeSolver();

        /// <summary>
        /// Input array is taken by ref and the result is returned through out_array.
        /// </summary>
        Status FFT(ref double[] in_array, out double[] out_array);
    }
}
