/*
 * Runs a list of transient-analysis jobs one after another, each paired with a parameter value,
 * and gathers their results into this job's Signals. The constructor points each sub-job's
 * progress reports at an aggregating UpdateProgress and sets StopCalculation to forward a stop
 * request to every sub-job. Run executes the sub-jobs in list order. Depending on two constructor
 * flags, it also builds last-value-versus-parameter curves and/or appends each sub-job's signals
 * under suffixed names. Once every sub-job has succeeded, it hands itself to the handler set
 * through SetUpdateResultJobsHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// A Parametric Test bench job.
    /// </summary>
    /// <seealso cref="Job" />
    public class ParametricTestBenchJob : Job
    {

        #region Properties

        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        /// <value>
        /// The name of the parameter.
        /// </value>
        public string ParameterName { get; protected set; }
        /// <summary>
        /// Gets or sets the jobs.
        /// </summary>
        /// <value>
        /// The jobs.
        /// </value>
        public List<(double, TransientAnalysisJob)> Jobs { get; set; }

        private readonly bool _saveAllSignals;
        private readonly bool _lastValueVsParameterValue;

        /// <summary>
        /// Keyed by signal name, each entry holds x/y arrays of length Jobs.Count. Slot i is filled
        /// once job i has run.
        /// </summary>
        public Dictionary<string, (double[] xCoordinates, double[] yCoordinates)> versusSignalsData = new Dictionary<string, (double[] xCoordinates, double[] yCoordinates)>();
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ParametricTestBenchJob" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="jobs">Job list with parameter tuple</param>
        /// <param name="saveAllSignals">if set to <c>true</c> [save all signals].</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="lastValueVsParameterValue">if set to <c>true</c> [last value vs parameter value].</param>
        public ParametricTestBenchJob(
            string name, List<(double, TransientAnalysisJob)> jobs, bool saveAllSignals, string parameterName, bool lastValueVsParameterValue, IProgress<AnalysisProgress> progress = null)
        {
            this.AnalysisProgressInterface = progress;
            this.Name = name;
            this.Jobs = jobs;
            this.ParameterName = parameterName;
            _saveAllSignals = saveAllSignals;
            _lastValueVsParameterValue = lastValueVsParameterValue;
            StopCalculation = StopCalculationDelegate;

            foreach (var item in Jobs)
            {
                // The reported value is ignored. Every report from any sub-job makes
                // UpdateProgress re-read the state of all sub-jobs.
                item.Item2.AnalysisProgressInterface = new Progress<AnalysisProgress>(value => UpdateProgress());
            }

        }
        #endregion
        private Status StopCalculationDelegate()
        {
            foreach ((double, TransientAnalysisJob) item in Jobs)
            {
                // Sub-jobs without a stop delegate are skipped, and the statuses they return are
                // ignored, so this always reports OK.
                item.Item2?.StopCalculation?.Invoke();
            }
            return Status.OK;
        }

        private void UpdateProgress()
        {

            List<double> progresses = new List<double>();
            foreach ((double x, TransientAnalysisJob job) item in Jobs)
            {
                progresses.Add(item.job.AnalysisProgress.Progress);
            }

            // With an empty Jobs list, Average throws InvalidOperationException.
            AnalysisProgress.Progress = progresses.Average();

            List<Status> statuss = new List<Status>();
            foreach ((double x, TransientAnalysisJob job) item in Jobs)
            {
                statuss.Add(item.job.AnalysisProgress.Status);
            }

            // The checks run in sequence, so a later match overrides an earlier one. For {Running,
            // Error} the result is Error. For {OK, Finished} no check matches, and the result
            // stays at the Running default.
            Status status = Status.Running;

            if (statuss.Any(s => s == Status.Running))
            {
                status = Status.Running;
            }

            if (statuss.Any(s => s == Status.Error))
            {
                status = Status.Error;
            }

            if (statuss.All(s => s == Status.Initialisation))
            {
                status = Status.Initialisation;
            }

            if (statuss.All(s => s == Status.Finished))
            {
                status = Status.Finished;
            }

            if (statuss.All(s => s == Status.OK))
            {
                status = Status.OK;
            }

            AnalysisProgress.Status = status;

            AnalysisProgressInterface?.Report(AnalysisProgress);
        }

        /// <summary>
        /// This method is used to run the Parametric Testbench Job.
        /// </summary>
        /// <returns>OK if the parametric is without errors, ERROR otherwise</returns>
        public override Status Run()
        {
            // Sub-jobs run on the calling thread. The first one that does not return OK aborts the
            // loop, so the remaining jobs never run. Signals added so far are kept, and the result
            // handler is not called.
            for (int i = 0; i < Jobs.Count; i++)
            {

                TransientAnalysisJob job = Jobs[i].Item2;
                double param = Jobs[i].Item1;

                if (job.Run() != Status.OK)
                {
                    return Status.Error;
                }

                if (_lastValueVsParameterValue)
                {
                    if (versusSignalsData.Count == 0)
                    {
                        foreach (Signal signal in Jobs.First().Item2.Signals)
                        {
                            double[] xdata = new double[Jobs.Count];
                            double[] ydata = new double[Jobs.Count];
                            versusSignalsData[signal.Name] = (xdata, ydata);

                            Signal s = new Signal(ParameterName, "", signal.Name, signal.Unit, ref xdata, ref ydata);
                            this.Signals.Add(s);
                        }
                    }

                    unsafe
                    {
                        foreach (KeyValuePair<string, (double[] xCoordinates, double[] yCoordinates)> kv in versusSignalsData)
                        {
                            // This lookup happens before the renaming below, so it matches the
                            // unsuffixed names.
                            Signal signal = job.Signals.Where(sig => sig.Name == kv.Key).First();
                            kv.Value.xCoordinates[i] = param;

                            double* ydatatemp;
                            int size;
                            signal.Y_ptr(out ydatatemp, out size);
                            // The y value is the final sample in the signal's data buffer, taken
                            // at index size - 1.
                            kv.Value.yCoordinates[i] = ydatatemp[size - 1];
                        }
                    }
                }
                if (_saveAllSignals)
                {
                    // With ParameterName "R" and param 100, a signal "Vout" becomes "Vout
                    // (R=100)". This renames the sub-job's own Signal objects, which are then
                    // added to this job's list.
                    string suffix = $" ({ParameterName}={param})";

                    foreach (Signal item in job.Signals)
                    {
                        item.Name += suffix;
                    }

                    Signals.AddRange(job.Signals);
                };
            }

            // The handler is reached only after every sub-job has returned OK.
            if (_updateResultJobs != null) _updateResultJobs(this);

            return Status.OK;

        }

        /// <summary>
        /// The sub-jobs in Jobs are not disposed here.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
