namespace Renbevia.Data
{
    public enum ErrorOrWarningCode
    {
        /// <summary>
        /// No Error or Warning
        /// </summary>
        NoErrorOrWarning = 0,
        /// <summary>
        /// Circuit is empty
        /// </summary>
        EmptyDesign = 1,
        /// <summary>
        /// Power pin is not connected
        /// </summary>
        DisconnectedPowerPin = 2,
        /// <summary>
        /// Control input pin is not connected
        /// </summary>
        DisconnectedControlInPin = 3,
        /// <summary>
        /// Subcircuit pin is floating
        /// </summary>
        SubcircuitPinIssue = 4,
        /// <summary>
        /// At least one ground in the circruit is needed
        /// </summary>
        NoGround = 5,
        /// <summary>
        /// Device used to set the time constant is missing
        /// </summary>
        NoPowerDevice = 6,
        /// <summary>
        /// Some device data are required 
        /// </summary>
        ImpossibleToSetDeviceScope = 7,
        /// <summary>
        /// Generic transfer function parameters are incorrect
        /// </summary>
        GenericTransferFunctionIncorrectParameters = 8,
        /// <summary>
        /// Matrix is singular, try another numerical method
        /// </summary>
        NonSingularJacobian = 9,
        /// <summary>
        /// The Newton Loop failed to reach convergence
        /// </summary>
        NewtonLoopFailed = 10,
        /// <summary>
        /// This control source has a negative or zero frequency
        /// </summary>
        ControlSourceNegativeOrZeroFrequency = 11,
        /// <summary>
        /// This control source has an incorrect dutycycle value
        /// </summary>
        ControlSourceIncorrectDutyCycle = 12,
        /// <summary>
        /// This control source has an incorrect phase shift value
        /// </summary>
        ControlSourceIncorrectPhaseShift = 13,
        /// <summary>
        /// OTSF solver has too many discontinuity events, try to reduce the switching frequency
        /// </summary>
        OTSF_too_many_consecutive_discontinuity_events = 14,
        /// <summary>
        /// OTSF solver failed, check the note of application for possible solutions
        /// </summary>
        OTSF_unknown_error = 15,
        /// <summary>
        /// The calculation is so slow that the simulation remains stuck on a specific timestep, consider changing the solver
        /// </summary>
        Timestep_too_small = 16,
        /// <summary>
        /// Impossible to solve a circuit with an algebric loop with only controlled source, run the new algebric loop manager
        /// </summary>
        ControlSolverAlgebricNode = 17,
        /// <summary>
        /// Rd of ideal diode can't be negative
        /// </summary>
        IdealDiodeNegativeRd = 18,
        /// <summary>
        /// Vf of ideal diode can't be negative
        /// </summary>
        IdealDiodeNegativeVf = 19,
        /// <summary>
        /// Negative Vf for semiconductor device
        /// </summary>
        NegativeVf = 20,
        /// <summary>
        /// Negative Ron for semiconductor device
        /// </summary>
        NegativeRon = 21,
        /// <summary>
        /// A parameter has an incorrect syntax
        /// </summary>
        IncorrectParameterSyntax = 22,
        /// <summary>
        /// Compilation error
        /// </summary>
        CompilationError = 23,
        /// <summary>
        /// External library not found
        /// </summary>
        ExternalLibError_libNotFound = 24,
        /// <summary>
        /// The model's initialize method is not found
        /// </summary>
        ExternalLibError_initializeNotFound = 25,
        /// <summary>
        /// The model's calculateOutputs method is not found
        /// </summary>
        ExternalLibError_calculateOutputsNotFound = 26,
        /// <summary>
        /// The model's terminate method is not found
        /// </summary>
        ExternalLibError_terminateNotFound = 27,
        /// <summary>
        /// The model's getsnapshot method is not found
        /// </summary>
        ExternalLibError_snapshotNotFound = 28,
        /// <summary>
        /// The model's source code is not found
        /// </summary>
        ExternalLibError_sourceNotFound = 29,
        /// <summary>
        /// Thermal models need a CSV file for power data
        /// </summary>
        ThermalDataNotFound = 30,
        /// <summary>
        /// Some circuit pins have multiple labels
        /// </summary>
        MultipleLabels = 31,
        /// <summary>
        /// A thermal source has null or negative calculation frequency input or more than 1 input is connected
        /// </summary>
        ThermalSourceNegativeOrZeroCalculationFrequency = 32,
        /// <summary>
        /// Error in a control sum device
        /// </summary>
        ControlSumIncorrectParameters = 33,
        /// <summary>
        /// Unexpected number of windings configured in a coupled inductor
        /// </summary>
        CoupledInductorIncorrectNumberOfWindings = 34,
        /// <summary>
        /// Inductance matrix size does not match windings number
        /// </summary>
        CoupledInductorIncorrectMatrixSize = 35,
        /// <summary>
        /// Initial current vector size does not match windings number
        /// </summary>
        CoupledInductorIncorrectInitialConditionsSize = 36,
        /// <summary>
        /// Piecewice linear resistor's V-I matrix are empty or not the same size
        /// </summary>
        PiecewiseLinearDeviceIncorrectMatrixSize = 37,
        /// <summary>
        /// Impossible to initialize the circuit data
        /// </summary>
        ImpossibleToInitializeSimulation = 38,
        /// <summary>
        /// Impossible to send design data to Renbevia Native Solver
        /// </summary>
        ErrorWhileSendingDesignDataToNativeSolver = 39,
        /// <summary>
        /// Impossible to send simulation's data to Renbevia Native Solver
        /// </summary>
        ErrorWhileSendingSolverDataToNativeSolver = 40,
        /// <summary>
        /// Error executing circuit consistency checking sequence
        /// </summary>
        ErrorWhileCheckingCircuitConsistency = 41,
        /// <summary>
        /// Impossible to set device's data
        /// </summary>
        ImpossibleToSetDeviceData = 42,
        /// <summary>
        /// Impossible to start the simulation
        /// </summary>
        ImpossibleToStartTestBench = 43,
        /// <summary>
        /// ACSweep: impossible to find initial steady state
        /// </summary>
        ACSweepImpossibleToFindInitialSteadyState = 44,
        /// <summary>
        /// ACSweep: more than one perturbation device configured
        /// </summary>
        ACSweepNotSinglePerturbationDevice = 45,
        /// <summary>
        /// Impossible to calculate conduction losses
        /// </summary>
        ThermalDataImpossibleToCalculateConductionLosses,
        /// <summary>
        /// Impossible to calculate turn on losses
        /// </summary>
        ThermalDataImpossibleToCalculateTurnOnLosses,
        /// <summary>
        /// Impossible to calculate turn off losses
        /// </summary>
        ThermalDataImpossibleToCalculateTurnOffLosses,
        /// <summary>
        /// ACSweep: I can not perturb a device inside subcircuit
        /// </summary>
        ACSweepPerturbationDeviceInSubcircuit,
        /// <summary>
        /// ACSweep: impossible to initialize
        /// </summary>
        ACSweepImpossibleToInitialize,
        /// <summary>
        /// Impossible to detect steady state
        /// </summary>
        ImpossibleToDetectSteadyState,
        /// <summary>
        /// Controlled switch threshold values: Turn on threshold value is lower than turn off threshold value
        /// </summary>
        IncorrectControlledSwitchThresholdValues,
        PsimImportXmlFileNotParsed,
        PsimImportIgnoredThermalData,
        PsimImportJsonFileNotFound,
        PsimImportJsonFileNotParsed,
        PsimImportDeviceNotImported,
        PsimImportConnectorNotCreated,
        PsimImportParameterFileIssue,
        DFTCalculationError,
        DFTIncorrectSettings,
        DFTMinMaxTimeError,
        DFTMinTimeTooHigh,
        ImportCSVError,
        ImportCSVWrongFormat,
        DemoModeCsvImportNotAvailable,
        DemoModePythonScriptsNotAvailable,
        SignalCalculatorError,
        FMICSharpError,
        FMISolverError,
        FMUGenerationError,
        ImpossibleToAllocateMemoryError,
        PythonBundleExtractionFailed,
        PythonBundleNotFound,
        PythonExecutableNotFound,
    }
}
