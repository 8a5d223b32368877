/*
 * Runs an AC sweep as a specialisation of the transient analysis job. After the base solver
 * settings, it sends the sweep range, point count and sweep type, and enables just the
 * perturbation source that the test bench names. Each supported scope becomes a pair of native
 * scopes, a magnitude in dB and an angle in degrees, keyed by the scope ID plus a suffix. The
 * swept frequencies come back through a dedicated scope, either read live through the scope data
 * delegate or taken from a cached array that is pinned on demand and released in Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace Renbevia.Data.Analysis
{
    public class ACSweepTestBenchJob : TransientAnalysisJob
{
    /// <summary>
    /// Cached copy of the frequency axis; it is refreshed on each FrequencyPoints read while the
    /// scope delegate is set, and otherwise holds whatever was last stored.
    /// </summary>
    private double[] _frequencyPoints;

    /// <summary>
    /// Pin handle for _frequencyPoints used by GetXPointsPtr; Dispose frees it only when it is
    /// allocated.
    /// </summary>
    private GCHandle _frequencyPointsHandle;

    private ACSweep TestBench { get; set; }

        protected override Status _sendACSweepPerturbationDeviceDataToNativeSolver(Model.Control.Sources.ACSweepPerturbation pert)
        {
            // Called once per perturbation device: only the one equal to TestBench.Device is sent
            // Enabled true, and every other is sent false, so the sweep excites a single source.
            bool enabled = pert == TestBench.Device;
            return _nativeSolver.SetDeviceParameter(ID(pert), "Enabled", enabled);
        }

        protected override Status _sendSolverDataToNativeSolver()
    {
        // Base transient settings go first; at the first failing call the method returns Error and
        // the remaining sweep parameters are not sent.
        if (base._sendSolverDataToNativeSolver() != Status.OK)
            return Status.Error;

        if (_nativeSolver.SetAnalysisParameter(SolverDoubleParameter.ACSweepFminParameter, TestBench.Fmin)
            != Status.OK)
            return Status.Error;

        if (_nativeSolver.SetAnalysisParameter(SolverDoubleParameter.ACSweepFmaxParameter, TestBench.Fmax)
            != Status.OK)
            return Status.Error;

        // MagMin and MagMax are sent as the solver's Vmin and Vmax parameters.
        if (_nativeSolver.SetAnalysisParameter(SolverDoubleParameter.ACSweepVminParameter, TestBench.MagMin)
            != Status.OK)
            return Status.Error;

        if (_nativeSolver.SetAnalysisParameter(SolverDoubleParameter.ACSweepVmaxParameter, TestBench.MagMax)
            != Status.OK)
            return Status.Error;

        if (_nativeSolver.SetAnalysisParameter(SolverIntParameter.ACSweepNumberOfPointsParameter, TestBench.NumberOfPoints)
            != Status.OK)
            return Status.Error;

        // The sweep type enum is sent as its underlying integer value.
        if (_nativeSolver.SetAnalysisParameter(SolverIntParameter.ACSweepSweepTypeParameter, (int)TestBench.SweepType)
            != Status.OK)
            return Status.Error;

        return Status.OK;
    }

    public ACSweepTestBenchJob(
        string name,
        ACSweep testbench,
        IProgress<AnalysisProgress> progress = null) : base(testbench.Design.TransientAnalysis, name, progress)
    {
        // Marks the job for the AC sweep solver; the base constructor receives the design's
        // transient analysis.
        SolverType = SolverType.ACSweepAnalysisType;
        if (testbench == null)
        {
            throw new NullReferenceException("Testbench can't be null");
        }
        TestBench = testbench;
    }

    protected override Status ConfigureSolverScopeMemory()
    {
        // Reserves native memory for the frequency scope, which FrequencyPoints and GetXPointsPtr
        // read later.
        return _nativeSolver.ConfigureScopeMemory(Constants.ACSweep_FrequencyScopeGuid);
    }

    public unsafe double[] FrequencyPoints
    {
        get
        {
            // With a delegate, each read allocates a new array of the reported size, copies that
            // many doubles from native memory and replaces the cache; without one, the cached
            // array, possibly null, is returned.
            if (_getScopeData != null)
            {
                _getScopeData(Constants.ACSweep_FrequencyScopeGuid, out double* ptr, out int size);
                _frequencyPoints = new double[size];
                Marshal.Copy((IntPtr)ptr, _frequencyPoints, 0, size);
            } 
            return _frequencyPoints;
        }
        private set
        {
            _frequencyPoints = value;
        }
    }

        internal override unsafe Status GetXPointsPtr(out double* data, out int size)
    {
        // Prefers the native frequency buffer and falls back to the pinned managed cache; when
        // neither exists it reports Error with a null pointer and zero size.
        if (_getScopeData != null)
        {
            return _getScopeData(Constants.ACSweep_FrequencyScopeGuid, out data, out size);
        }
        if (_frequencyPoints != null)
        {
            // The array stays pinned until it is replaced or the job is disposed, so the pointer
            // stays valid after return.
            data = Pin(ref _frequencyPointsHandle, _frequencyPoints);
            size = _frequencyPoints.Length;
            return Status.OK;
        }
        data = null;
        size = 0;
        return Status.Error;
    }

        /// <summary>
        /// Maps one scope to its magnitude and angle scope types and suffixes, with the tuple
        /// ordered angle first; a BranchVoltage scope with ID 5 yields BranchVoltageAngleDegree
        /// with "5_Angle" and BranchVoltageMagnitudedB with "5_Magnitude".
        /// </summary>
        private (ScopeType ang, ScopeType mag, string angSufix, string magSufix) ACSweepScopes(Scope scope)
        {
            ScopeType magnitude = scope.Type;
            string magnitudeSufix = scope.ID.ToString() + "_Magnitude";
            ScopeType angle = scope.Type;
            string angleSufix = scope.ID.ToString() + "_Angle";

            if(scope.Type == ScopeType.BranchCurrent)
            {
                magnitude = ScopeType.BranchCurrentMagnitudedB;
                angle = ScopeType.BranchCurrentAngleDegree;
            }
            else if(scope.Type == ScopeType.BranchVoltage)
            {
                magnitude = ScopeType.BranchVoltageMagnitudedB;
                angle = ScopeType.BranchVoltageAngleDegree;
            }
            else if(scope.Type == ScopeType.ControlInValue)
            {
                magnitude = ScopeType.ControlInMagnitudedB;
                angle = ScopeType.ControlInAngleDegree;
            }
            else if(scope.Type == ScopeType.ControlOutValue)
            {
                magnitude = ScopeType.ControlOutMagnitudedB;
                angle = ScopeType.ControlOutAngleDegree;
            }
            else
            {
                // Any other scope type throws, and the exception passes out of SetDeviceScope,
                // ConfigureScopeMemory and SetScopeData.
                throw new ArgumentException("Scope type not supported.");
            }

            return (angle, magnitude, angleSufix, magnitudeSufix);
        }

    protected override Status SetDeviceScope(Device device, Scope scope, string circuitID)
    {
        (ScopeType angle, ScopeType magnitude, string angleSufix, string magnitudeSufix) = ACSweepScopes(scope);

        // Magnitude is registered before angle; if it fails, the angle scope is never set.
        if (_nativeSolver.SetScope(ID(device), magnitudeSufix, magnitude, scope.Pin_index, circuitID) != Status.OK)
            return Status.Error;

        if (_nativeSolver.SetScope(ID(device), angleSufix, angle, scope.Pin_index, circuitID) != Status.OK)
            return Status.Error;

        return Status.OK;
    }

    protected override Status ConfigureScopeMemory(Scope scope, string prefix)
    {
        (_, _, string angleSufix, string magnitudeSufix) = ACSweepScopes(scope);

        // Memory keys are the prefix plus the same suffixes that SetScopeData uses to read the
        // data back.
        if (_nativeSolver.ConfigureScopeMemory(prefix + angleSufix) != Status.OK)
            return Status.Error;

        if (_nativeSolver.ConfigureScopeMemory(prefix + magnitudeSufix) != Status.OK)
            return Status.Error;

        return Status.OK;
    }

    protected override void SetScopeData(string prefixID, Device device, Scope scope, string prefixName, GetScopeDataDelegate getScopeData)
    {
        (_, _, string angleSufix, string magnitudeSufix) = ACSweepScopes(scope);

        // Each scope yields two plotted series, named after the device and scope, that share a
        // logarithmic frequency axis in Hz.
        var magnitude = SetScopeData(prefixID + magnitudeSufix, prefixName + device.Name + " - " + scope.Name + " Magnitude", "dB", getScopeData);
        magnitude.XName = "Frequency";
        magnitude.XUnit = "Hz";
        magnitude.XLogarithmicScale = true;

        var angle = SetScopeData(prefixID + angleSufix, prefixName + device.Name + " - " + scope.Name + " Angle", "°", getScopeData);
        angle.XName = "Frequency";
        angle.XUnit = "Hz";
        angle.XLogarithmicScale = true;
    }

    public override void Dispose()
    {
        base.Dispose();
        // The IsAllocated check is needed because GCHandle.Free throws on a handle that was never
        // allocated.
        if (_frequencyPointsHandle.IsAllocated)
            _frequencyPointsHandle.Free();
        _frequencyPoints = null;
    }
}
}
