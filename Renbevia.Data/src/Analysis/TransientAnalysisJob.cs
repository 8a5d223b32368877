/*
 * Drives one transient simulation through a native solver bridge and exposes its results as
 * signals. A job gets its data in one of two ways: directly, from a time array or time-data
 * delegate plus a ready bridge, or from a TransientSolver. With a TransientSolver, Run calls _init
 * to create the bridge and send parameters, devices, connections, variables and scope setup, then
 * calls Solve. Each enabled device scope becomes a Signal that reads scope memory from the bridge
 * on demand. Time points come either from the time-scope delegate set in _init or from a stored
 * array pinned in _timePointsHandle. Dispose releases the bridge and that pin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using static Renbevia.Data.Analysis.Helper;

namespace Renbevia.Data.Analysis
{
    public unsafe class TransientAnalysisJob : Job
    {
        /// <summary>
        /// Stored time axis. It is replaced by a fresh copy whenever TimePoints reads through the
        /// delegate.
        /// </summary>
        private double[] _timePoints;
        /// <summary>
        /// Pins _timePoints for pointers handed out by GetXPointsPtr. It is freed by Pin when a
        /// different array comes in, or by Dispose.
        /// </summary>
        private GCHandle _timePointsHandle;

        /// <summary>
        /// When set, this native time source takes precedence over _timePoints in both TimePoints
        /// and GetXPointsPtr.
        /// </summary>
        private GetTimeDataDelegate GetTimeDataDelegate;
        protected ISolverNativeBridge _nativeSolver;
        /// <summary>
        /// Bridge scope reader captured in _init and passed to every scope Signal, so scope data
        /// stays in native memory until it is read.
        /// </summary>
        protected GetScopeDataDelegate _getScopeData;
        private readonly TransientSolver _solver;

        public SolverType SolverType { get; set; } = SolverType.TransientAnalysisType;

        public double[] TimePoints
        {
            get
            {
                // Each read through the delegate copies the native buffer into a new managed
                // array, so callers get a snapshot that later solver output does not change.
                if(GetTimeDataDelegate != null)
                {
                    GetTimeDataDelegate.Invoke(out var sig, out int size);
                    _timePoints = new double[size];
                    Marshal.Copy((IntPtr)sig, _timePoints, 0, size);
                }
                // With neither a delegate nor a stored array, this throws rather than returning
                // null.
                if (_timePoints == null)
                {
                    throw new NullReferenceException();
                }
                else
                {
                    return _timePoints;
                }
            }
            private set
            {
                _timePoints = value;
            }
        }


        public TransientAnalysisJob()
        {
            Signals = new List<Signal>();
        }

        /// <summary>
        /// The first two constructors take a ready bridge and no TransientSolver, so Run skips
        /// _init and only calls Solve on that bridge.
        /// </summary>
        public TransientAnalysisJob(string name, ref double[] timePoints, ISolverNativeBridge solver) : this()
        {
            Name = name;
            _timePoints = timePoints;
            _nativeSolver = solver;
        }

        public TransientAnalysisJob(string name, GetTimeDataDelegate getTimeData, ISolverNativeBridge solver) : this()
        {
            Name = name;
            GetTimeDataDelegate = getTimeData;
            _nativeSolver = solver;
        }

        public TransientAnalysisJob(TransientSolver solver, string name, IProgress<AnalysisProgress> progress) : this()
        {
            _solver = solver;
            Name = name;
            AnalysisProgressInterface = progress;
            // The lambda reads _nativeSolver when it is invoked, so it reaches the bridge that
            // _init creates later in Run.
            StopCalculation = () => _nativeSolver.Stop();
        }

        /// <summary>
        /// The one bridge built is SolverNativeBridge, on Linux (x64 and arm64); null elsewhere.
        /// </summary>
        public static ISolverNativeBridge SolverNativeBridgePlatform(SolverType solverType, UpdateProgressDelegate updateProgress = null) =>
            OperatingSystem.IsLinux() ? new SolverNativeBridge(solverType, updateProgress) : null;

        /// <summary>
        /// A stored array stays pinned until it is replaced or the job is disposed, so the pointer
        /// stays valid after return.
        /// </summary>
        internal virtual Status GetXPointsPtr(out double* data, out int size)
        {
            // Preference order is the delegate, then the stored array; with neither, this returns
            // Error with a null pointer and size 0.
            if (GetTimeDataDelegate != null)
            {
                return GetTimeDataDelegate.Invoke(out data, out size);
            }
            else if(_timePoints != null)
            {
                data = Pin(ref _timePointsHandle, _timePoints);
                size = _timePoints.Length;
                return Status.OK;
            }
            else
            {
                data = null;
                size = 0;
                return Status.Error;
            }
        }

        internal void SetScopeData(string ScopeID, string name, ref double[] data)
        {
            Signals.Add(new Signal(name, "", ScopeID, this, ref data));
        }

        protected Signal SetScopeData(string ScopeID, string name, string unit, GetScopeDataDelegate getScopeData)
        {
            Signals.Add(new Signal(name, unit, ScopeID, this, getScopeData));
            return Signals[^1];
        }

        protected virtual void SetScopeData(string prefixID, Device device, Scope scope, string prefixName, GetScopeDataDelegate getScopeData)
        {
            SetScopeData(prefixID + scope.ID, prefixName + device.Name + " - " + scope.Name, scope.Unit(), getScopeData);
        }

        protected virtual Status _sendSolverDataToNativeSolver()
        {
            // Sends every double parameter, then every boolean one, stopping at the first one the
            // bridge rejects. _init turns that Error into a reported failure.
            foreach (var parameter in _solver.DoubleParameters)
                if (_nativeSolver.SetAnalysisParameter(parameter.Key, parameter.Value) != Status.OK)
                    return Status.Error;
            foreach (var parameter in _solver.BooleanParameters)
                if (_nativeSolver.SetAnalysisParameter(parameter.Key, parameter.Value) != Status.OK)
                    return Status.Error;
            return Status.OK;
        }

        /// <summary>
        /// A transient run leaves every AC sweep perturbation off; the AC sweep job enables its own.
        /// </summary>
        protected virtual Status _sendACSweepPerturbationDeviceDataToNativeSolver(Model.Control.Sources.ACSweepPerturbation perturbation) =>
            _nativeSolver.SetDeviceParameter(ID(perturbation), "Enabled", false);

        /// <summary>
        /// Reserves memory for the time-axis scope, which the time delegate built in _init reads
        /// back.
        /// </summary>
        protected virtual Status ConfigureSolverScopeMemory() =>
            _nativeSolver.ConfigureScopeMemory(Constants.TransientAnalysis_TimeScopeGuid);

        protected virtual Status SetDeviceScope(Device device, Scope scope, string circuitID) =>
            _nativeSolver.SetScope(ID(device), scope.ID.ToString(), scope.Type, scope.Pin_index, circuitID);

        protected virtual Status ConfigureScopeMemory(Scope scope, string prefix) =>
            _nativeSolver.ConfigureScopeMemory(prefix + scope.ID);

        protected string ID(Device device) => Helper.ID(device);

        /// <summary>
        /// Everything before Solve: the bridge, the analysis parameters, the circuit (devices with
        /// their named parameters, connections and variables), then the scopes and the consistency
        /// check. A failing step is reported as an ErrorOrWarning with its code.
        /// </summary>
        protected Status _init()
        {
            // The bridge must exist before its GetScopeData is captured. The time delegate then
            // routes all time-point reads to the native time scope.
            _nativeSolver = SolverNativeBridgePlatform(SolverType, UpdateProgress);
            _getScopeData = _nativeSolver.GetScopeData;
            GetTimeDataDelegate = (out double* data, out int size) => _getScopeData(Constants.TransientAnalysis_TimeScopeGuid, out data, out size);
            UpdateProgress(Status.Initialisation);
            if (_sendSolverDataToNativeSolver() != Status.OK)
                return Fail(ErrorOrWarningCode.ErrorWhileSendingSolverDataToNativeSolver);

            var circuit = _solver.Design.Circuit;
            // Disabled devices and ground or connector labels are never sent. The same list drives
            // scope setup below, so scopes are set only on devices the solver knows.
            var devices = circuit.Devices.Where(d => !d.Disabled && !IsGroundOrConnectorLabel(d)).ToList();
            foreach (var device in devices)
            {
                var status = _nativeSolver.AddDevice(device.ModelType, ID(device));
                // Each call runs only while status is still OK. After the first failing step, the
                // rest of this device is skipped and the device is reported once below.
                foreach (var parameter in DeviceRegistry.GetNamedParameters(device))
                    status = status == Status.OK ? _nativeSolver.SetDeviceParameter(ID(device), parameter.Key, parameter.Value.UserValue) : status;
                foreach (var pin in device.Pins)
                {
                    // SingleConnectionID names a net by its first pin and the rest in order: every pin
                    // of the net passes them in one fixed order, so all get the same node.
                    var net = circuit.GetPinsConnectedTo(pin).OfType<DevicePin>().Append(pin).OrderBy(p => ID(p.Device)).ThenBy(p => p.Name).ToList();
                    // Append adds the pin itself to its net. For a net of pins B.p and A.n, both
                    // pins see the order A.n, B.p and pass A.n as the first argument.
                    status = status == Status.OK ? _nativeSolver.SetConnection(ID(device), pin.Name, SingleConnectionID(circuit, net[0], net.Skip(1).ToList())) : status;
                }
                // Perturbation sources get their extra settings only after the device itself went
                // through.
                if (status == Status.OK && device is Model.Control.Sources.ACSweepPerturbation perturbation)
                    status = _sendACSweepPerturbationDeviceDataToNativeSolver(perturbation);
                if (status != Status.OK)
                    return Fail(ErrorOrWarningCode.ErrorWhileSendingDesignDataToNativeSolver, device);
            }
            // Variables are sent after all devices. A rejected variable fails the whole init
            // without naming a device.
            foreach (var variable in circuit.Variables)
                if (_nativeSolver.SetVariable(variable.Name, variable.Value) != Status.OK)
                    return Fail(ErrorOrWarningCode.ErrorWhileSendingDesignDataToNativeSolver);

            if (ConfigureSolverScopeMemory() != Status.OK)
                return Fail(ErrorOrWarningCode.ImpossibleToSetDeviceScope);
            // For each enabled scope: register it on the device with no circuit ID, reserve its
            // memory with an empty prefix, then add a Signal that reads that memory lazily. A null
            // Scopes list counts as having no scopes.
            foreach (var device in devices)
                foreach (var scope in device.Scopes?.Where(s => s.Enabled) ?? [])
                {
                    if (SetDeviceScope(device, scope, null) != Status.OK || ConfigureScopeMemory(scope, "") != Status.OK)
                        return Fail(ErrorOrWarningCode.ImpossibleToSetDeviceScope, device);
                    SetScopeData("", device, scope, "", _getScopeData);
                }

            // The consistency check runs last, once the whole circuit and its scopes are in place.
            if (_nativeSolver.CheckCircuitConsistency() != Status.OK)
                return Fail(ErrorOrWarningCode.ErrorWhileCheckingCircuitConsistency);
            return Status.OK;
        }

        /// <summary>
        /// Records an error with progress 0, plus the device's instance ID and name when one is
        /// given. It returns Error so callers can return its result directly.
        /// </summary>
        private Status Fail(ErrorOrWarningCode code, Device device = null)
        {
            UpdateProgress(Status.Error, 0, new ErrorOrWarning { Status = Status.Error, Code = code, DeviceOrConnectorID = device?.InstanceID.ToString(), DeviceOrConnectorName = device?.Name.UserValue });
            return Status.Error;
        }

        /// <summary>
        /// With no bridge, before _init or after Dispose, the null-conditional comparison is false,
        /// so this returns false with memory left null.
        /// </summary>
        internal bool TryGetScopeMemory(string scopeId, out ScopeMemory memory)
        {
            memory = null;
            return _nativeSolver?.GetScopeData(scopeId, out memory) == Status.OK;
        }

        /// <summary>
        /// List.Find returns the first matching signal or null, so with duplicate scope IDs or
        /// names the earliest added signal wins, here and in GetSignalByName.
        /// </summary>
        public Signal GetSignalByScopeID(string scopeGUID)
        {
            return Signals.OfType<Signal>().ToList().Find(s => s.ScopeId == scopeGUID);
        }

        public Signal GetSignalByName(string signalName)
        {
            return Signals.OfType<Signal>().ToList().Find(s => s.Name == signalName);
        }

        /// <summary>
        /// StartTime and EndTime bracket both init and solve. Result jobs are updated only when
        /// both succeed.
        /// </summary>
        public override Status Run()
        {
            License.ThrowIfInvalidLicense();
            StartTime = DateTime.Now;
            // A job built around a given bridge (no TransientSolver) only solves.
            var status = _solver != null ? _init() : Status.OK;
            if (status == Status.OK)
                status = _nativeSolver.Solve();
            EndTime = DateTime.Now;
            if (status == Status.OK)
                _updateResultJobs?.Invoke(this);
            return status;
        }

        /// <summary>
        /// Keeps the array pinned in the handle, freeing an earlier array held there, and returns
        /// its address.
        /// </summary>
        internal static double* Pin(ref GCHandle handle, double[] array)
        {
            // A handle that already pins this same array is kept, so repeated calls for one array
            // reuse one pin and return the same address.
            if (handle.IsAllocated && handle.Target != array)
                handle.Free();
            if (!handle.IsAllocated)
                handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            return (double*)handle.AddrOfPinnedObject();
        }

        public override void Dispose()
        {
            // Nulling the bridge makes TryGetScopeMemory return false afterwards. Signals free
            // their own pinned handles in their finalizer.
            _nativeSolver?.Dispose();
            _nativeSolver = null;
            if (_timePointsHandle.IsAllocated)
                _timePointsHandle.Free();
        }
    }

}
