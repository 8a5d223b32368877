using Renbevia.Data.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Renbevia.Data.Result
{
    /// <summary>
    /// Transient analysis result whose time axis is either a stored array or read from the solver
    /// through a delegate.
    /// </summary>
    public unsafe class TransientAnalysisJob : Job
    {
        private double[] _timePoints;

        private readonly GetTimeDataDelegate GetTimeDataDelegate;
        protected ISolverNativeBridge _nativeSolver;

        public double[] TimePoints
        {
            get
            {
                if(GetTimeDataDelegate != null)
                {
                    // Each read copies the native time data into a new managed array.
                    GetTimeDataDelegate.Invoke(out var sig, out int size);
                    _timePoints = new double[size];
                    Marshal.Copy((IntPtr)sig, _timePoints, 0, size);
                }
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

        /// <summary>
        /// A pointer into the managed array is not pinned after return. An empty array throws at
        /// [0].
        /// </summary>
        internal Status GetTimePointsPtr(out double* data, out int size)
        {
            if (GetTimeDataDelegate != null)
            {
                return GetTimeDataDelegate.Invoke(out data, out size);
            }
            else if(_timePoints != null)
            {
                fixed (double* ptr = &_timePoints[0])
                {
                    data = ptr;
                    size = _timePoints.Length;
                    return Status.OK;
                }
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
            Signals.Add(new Signal(name, ScopeID, this, ref data));
        }

        internal void SetScopeData(string ScopeID, string name, GetScopeDataDelegate getScopeData)
        {
            Signals.Add(new Signal(name, ScopeID, this, getScopeData));
        }

        public Signal GetSignalByScopeID(string scopeGUID)
        {
            // Returns null when no signal matches.
            return Signals.OfType<Signal>().ToList().Find(s => s.ScopeId == scopeGUID);
        }

        public Signal GetSignalByName(string signalName)
        {
            return Signals.OfType<Signal>().ToList().Find(s => s.Name == signalName);
        }

        public override Status Run()
        {
            // Throws before solving if the license is not valid.
            License.ThrowIfInvalidLicense();
            return _nativeSolver.Solve();
        }
    }

}
