/*
 * Enumerations shared across the data model: schematic geometry and routing, path-finding node
 * states, device model kinds, scope quantities, solver parameters, and run status. Most use
 * implicit values, so their integer values follow member order, while Direction, HeuristicFormula
 * and PathFinderNodeType set explicit numbers. The three typed solver parameter enums are
 * converted by member name to SolverParameter in ISolverNativeBridge, so renaming one of their
 * members changes which solver parameter it sets.
 */
namespace Renbevia.Data
{
    /// <summary>
    /// Generator is 0, so an uninitialised Convention reads as Generator.
    /// </summary>
    public enum Convention
    {
        Generator,
        Load,
        NotApplicable
    }

    /// <summary>
    /// Values are multiples of 90 that rise in the order South, West, North, East.
    /// </summary>
    public enum Direction
    {
        South = 0,
        West = 90,
        North = 180,
        East = 270,
    }

    /// <summary>
    /// Blocked is 0, so a default GridNode is blocked.
    /// </summary>
    public enum GridNode
    {
        Blocked,
        Open,
        HorizontalCrossingOnly,
        VerticalCrossingOnly
    }

    /// <summary>
    /// Heuristic formula used by the path finder.
    /// </summary>
    public enum HeuristicFormula
    {
        /// <summary>
        /// Also known as Manhattan distance.
        /// </summary>
        Manhattan = 1,
        /// <summary>
        /// Maximum of distances in X or Y axis.
        /// </summary>
        MaxDXDY = 2,
        /// <summary>
        /// Special case valid for diagonal only movement, will behave like max(dx,dy) 
        /// smoothed by min(dx,dy) when one axis is close to target
        /// </summary>
        DiagonalShortCut = 3,
        /// <summary>
        /// Euclidian distance.
        /// </summary>
        Euclidean = 4,
        /// <summary>
        /// Square euclidian distance (faster than Euclidian, but thinner stepping).
        /// </summary>
        EuclideanNoSQR = 5,
        /// <summary>
        /// Custom1 weird formula that ressemble a bit like euclidian (but faster!)
        /// </summary>
        Custom1 = 6,
    }

    /// <summary>
    /// Automatic is 0 and is the default value.
    /// </summary>
    public enum InitializationCondition
    {
        Automatic,
        UserSpecified
    }

    /// <summary>
    /// Trapezoidal is 0 and is the default value.
    /// </summary>
    public enum IntegrationMethod
    {
        Trapezoidal,
        BackwardEuler
    }

    /// <summary>
    /// Values follow declaration order from UndefinedType at 0, so inserting or reordering a member
    /// changes the integer value of every member after it, and a default ModelType is
    /// UndefinedType.
    /// </summary>
    public enum ModelType
    {
        UndefinedType,
        SubcircuitType,
        SubcircuitPinType,
        ResistorType,
        InductorType,
        CapacitorType,
        GroundType,
        IdealTransformerType,
        ACVoltageSourceType,
        DCVoltageSourceType,
        DCCurrentSourceType,
        DiodeType,
        SwitchType,
        IdealDiodeType,
        ControlConstantType,
        DynamicControlConstantType,
        ControlGainType,
        ControlledVoltageSourceType,
        ControlFirstOrderTransferFunctionType,
        ControlGenericTransferFunction,
        ControlPIDType,
        ControlIntegralType,
        ControlledSwitchType,
        ControlSquareWaveSourceType,
        ControlSquareWave2SourceType,
        CurrentScopeType,
        VoltageProbeType,
        DifferientialVoltageProbeType,
        CurrentProbeType,
        ControlAbsType,
        ControlSumType,
        ControlProductType,
        ControlDivisionType,
        ControlLimiterType,
        ControlComparatorType,
        ControlComparatorHysteresisType,
        ControlTriangularWaveSourceType,
        ControlTriangularWave2SourceType,
        ControlSinusoidalWaveSourceType,
        ControlNotGateType,
        ControlAndGateType,
        ControlOrGateType,
        ControlXORGateType,
        ControlCosType,
        ControlSinType,
        ControlTanType,
        PMSMType,
        Resistor3phaseType,
        DynamicVoltageSourceType,
        DynamicCurrentSourceType,
        ParkTransformType,
        InverseParkTransformType,
        RotMechConstantTorqueType,
        RotMechSpeedProbeType,
        RotMechGenericLoad,
        ThyristorType,
        ControlMemoryType,
        IdealIGBTType,
        ControlSetResetFlipFlopType,
        ControlZeroCrossingDetectorType,
        ThreeWindingIdealTransformerType,
        ASMType,
        TorqueProbeType,
        NonIdealTransformerType,
        ControlExternalLibType,
        ACCurrentSourceType,
        ControlledCurrentSourceType,
        ThermalLossSourceType,
        ConnectorLabel,
        CoupledInductorType,
        ControlStepSourceType,
        CurrentStepSourceType,
        VoltageStepSourceType,
        PiecewiseLinearControlSourceType,
        PiecewiseLinearVoltageSourceType,
        PiecewiseLinearCurrentSourceType,
        ControlResettableIntegralType,
        ACSweepPerturbationType,
        ControlControlledPWMGeneratorSourceType,
        ControlledSwitchWithThresholdType,
        ABCDQ0BidirectionalPowerType,
        ACVoltageSource2Type,
        BLDCType,
        ControlDiscretePIDType,
        ControlDiscreteTransferFunction,
        ControlEdgeDetectorType,
        ControlIntResetDigitalIntegratorType,
        ControlPLLType,
        ControlProduct2Type,
        ControlRelayType,
        ControlTHDType,
        ControlThreePhasePLLType,
        ControlZeroOrderHoldType,
        CoupledCapacitorType,
        CurrentControlledCurrentSourceType,
        CurrentControlledVoltageSourceType,
        DCMachineType,
        DiodeWithReverseRecoveryType,
        FMUExportType,
        FluxProbeType,
        InverseParkTransformPowerType,
        MosfetWithDiodeType,
        NonLinearCurrentSourceGenericType,
        NonLinearVoltageSourceGenericType,
        NonLinearVoltageSourceProductType,
        NonlinearReluctanceType,
        ParkTransformPowerType,
        PiecewiseLinearDiodeType,
        PiecewiseLinearInternalMosfetType,
        PiecewiseLinearMosfetType,
        PowerProbe3PhaseType,
        PowerProbeType,
        SpiceVDMOSType,
        ThermalImpedanceType,
        VoltageControlledSwitchType,
        VoltageControlledVoltageSourceType,
        WFSMType,
    }

