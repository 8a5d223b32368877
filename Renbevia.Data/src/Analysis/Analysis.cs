/*
 * Base for analyses tied to a design: subclasses supply a name and create jobs, while solver
 * parameters set here are kept in two dictionaries. The read-only properties expose those same
 * dictionary objects, so later changes show through.
 */
using System;
using System.Collections.Generic;

namespace Renbevia.Data.Analysis
{
    public abstract class Analysis : EntityBase
    {
        private Design _design;
        public abstract string Name { get; set; }
        public abstract Job NewJob(IProgress<AnalysisProgress> progress = null);
        public Design Design { get => _design; set => SetProperty(ref _design, value); }

        private Dictionary<SolverBooleanParameter, bool> _booleanParameters { get; set; }
        private Dictionary<SolverDoubleParameter, double> _doubleParameters { get; set; }
        public IReadOnlyDictionary<SolverDoubleParameter, double> DoubleParameters => _doubleParameters;
        public IReadOnlyDictionary<SolverBooleanParameter, bool> BooleanParameters => _booleanParameters;

        public Analysis()
        {
            _doubleParameters = new Dictionary<SolverDoubleParameter, double>();
            _booleanParameters = new Dictionary<SolverBooleanParameter, bool>();
        }

        /// <summary>
        /// Chains to the parameterless constructor so both dictionaries exist before Design is
        /// assigned.
        /// </summary>
        public Analysis(Design design) : this()
        {
            Design = design;
        }

        /// <summary>
        /// Setting a parameter again overwrites its stored value, and the result is always OK.
        /// </summary>
        public Status SetAnalysisParameter(SolverDoubleParameter parameter, double value)
        {
            // Store
            _doubleParameters[parameter] = value;

            return Status.OK;
        }

        public Status SetAnalysisParameter(SolverBooleanParameter parameter, bool value)
        {
            // Store
            _booleanParameters[parameter] = value;

            return Status.OK;
        }
    }
}
