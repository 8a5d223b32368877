/*
 * Holds the progress and status of a running analysis, with change notification from BindableBase;
 * a new instance starts at OK with zero progress.
 */
using Renbevia.Helper;
using System;

namespace Renbevia.Data.Analysis
{
    public class AnalysisProgress : BindableBase
    {
        private double _progress;
        private Status _status;

        public double Progress { get => _progress; set => SetProperty(ref _progress, value); }
        public Status Status { get => _status; set => SetProperty(ref _status, value); }

        public AnalysisProgress()
        {
            Status = Status.OK;
            Progress = 0;
        }
    }
}