    /// <summary>
    /// Describes actual state of path finding node.
    /// </summary>
    /// <remarks>
    /// Values represent a flag - single byte, each bit one flag. 
    /// That means a node could be member of 8 paths without copying anything. 
    /// If more paths needed, code could be rewritten to flags using bool[] array in node
    /// and array of flags instead of single field (speed / memory considerations).
    /// </remarks>
    public enum PathFinderNodeType
    {
        /// <summary>
        /// Values are distinct powers of two, so states can be combined bitwise; for example Start
        /// | Path is 1 + 32 = 33, and testing with &amp; recovers each part.
        /// </summary>
        Start = 1,
        End = 2,
        Open = 4,
        Close = 8,
        Current = 16,
        Path = 32
    }

    /// <summary>
    /// Implicit values from PowerConnectorVoltage at 0 up to RotationalMechanicalTorque, so the
    /// order of members fixes their numbers.
    /// </summary>
    public enum ScopeType
    {
        PowerConnectorVoltage,
        BranchVoltage,
        BranchCurrent,
        ControlConnectorValue,
        ControlInValue,
        ControlOutValue,
        Time,
        ThermalJunctionTemperature,
        ThermalSwitchingLosses,
        ThermalConductionLosses,
        ThermalTotalLosses,
        ThermalSwitchingEnergy,
        Frequency,
        BranchVoltageMagnitudedB,
        BranchVoltageAngleDegree,
        BranchCurrentMagnitudedB,
        BranchCurrentAngleDegree,
        ControlInMagnitudedB,
        ControlInAngleDegree,
        ControlOutMagnitudedB,
        ControlOutAngleDegree,
        RotationalMechanicalTorque
    }

    /// <summary>
    /// Lower-case member names, kept as written.
    /// </summary>
    public enum SegmentExtremity
    {
        start,
        end,
    }

    public enum SegmentOrientation
    {
        Vertical,
        Horizontal
    }

    /// <summary>
    /// None is 0, so an unset SignalType reads as None.
    /// </summary>
    public enum SignalType
    {
        None,
        Auto,
        Electrical,
        ControlIn,
        ControlOut,
        RotationalMechanical,
        Thermal,
        Magnetic
    }

    /// <summary>
    /// Each member name must match a SolverParameter member, since SetAnalysisParameter converts it
    /// by name.
    /// </summary>
    public enum SolverBooleanParameter
    {
        fixedTimeStepParameter,
        stopAtSteadyStateParameter
    }

    /// <summary>
    /// Same name-matching rule as SolverBooleanParameter; TransientSolver sets endTimeParameter and
    /// baseTimeStepParameter through this enum.
    /// </summary>
    public enum SolverDoubleParameter
    {
        baseTimeStepParameter,
        endTimeParameter,
        ACSweepFminParameter,
        ACSweepFmaxParameter,
        ACSweepVminParameter,
        ACSweepVmaxParameter,
        ACSweepBaseSwitchingFrequency,
    }

    /// <summary>
    /// Same name-matching rule; these values are sent as invariant-culture integer text.
    /// </summary>
    public enum SolverIntParameter
    {
        IntegrationMethodParameter,
        ACSweepNumberOfPointsParameter,
        ACSweepSweepTypeParameter
    }

    /// <summary>
    /// DCAnalysisType is 0 and is the default value.
    /// </summary>
    public enum SolverType
    {
        DCAnalysisType,
        TransientAnalysisType,
        ACSweepAnalysisType,
        FMICoSimulationType,
    }

    /// <summary>
    /// Running is 0, so a default Status reads as Running rather than OK.
    /// </summary>
    public enum Status
    {
        Running,
        Error,
        Finished,
        OK,
        Initialisation,
        Warning,
        Message,
        Compiling,
        InstallingCompiler,
        DetectingSteadyState,
        InstallingPython,
    }

    /// <summary>
    /// LinearSweepType is 0 and is the default.
    /// </summary>
    public enum SweepType
    {
        LinearSweepType,
        LogSweepType
    }

    /// <summary>
    /// Open is 0, so a default SwitchState is open.
    /// </summary>
    public enum SwitchState
    {
        Open,
        Closed,
    }

    /// <summary>
    /// Automatic is 0 and is the default.
    /// </summary>
    public enum TextOrientation
    {
        Automatic,
        Vertical,
        Horizontal
    }

    /// <summary>
    /// ConductionLossesType is 0 and is the default.
    /// </summary>
    public enum ThermalDataType
    {
        ConductionLossesType,
        TurnOnLossesType,
        TurnOffLossesType,
    }
}
