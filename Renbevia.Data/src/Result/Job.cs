/*
 * Base for runnable analysis results. It holds a job's identity, name, annotation, run times,
 * signals and error list, plus one AnalysisProgress object that UpdateProgress rewrites and
 * reports. A handler attached through SetProgressHandler receives that same object on every
 * report. IsTemporary stays true until SavedInDatabase is called.
 */
using Renbevia.Data.Analysis;
using System;
using System.Collections.Generic;

namespace Renbevia.Data.Result
{
    public abstract class Job : Helper.BindableBase
    {
        public delegate Status StopDelegate();

        private AnalysisProgress _analysisProgress;
        protected IProgress<AnalysisProgress> _analysisProgressInterface;

        /// <summary>
        /// New jobs count as temporary until SavedInDatabase clears this.
        /// </summary>
        private bool _isTemporary = true;

        public StopDelegate StopCalculation;

        public abstract Status Run();


        public bool IsTemporary
        {
            get => _isTemporary;
            set
            {
                SetProperty(ref _isTemporary, value);
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public AnalysisProgress AnalysisProgress
        {
            get => _analysisProgress;
            set
            {
                SetProperty(ref _analysisProgress, value);
            }
        }

        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }

        [System.ComponentModel.DataAnnotations.Key]
        public Guid Id { get; private set; }

        public string Name { get; protected set; }

        public string Annotation { get; set; }

        public List<ErrorOrWarning> ErrorsAndWarnings = new List<ErrorOrWarning>();

        public List<Signal> Signals { get; protected set; }


        public Job()
        {
            // The annotation defaults to the creation time as text.
            Annotation = DateTime.Now.ToString();
            Id = Guid.NewGuid();
            AnalysisProgress = new AnalysisProgress();
            Signals = new List<Signal>();
        }

        public void SetProgressHandler(IProgress<AnalysisProgress> progress)
        {
            _analysisProgressInterface = progress;
        }

        /// <summary>
        /// A null errorOrWarning only updates status and progress. Any other value is appended to
        /// ErrorsAndWarnings before the report.
        /// </summary>
        public void UpdateProgress(Status status, double progress, ErrorOrWarning errorOrWarning)
        {
            AnalysisProgress.Status = status;
            AnalysisProgress.Progress = progress;
            if (errorOrWarning != null)
            {
                ErrorsAndWarnings.Add(errorOrWarning);

            }
            // The same AnalysisProgress instance is reported each time, with its fields
            // overwritten in place.
            _analysisProgressInterface?.Report(AnalysisProgress);
        }

        /// <summary>
        /// Result is now saved in the database.
        /// </summary>
        public void SavedInDatabase()
        {
            IsTemporary = false;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
