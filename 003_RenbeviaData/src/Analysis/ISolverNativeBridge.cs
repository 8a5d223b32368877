using System;
using System.Collections.Generic;

namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// Callback the native solver uses to report status, progress and any error or warning.
    /// </summary>
    public delegate void UpdateProgressDelegate(Status status, double progress, ErrorOrWarning errorAndWarning);
    /// <summary>
    /// Returns a raw pointer into scope memory plus its element count.
    /// </summary>
    public unsafe delegate Status GetScopeDataDelegate(string scopeGuid, out double* data, out int size);

    /// <summary>
    /// Contract for the native solver. Devices, parameters, connections and scopes are set up
    /// before Solve. The optional subcircuitID targets a device inside a subcircuit.
    /// </summary>
    public interface ISolverNativeBridge : IDisposable
    {
        void SetUpdateProgressDelegate(UpdateProgressDelegate updateProgressDelegate = null);
        Status AddDevice(ModelType modelType, string guid, string subcircuitID = null, string subcircuiDefinitiontID = null);
        Status SetDeviceParameter(string deviceID, string parameterName, double value, string subcircuitID = null);
        Status SetDeviceParameter(string deviceID, string parameterName, double[] value, string subcircuitID = null);
        Status SetDeviceParameter(string deviceID, string parameterName, double[,] value, string subcircuitID = null);
        Status SetDeviceParameter(string deviceID, string parameterName, int value, string subcircuitID = null);
        Status SetDeviceParameter(string deviceID, string parameterName, bool value, string subcircuitID = null);
        Status SetDeviceParameter(string deviceID, string parameterName, string value, string subcircuitID = null);
        Status SetConnection(string deviceID, string pinName, string connectorID, string subcircuitID = null);
        Status SetScope(string deviceID, string scopeID, ScopeType scopeType, int controlPinIndex, string subcircuitID = null);
        /// <summary>
        /// Reserves solver storage for a scope so its data can be read back later with
        /// GetScopeData.
        /// </summary>
        Status ConfigureScopeMemory(string scopeGuid);
        Status Solve();
        Status Stop();

        Status SetAnalysisParameter(SolverDoubleParameter parameter, double value);
        Status SetAnalysisParameter(SolverBooleanParameter parameter, bool value);
        Status SetAnalysisParameter(SolverIntParameter parameter, int value);

        /// <summary>
        /// Gets the scope data.
        /// </summary>
        unsafe Status GetScopeData(string scopeID, out double* data, out int size);

        List<ErrorOrWarning> ErrorsAndWarnings { get; set; }

        Status SetThermalData(string thermalDataID, ThermalDataType type, double[] array1, double[] array2, double temperature, double voltage);

        Status CheckCircuitConsistency();

        /// <summary>
        /// in_array is passed by ref, so the call may change it.
        /// </summary>
        Status FFT(ref double[] in_array, out double[] out_array);
    }
}
