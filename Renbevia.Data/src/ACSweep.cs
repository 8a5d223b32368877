using System;
using Renbevia.Data.Analysis;

namespace Renbevia.Data
{
    /// <summary>
    /// AC sweep test bench: perturbs the circuit through its ACSweepPerturbation device (Device)
    /// from Fmin to Fmax and reads the response of OutputScope on OutputDevice.
    /// </summary>
    public class ACSweep : TestBench
    {
        private string _name;
        private string _annotation;

        public override string Name { get => _name; set => SetProperty(ref _name, value); }
        public override string Annotation { get => _annotation; protected set => SetProperty(ref _annotation, value); }
        public override string Prefix { get; set; } = "AC Sweep ";
        public override Device Device { get; set; }

        public double Fmin { get; set; }
        public double Fmax { get; set; }
        public double MagMin { get; set; }
        public double MagMax { get; set; }
        public int NumberOfPoints { get; set; }
        public SweepType SweepType { get; set; }
        public bool SaveAllSignals { get; set; }
        public Device OutputDevice { get; set; }
        public Scope OutputScope { get; set; }

        public override Job NewJob(IProgress<AnalysisProgress> progress = null) => new ACSweepTestBenchJob(Design.Name + " - " + Name, this, progress);
    }
}
