/*
 * Contract for a project's stored contents. It lists, adds and removes designs, transient analysis
 * results, libraries, test benches and thermal data, and it loads and saves the project through
 * ReloadAsync, Save and SaveAs. FilePath, IsTemporary and UnsavedChanges report where the project
 * lives and whether it has changes not yet saved.
 */
using Renbevia.Data.Analysis;
using Renbevia.Data.Thermal;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renbevia.Data.Repository
{
    public interface IProjectRepository
    {
        List<Design> GetDesigns();
        Design GetDesignByName(string name);
        /// <summary>
        /// The updateName flag defaults to false.
        /// </summary>
        void AddDesign(Design Design, bool updateName = false);
        void RemoveDesign(Design Design);

        /// <summary>
        /// Returns a TransientAnalysisJob, which callers use in place of the one they passed in.
        /// </summary>
        TransientAnalysisJob AddResults(TransientAnalysisJob Results);
        List<TransientAnalysisJob> GetTransientAnalysisJobs();

        string FilePath();

        void RemoveResult(TransientAnalysisJob Results);

        List<Library> GetLibraries();
        void RemoveLibrary(Library library);
        Library AddLibrary(Library library);

        /// <summary>
        /// Asynchronous reload whose path defaults to null; the bool result is returned through a
        /// Task.
        /// </summary>
        Task<bool> ReloadAsync(string path = null);

        bool IsTemporary();
        void SaveAs(string newPath);
        void Save();

        bool UnsavedChanges();

        List<TestBench> GetTestBenches();
        /// <summary>
        /// AC sweeps are looked up by name here, next to the test bench methods.
        /// </summary>
        ACSweep GetACSweepByName(string name);
        void AddTestBench(TestBench testBench);
        void RemoveTestBench(TestBench testBench);

        List<ThermalData> GetThermalData();
        void AddThermalData(ThermalData thermalData);
        void RemoveThermalData(ThermalData thermalData);
    }
}
