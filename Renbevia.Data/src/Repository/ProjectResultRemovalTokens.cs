using Renbevia.Data.Analysis;

namespace Renbevia.Data.Repository
{
    /// <summary>
    /// What RemoveResult took out of Results and ProjectResults, with the indices (-1: not there).
    /// </summary>
    public sealed class ProjectResultRemovalToken(TransientAnalysisJob result, ProjectSavedResultJobData savedData, int resultIndex, int projectResultIndex)
    {
        public static ProjectResultRemovalToken Empty { get; } = new(null, null, -1, -1);
        public bool HasValue => Result != null || SavedData != null;
        public TransientAnalysisJob Result { get; } = result;
        public ProjectSavedResultJobData SavedData { get; } = savedData;
        public int ResultIndex { get; } = resultIndex;
        public int ProjectResultIndex { get; } = projectResultIndex;
    }

    /// <summary>
    /// The signals RemoveProjectResultSignals took out, with their indices, and the removal of the
    /// whole result when that left it empty.
    /// </summary>
    public sealed class ProjectResultSignalRemovalToken(TransientAnalysisJob result, List<(int, Signal)> removedSignals, List<(int, ProjectSavedSignalData)> removedSignalData, ProjectResultRemovalToken removedResult)
    {
        public static ProjectResultSignalRemovalToken Empty { get; } = new(null, [], [], null);
        public bool HasValue => Result != null;
        public TransientAnalysisJob Result { get; } = result;
        public IReadOnlyList<(int, Signal)> RemovedSignals { get; } = removedSignals;
        public IReadOnlyList<(int, ProjectSavedSignalData)> RemovedSignalData { get; } = removedSignalData;
        public ProjectResultRemovalToken RemovedResult { get; } = removedResult;
    }
}
