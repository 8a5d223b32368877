using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;
using Renbevia.Data.Analysis;

namespace Renbevia.Data
{
    /// <summary>
    /// Parameter sweep test bench: runs the design's transient analysis for NumberOfPoints values
    /// of ParameterName from From to To.
    /// </summary>
    public class ParameterSweep : TestBench
    {
        private string _name;
        private string _annotation;

        public override string Name { get => _name; set => SetProperty(ref _name, value); }
        public override string Annotation { get => _annotation; protected set => SetProperty(ref _annotation, value); }
        public override string Prefix { get; set; } = "Parameter Sweep ";
        public override Device Device { get; set; }

        public double From { get; set; }
        public double To { get; set; }
        public int NumberOfPoints { get; set; }
        public string ParameterName { get; set; }
        public bool SaveAllSignals { get; set; }
        public bool LastSignalValueVersusParameterValue { get; set; }

        /// <summary>
        /// The axes of a multi-dimensional sweep; kept by JSON projects only.
        /// </summary>
        [NotMapped]
        public List<ParameterSweepTarget> Targets { get; set; } = new();
        [NotMapped]
        public List<ParameterSweepScopeFilter> ScopeFilters { get; set; } = new();

        /// <summary>
        /// After a JSON load: gives each target the device of Design whose InstanceID it stored;
        /// a target whose device is not found sweeps a circuit variable.
        /// </summary>
        public void ResolveReferencesFromDesign()
        {
            foreach (var target in Targets)
                target.Device = Guid.TryParse(target.JsonDeviceId, out var id) ? Design?.Circuit.Devices.FirstOrDefault(d => d.InstanceID == id) : null;
        }

        /// <summary>
        /// One transient job per value, From to To in NumberOfPoints equal steps; the value goes to
        /// the parameter ParameterName of Device, or to the circuit variable of that name when
        /// Device is null.
        /// </summary>
        public override Job NewJob(IProgress<AnalysisProgress> progress = null)
        {
            var jobs = Enumerable.Range(0, NumberOfPoints).Select(i => NumberOfPoints == 1 ? From : From + (To - From) * i / (NumberOfPoints - 1))
                .Select(v => (v, (TransientAnalysisJob)new ValueJob(this, v))).ToList();
            return new ParametricTestBenchJob(Design.Name + " - " + Name, jobs, SaveAllSignals, ParameterName, LastSignalValueVersusParameterValue, progress);
        }

        /// <summary>
        /// Runs the design with the swept value in place and puts the former one back afterwards.
        /// </summary>
        class ValueJob(ParameterSweep sweep, double value) : TransientAnalysisJob(sweep.Design.TransientAnalysis, sweep.Design.Name + " - " + sweep.Name, null)
        {
            public override Status Run()
            {
                ParameterBase parameter = sweep.Device != null ? DeviceRegistry.GetNamedParameters(sweep.Device)[sweep.ParameterName] : null;
                Variable variable = parameter == null ? sweep.Design.Circuit.Variables.First(x => x.Name == sweep.ParameterName) : null;
                string old = parameter != null ? parameter.UserValue : variable.Value;
                Set(value.ToString(CultureInfo.InvariantCulture));
                try { return base.Run(); }
                finally { Set(old); }

                void Set(string v) { if (parameter != null) parameter.UserValue = v; else variable.Value = v; }
            }
        }
    }
}
