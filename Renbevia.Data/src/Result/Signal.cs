/*
 * A named data series whose y values come either from native scope memory through a delegate or
 * from a managed array. Scope-backed signals take their x axis from the owning
 * TransientAnalysisJob's time points, while array-backed ones use their own x array. Raw pointers
 * come from Y_ptr and X_ptr, which pin stored arrays in handles that the finalizer releases.
 */
using System;
using System.Numerics;
using System.Runtime.InteropServices;

namespace Renbevia.Data.Result
{

    public unsafe class Signal
    {
        private double[] _Y;
        private double[] _X;
        private GCHandle _YHandle;
        private GCHandle _XHandle;
        /// <summary>
        /// When set, y data always comes from native memory under ScopeId, taking precedence over
        /// _Y.
        /// </summary>
        private readonly Analysis.GetScopeDataDelegate GetScopeData;

        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; private set; }

        public string Name { get; set; }
        public string XName { get; set; }
        public string ScopeId { get; private set; }
        public TransientAnalysisJob TransientAnalysisResults { get; private set; }

        public double[] DataPoints
        {
            get
            {
                // Each read copies the native buffer into a new array that replaces _Y. The copy
                // does not follow later solver writes.
                if (GetScopeData != null)
                {
                    GetScopeData.Invoke(ScopeId.ToString(), out var sig, out int size);
                    _Y = new double[size];
                    Marshal.Copy((IntPtr)sig, _Y, 0, size);
                }
                // Throws when neither source holds data.
                if (_Y == null)
                {
                    throw new NullReferenceException();
                }
                else
                {
                    return _Y;
                }
            }
            private set
            {
                _Y = value;
            }
        }

        public Signal() { }

        /// <summary>
        /// Time-series constructors label the x axis "Time [s]" and attach the job, which supplies
        /// the time points.
        /// </summary>
        public Signal(string name, string scopeId, TransientAnalysisJob transientAnalysisob, ref double[] ydata)
        {
            Name = name;
            XName = "Time [s]";
            ScopeId = scopeId;
            Id = Guid.NewGuid();
            _Y = ydata;
            TransientAnalysisResults = transientAnalysisob;
        }

        /// <summary>
        /// Used for parameter-versus-value plots. No job is attached, so X_ptr returns xdata.
        /// </summary>
        public Signal(string xname, string yname, ref double[] xdata, ref double[] ydata)
        {
            Name = yname;
            XName = xname;
            Id = Guid.NewGuid();
            _X = xdata;
            _Y = ydata;
        }

        public Signal(string name, string scopeId, TransientAnalysisJob transientAnalysisob, Analysis.GetScopeDataDelegate getScopeDataDelegate)
        {
            Name = name;
            XName = "Time [s]";
            ScopeId = scopeId;
            GetScopeData = getScopeDataDelegate;
            TransientAnalysisResults = transientAnalysisob;
            Id = Guid.NewGuid();
        }

        public Analysis.Status Y_ptr(out double* data, out int size)
        {
            // The delegate path returns native memory directly, with no pinning.
            if (GetScopeData != null)
            {
                return GetScopeData.Invoke(ScopeId.ToString(), out data, out size);
            }
            else if (_Y != null)
            {
                // The stored array is kept pinned, so the pointer stays valid after return
                // until the stored array is replaced or this signal is collected.
                data = Analysis.TransientAnalysisJob.Pin(ref _YHandle, _Y);
                size = _Y.Length;
                return Analysis.Status.OK;
            }
            else
            {
                data = null;
                size = 0;
                return Analysis.Status.Error;
            }
        }

        public Analysis.Status X_ptr(out double* data, out int size)
        {
            // A signal attached to a job takes the job's time axis before its own x array.
            if (TransientAnalysisResults != null)
            {
                return TransientAnalysisResults.GetTimePointsPtr(out data, out size);
            }
            else if(_X != null)
            {
                // Pinned like the stored y array.
                data = Analysis.TransientAnalysisJob.Pin(ref _XHandle, _X);
                size = _X.Length;
                return Analysis.Status.OK;
            }
            else
            {
                data = null;
                size = 0;
                return Analysis.Status.Error;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Releases both pins when the signal is collected, unpinning any arrays that Y_ptr or
        /// X_ptr pinned.
        /// </summary>
        ~Signal()
        {
            if (_YHandle.IsAllocated)
            {
                _YHandle.Free();
            }
            if (_XHandle.IsAllocated)
            {
                _XHandle.Free();
            }
        }
    }
}
