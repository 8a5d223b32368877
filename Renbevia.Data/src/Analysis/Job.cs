using Renbevia.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text;

namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// A Job is an object that handles the process of setting up a solver, executing the solving and saving the data.
    /// The Renbevia project proposes two ways of configuring and executing simulations through Jobs. A job can be established individually,
    /// which involves configuring the loading the pseudo netlist description to the solver and configuring the parameters. In addition, a job
    /// can also be established by passing a parameter tuple and a list of serialized schematics/netlists. A ParametricTestbenchJob instance is used
    /// to handle the different Jobs.
    /// </summary>
    /// <seealso cref="Solver"/>
    /// <seealso cref="SchematicManager"/>
    public abstract class Job : EntityBase, IDisposable
    {

        #region Delegates
        /// <summary>
        /// Returns a Status. ParametricTestBenchJob's implementation always returns OK after
        /// passing the request on to every child job.
        /// </summary>
        public delegate Status StopDelegate();
        /// <summary>
        /// Receives the finished job. The parametric job calls it only after every child run has
        /// returned OK.
        /// </summary>
        public delegate void UpdateResultJobsDelegate(Job j);
        #endregion

        #region Properties

        /// <summary>
        /// Id of the Job
        /// </summary>
        public Guid Id { get; internal set; }

        /// <summary>
        /// Name of the job
        /// </summary>
        private string name;
        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        /// <summary>
        /// Annotation of the job
        /// </summary>
        public string Annotation { get; set;}

        /// <summary>
        /// Job creation time
        /// </summary>
        public DateTime StartTime { get; protected set; }

        /// <summary>
        /// Job end time
        /// </summary>
        public DateTime EndTime { get; protected set; }

        /// <summary>
        /// Job run time
        /// </summary>
        public virtual double RunTime => (EndTime - StartTime).TotalSeconds;


        /// <summary>
        /// Flag indicating wether the job is temporary, meaning it is not yet stored in the database.
        /// </summary>
        private bool _isTemporary = true;
        /// <summary>
        /// Starts as true on every new instance. Only SavedInDatabase changes it, and nothing here
        /// sets it back to true.
        /// </summary>
        public bool IsTemporary { 
            get { return _isTemporary; }
            set { SetProperty(ref _isTemporary, value); }
        }

        /// <summary>
        /// Signals collection
        /// </summary>
        public List<Signal> Signals { get; protected set; }


        /// <summary>
        /// AnalysisProgress
        /// </summary>
        private AnalysisProgress _analysisProgress;
        /// <summary>
        /// NotMapped keeps the live progress object out of the Entity Framework model, so it exists
        /// only while the job is in memory.
        /// </summary>
        [NotMapped]
        public AnalysisProgress AnalysisProgress
        {
            get { return _analysisProgress; }
            set { SetProperty(ref _analysisProgress, value); }
        }

        /// <summary>
        /// Gets or sets the analysis progress interface.
        /// </summary>
        /// <value>
        /// The analysis progress interface.
        /// </value>
        [NotMapped]
        public IProgress<AnalysisProgress> AnalysisProgressInterface { get; set; }

        /// <summary>
        /// ErrorOrWarnings collection
        /// </summary>
        public List<ErrorOrWarning> ErrorsAndWarnings = new List<ErrorOrWarning>();

        #endregion

        #region Virtual Methods
        /// <summary>
        /// This method runs the job
        /// </summary>
        /// <returns></returns>
        public abstract Status Run();

        /// <summary>
        /// Releases the resources held by the job.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// Generates the job summary
        /// </summary>
        /// <returns>A string with job summary</returns>
        public virtual string Summary()
        {
            StringBuilder sb = new StringBuilder();
            // Only Error and Warning entries are counted in the header. Entries with any other
            // status still get a numbered line below.
            int nErrors = ErrorsAndWarnings.Count(x => x.Status == Status.Error);
            int nWarnings = ErrorsAndWarnings.Count(x => x.Status == Status.Warning);
            sb.AppendLine($"========== {nErrors} Error(s), {nWarnings} Warning(s) ==========");

            // Entries are numbered from zero in insertion order, so the first line reads "0>"
            // followed by its message.
            int i = 0;

            foreach (var item in ErrorsAndWarnings)
            {
                sb.AppendLine($"{i}>{StatusCodeDictionary.Message(item)}");
                i++;
            }

            sb.AppendLine($"Job duration: {(EndTime - StartTime).TotalSeconds} seconds.");

            return sb.ToString();

        }
        #endregion

        public Job()
        {
            
            // The default annotation is the creation time formatted with the current culture, so
            // the same moment produces different text on machines with different regional
            // settings.
            Annotation = DateTime.Now.ToString();
            Id = Guid.NewGuid();
            this.AnalysisProgress = new AnalysisProgress();
            Signals = new List<Signal>();
        }
        /// <summary>
        /// Updates the job progress status.
        /// </summary>
        /// <param name="status">The job Status</param>
        /// <param name="progress">Progress</param>
        /// <param name="errorOrWarning">Error or Warning code</param>
        public void UpdateProgress(Status status, double progress = 0, ErrorOrWarning errorOrWarning = null)
        {
            // Status and progress are written before Report, so the receiver sees the new values.
            // The same AnalysisProgress instance is passed every time, so a receiver that reads it
            // later sees whatever was written last.
            AnalysisProgress.Status = status;
            AnalysisProgress.Progress = progress;
            
            // A null errorOrWarning means a plain progress update, and nothing is added.
            if (errorOrWarning != null)
                ErrorsAndWarnings.Add(errorOrWarning);

            AnalysisProgressInterface?.Report(AnalysisProgress);
        }

        /// <summary>
        /// Setter for the IsTemporary property
        /// </summary>
        public void SavedInDatabase() 
        { 
            IsTemporary = false; 
        }

        public override string ToString()
        {
            return Name;
        }


        /// <summary>
        /// Null unless a subclass assigns it, so callers must check it before invoking.
        /// </summary>
        public StopDelegate StopCalculation;

        /// <summary>
        /// Null until SetUpdateResultJobsHandler is called, so subclasses must test it before
        /// invoking.
        /// </summary>
        protected UpdateResultJobsDelegate _updateResultJobs;
        public void SetUpdateResultJobsHandler(UpdateResultJobsDelegate handler)
        {
            _updateResultJobs = handler;
        }
    }


}
