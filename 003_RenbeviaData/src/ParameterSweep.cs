using System;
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
        /// Points Device at the design's device with the same InstanceID (a loaded copy is not the
        /// design's own object).
        /// </summary>
        public void ResolveReferencesFromDesign() => Device = Design?.Circuit.Devices.FirstOrDefault(d => d.InstanceID == Device?.InstanceID) ?? Device;

        /// <summary>
        /// The parametric job (ParametricTestBenchJob) is not in the build yet (issue 17).
        /// </summary>
        public override Job NewJob(IProgress<AnalysisProgress> progress = null) => throw new NotSupportedException("The parameter sweep job is not built yet.");
    }
}
