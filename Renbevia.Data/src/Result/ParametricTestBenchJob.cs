/*
 * Runs a list of transient jobs, one per value of a swept parameter, and merges their results. The
 * constructor forwards each child's progress into an averaged overall progress. It can also adopt
 * every child's signals, renamed with a " (name=value)" suffix. Optionally, for each signal of the
 * first job, it creates a signal plotting parameter value against final value. Run executes the
 * children in order and fills those plot arrays from each child's last sample.
 */
using Renbevia.Data.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renbevia.Data.Result
{
    public class ParametricTestBenchJob : Job
    {
        /// <summary>
        /// Pairs of parameter value and the job run with it, in run order. The index into this list
        /// is also the index into the versus arrays.
        /// </summary>
        public List<(double, TransientAnalysisJob)> Jobs { get; set; }
        private readonly bool _saveAllSignals;
        private readonly bool _lastValueVsParameterValue;
        private readonly string _parameterName;

        /// <summary>
        /// Keyed by the first job's signal names. Each pair holds the same arrays that were passed
        /// to the versus Signal, so writes made in Run show up in that signal.
        /// </summary>
        public Dictionary<string, (double[], double[])> versusSignalsData = new Dictionary<string, (double[], double[])>();



        public ParametricTestBenchJob(string name, List<(double, TransientAnalysisJob)> jobs, bool saveAllSignals, string parameterName, bool lastValueVsParameterValue)
        {
            Name = name;
            Jobs = jobs;
            _saveAllSignals = saveAllSignals;
            _lastValueVsParameterValue = lastValueVsParameterValue;
            _parameterName = parameterName;

            foreach (var (testValue, job) in Jobs)
            {
                // Subscribe to all jobs progress
                var progressHandler = new Progress<AnalysisProgress>(value =>
                {
                    UpdateProgress();
                });

                // Each child report recomputes the combined progress over all children in
                // UpdateProgress.
                job.SetProgressHandler(progressHandler);

                if (_saveAllSignals)
                {
                    // For example, parameter R with test value 2 turns a signal "V" into "V
                    // (R=2)".
                    string parameterNamePostfix = $" ({parameterName}={testValue})";
                    foreach (Signal signal in job.Signals)
                    {
                        signal.Name += parameterNamePostfix;
                    }
                    Signals.AddRange(job.Signals);
                }
            }

            if (_lastValueVsParameterValue)
            {
                if (jobs.Count > 0)
                {
                    // Names are read after any renaming above, so with saveAllSignals they carry
                    // the first job's suffix, which Run swaps for each job's own suffix.
                    foreach (Signal exampleSignal in jobs.First().Item2.Signals)
                    {
                        double[] parameterValues = new double[jobs.Count];
                        double[] lastValues = new double[jobs.Count];
                        versusSignalsData[exampleSignal.Name] = (parameterValues, lastValues);

                        Signal sig = new Signal
                        (parameterName,
                        exampleSignal.Name,
                        ref parameterValues,
                        ref lastValues);
                        Signals.Add(sig);
                    }
                }
            }
        }

        /// <summary>
        /// Overall progress is the plain mean of the children's progress; children at 1.0 and 0.5
        /// give 0.75.
        /// </summary>
        void UpdateProgress()
        {
            List<double> individualProgress = new List<double>();
            foreach (var item in Jobs)
            {
                individualProgress.Add(item.Item2.AnalysisProgress.Progress);
            }
            double totalProgress = individualProgress.Average();
            AnalysisProgress.Progress = totalProgress;

            List<Status> individualStatus = new List<Status>();
            foreach (var item in Jobs)
            {
                individualStatus.Add(item.Item2.AnalysisProgress.Status);
            }

            // Status precedence: any Error wins; otherwise Finished only if every child finished.
            // Any other mix, such as Finished and OK, reports OK.
            var status = Status.OK;

            if (individualStatus.Any(s => s == Status.Error))
            {
                status = Status.Error;
            }
            else if (individualStatus.All(s => s == Status.Finished))
            {
                status = Status.Finished;
            }
            else if (individualStatus.All(s => s == Status.OK))
            {
                status = Status.OK;
            }

            AnalysisProgress.Status = status;
            _analysisProgressInterface?.Report(AnalysisProgress);
        }

        public override Status Run()
        {
            // Children run one at a time in list order. The first failure stops the sweep with
            // Error and leaves later slots of the versus arrays unfilled.
            for (int testNumber = 0; testNumber < Jobs.Count; testNumber++)
            {
                (double testVariable, TransientAnalysisJob job) = Jobs[testNumber];

                if (job.Run() != Status.OK)
                {
                    return Status.Error;
                }

                if (_lastValueVsParameterValue)
                {
                    foreach (var kv in versusSignalsData)
                    {
                        string name = kv.Key;
                        if (_saveAllSignals)
                        {
                            // Swaps the first job's suffix for this job's. With first value 1 and
                            // this value 2, "V (R=1)" becomes "V (R=2)".
                            name = name.Substring(0, name.Length - $" ({_parameterName}={Jobs[0].Item1})".Length) + $" ({_parameterName}={testVariable})";
                        }
                        // First throws if this job has no signal of that name.
                        Signal sig = job.Signals.Where(s => s.Name == name).First();
                        kv.Value.Item1[testNumber] = testVariable;
                        unsafe
                        {
                            sig.Y_ptr(out var sigPtr, out var sigSize);
                            // Stores the child's final sample at this job's index, next to its
                            // parameter value.
                            kv.Value.Item2[testNumber] = sigPtr[sigSize - 1];
                        }
                    }
                }
            }

            return Status.OK;
        }

    }
}
