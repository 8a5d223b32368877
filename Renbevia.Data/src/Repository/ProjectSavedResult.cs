using Renbevia.Data.Analysis;

namespace Renbevia.Data.Repository
{
    /// <summary>
    /// Sample values of a saved signal axis.
    /// </summary>
    public class ProjectSavedDoubleSeries
    {
        public double[] Values { get; set; } = [];
    }

    /// <summary>
    /// A result signal as stored in the project: its Id, names, units and both axes.
    /// </summary>
    public class ProjectSavedSignalData
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
        public string XName { get; set; }
        public string XUnit { get; set; }
        public bool XLogarithmicScale { get; set; }
        public string ScopeId { get; set; }
        public ProjectSavedDoubleSeries X { get; set; } = new();
        public ProjectSavedDoubleSeries Y { get; set; } = new();
    }

    /// <summary>
    /// A result as stored in the project; the live job materialized from it has the same Id.
    /// </summary>
    public class ProjectSavedResultJobData
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Annotation { get; set; }
        public List<ProjectSavedSignalData> Signals { get; set; } = [];
    }

    public static class ProjectSavedResultFactory
    {
        /// <summary>
        /// Copies the given signals of a job (values, not references) under the job's Id.
        /// </summary>
        public static ProjectSavedResultJobData Create(Job job, IReadOnlyList<Signal> signals, string name) => new()
        {
            Id = job.Id,
            Name = name,
            Annotation = job.Annotation,
            Signals = [.. signals.Select(s => new ProjectSavedSignalData
            {
                Id = s.Id, Name = s.Name, Unit = s.Unit, XName = s.XName, XUnit = s.XUnit, XLogarithmicScale = s.XLogarithmicScale, ScopeId = s.ScopeId,
                X = new() { Values = XPoints(s) }, Y = new() { Values = [.. s.DataPoints] }
            })]
        };

        private static unsafe double[] XPoints(Signal s) => s.X_ptr(out double* data, out int size) == Status.OK ? new Span<double>(data, size).ToArray() : [];

        /// <summary>
        /// A stored job with the saved Ids; its time axis is that of the first signal.
        /// </summary>
        public static TransientAnalysisJob Materialize(ProjectSavedResultJobData savedData)
        {
            var timePoints = savedData.Signals.FirstOrDefault()?.X.Values.ToArray() ?? [];
            var job = new TransientAnalysisJob(savedData.Name, ref timePoints, null) { Id = savedData.Id, Annotation = savedData.Annotation };
            foreach (var s in savedData.Signals)
            {
                var x = s.X.Values.ToArray();
                var y = s.Y.Values.ToArray();
                job.Signals.Add(new Signal(s.XName, s.XUnit, s.Name, s.Unit, ref x, ref y) { Id = s.Id, ScopeId = s.ScopeId, XLogarithmicScale = s.XLogarithmicScale });
            }
            job.SavedInDatabase();
            return job;
        }
    }
}
