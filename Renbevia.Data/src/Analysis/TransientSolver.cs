/*
 * Holds transient-analysis settings for a design. Each property setter first stores the value
 * through SetProperty and then passes it to SetAnalysisParameter under the matching
 * SolverDoubleParameter or SolverBooleanParameter member, so the field and the solver parameter
 * change together on every assignment. The constructors assign through the properties rather than
 * the fields, so even default values go through SetAnalysisParameter. NewJob turns the current
 * settings into a TransientAnalysisJob.
 */
using Renbevia.Data;
using System;

namespace Renbevia.Data.Analysis
{
    public class TransientSolver : Analysis
    {
        private double _endTime;

        private bool _fixedTimeStep;

        private bool _stopAtSteadyState;

        private double _timeStep;

        private string _name;

        /// <summary>
        /// Unlike the other properties, the name is stored only and never passed to
        /// SetAnalysisParameter.
        /// </summary>
        public override string Name { get => _name; set => SetProperty(ref _name, value); }

        public double EndTime
        {
            get => _endTime;
            set
            {
                SetProperty(ref _endTime, value);
                SetAnalysisParameter(SolverDoubleParameter.endTimeParameter, value);
            }
        }

        public bool FixedTimeStep
        {
            get => _fixedTimeStep;
            set
            {
                SetProperty(ref _fixedTimeStep, value);
                SetAnalysisParameter(SolverBooleanParameter.fixedTimeStepParameter, value);
            }
        }

        public bool StopAtSteadyState
        {
            get => _stopAtSteadyState;
            set
            {
                SetProperty(ref _stopAtSteadyState, value);
                SetAnalysisParameter(SolverBooleanParameter.stopAtSteadyStateParameter, value);
            }
        }

        public double TimeStep
        {
            get => _timeStep;
            set
            {
                SetProperty(ref _timeStep, value);
                SetAnalysisParameter(SolverDoubleParameter.baseTimeStepParameter, value);
            }
        }

        /// <summary>
        /// Chains to the design constructor with a null design, so the same defaults are applied.
        /// </summary>
        public TransientSolver() : this(null)
        { }

        /// <summary>
        /// Runs this(design) first, so the defaults are applied and then overwritten by the source
        /// solver's values, each passing through its setter again.
        /// </summary>
        public TransientSolver(TransientSolver solver, Design design) : this(design)
        {
            Name = solver.Name;
            TimeStep = solver.TimeStep;
            EndTime = solver.EndTime;
            FixedTimeStep = solver.FixedTimeStep;
            StopAtSteadyState = solver.StopAtSteadyState;
        }

        /// <summary>
        /// Defaults come from Constants for the step and end time, and both flags start off.
        /// </summary>
        public TransientSolver(Design d) : base(d)
        {
            Name = "Transient";
            TimeStep = Constants.TransientAnalysis_DefaultBaseTimeStep;
            EndTime = Constants.TransientAnalysis_DefaultEndTime;
            FixedTimeStep = false;
            StopAtSteadyState = false;
        }

        public override Job NewJob(IProgress<AnalysisProgress> progress = null)
        {
            // The job label joins the design name and solver name, for example design "Buck" and
            // name "Transient" give "Buck - Transient".
            return new TransientAnalysisJob(this, Design.Name + " - " + Name, progress);
        }
    }
}
