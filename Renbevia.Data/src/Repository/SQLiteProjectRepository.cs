/*
 * Keeps an in-memory SerializableProject in step with a SQLite file through Entity Framework Core.
 * The constructor checks the license, stores a path and calls Reload, which migrates and loads the
 * file if it exists and otherwise creates a temporary file when no path was given. ReloadAsync
 * does the same for a new path but returns false when migration fails. Loading runs thermal data,
 * designs, libraries, test benches and results in order, walking circuits and devices to fill
 * their collections explicitly, then zeroes every tracked entity id. Save recomputes named
 * parameters, deletes the file, rebuilds the schema and writes every collection anew.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using Microsoft.EntityFrameworkCore;

namespace Renbevia.Data.Repository
{
    public class SQLiteProjectRepository : IProjectRepository
    {
        private String _path;
        public String ProjectPath
        {
            get 
            {
                return _path; 
            }
            set 
            {
                _path = value; 
            }
        }

        /// <summary>
        /// Handlers are attached to whichever Project instance is current when they subscribe, so
        /// replacing Project later leaves them on the previous instance.
        /// </summary>
        public event Action Changes
        {
            add 
            {
                Project.Changes += value; 
            }
            remove
            {
                Project.Changes -= value;
            }
        }
        /// <summary>
        /// Starts as an empty project, so the forwarding methods below have an object to act on
        /// even when no file was loaded.
        /// </summary>
        public SerializableProject Project { get; set; } = new SerializableProject();

        /// <summary>
        /// This class helps loading/saving projects from/to a database.
        /// </summary>
        /// <param name="path"></param>
        public SQLiteProjectRepository(String? path = null)
        {
            // Runs before any file access, so an invalid license throws out of the constructor and
            // nothing is opened.
            License.ThrowIfInvalidLicense();

            ProjectPath = path;

            Reload();
        }

        private void Reload()
        {
            // File.Exists is false for a null path, so a null path skips loading; a non-null path
            // to a missing file also skips loading but is kept, leaving the project empty.
            if (System.IO.File.Exists(ProjectPath))
            {
                using (var Context = new ProjectDBContext(ProjectPath))
                {
                    // Brings the stored schema up to date before any query reads it; this can
                    // write to the file.
                    Context.Database.Migrate();
                    LoadAll(Context);
                }
            }

            // GetTempFileName creates an empty, uniquely named .tmp file, which IsTemporary
            // recognises by its extension off Windows and by the Temporary attribute set below on
            // Windows.
            if (ProjectPath == null)
            {
                // just make sure the file does exist.
                ProjectPath = System.IO.Path.GetTempFileName();
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    new System.IO.FileInfo(ProjectPath).Attributes = System.IO.FileAttributes.Temporary;
            }

            // Called whether or not a file was actually read.
            Project.OnProjectLoaded(false);
        }

        /// <summary>
        /// This method resolves references, so do not use it to load individual due to the fact 
        /// that currently, the project is the one managing references among objects
        /// </summary>
        /// <param name="path"></param>
        public async Task<bool> ReloadAsync(String? path = null)
        {
            // A null path only switches to a fresh temporary file; Project is not loaded or reset,
            // so the data already in memory stays and is written to the new file on the next Save.
            if (path == null)
            {
                // just make sure the file does exist.
                ProjectPath = System.IO.Path.GetTempFileName();

                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    var CurrentFile = new System.IO.FileInfo(ProjectPath);
                    CurrentFile.Attributes = System.IO.FileAttributes.Temporary;

                }
               
            }
            else
            {
                using (var Context = new ProjectDBContext(path))
                {
                    try
                    {
                        // A file that cannot be migrated makes this return false, leaving the
                        // open project and its path as they were.
                        await Context.Database.MigrateAsync();
                    }
                    catch (Exception)
                    {
                        // Failed to open the project
                        return false;
                    }

                    // Assigned only after migration succeeded, so a failed open leaves ProjectPath
                    // pointing at the previous file.
                    ProjectPath = path;
                    LoadAll(Context);
                }
            }

            Project.OnProjectLoaded(false);
            return true;
        }

        private void LoadAll(ProjectDBContext Context)
        {
            LoadThermalData(Context);
            LoadDesigns(Context);
            LoadLibraries(Context);
            LoadTestBenches(Context);
            LoadResults(Context);
            // Runs last so it covers every entity the earlier loads brought into the context; with
            // ids at zero, a later Save adding them to a fresh context sees them as unset.
            ClearEntityIDs(Context);
        }

        public Boolean UnsavedChanges()
        {
            return Project.Unsaved_changes;
        }

        public String FilePath()
        {
            return ProjectPath;
        }

        /// <summary>
        /// Example: a path returned by GetTempFileName counts as temporary on both platforms, while
        /// a file written by SaveAs to "design.db" does not; on Windows the file must exist, since
        /// GetAttributes throws otherwise.
        /// </summary>
        public Boolean IsTemporary()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                var attributes = System.IO.File.GetAttributes(ProjectPath);
                return (attributes & System.IO.FileAttributes.Temporary) == System.IO.FileAttributes.Temporary;
            }
            else
            {
                return ProjectPath.EndsWith(".tmp");
            }
        }

        /// <summary>
        /// Saves the current project to disk
        /// </summary>
        /// <param name="path">Path to save the project</param>
        public void SaveAs(String path)
        {
            // The path changes before Save runs, so Save deletes and rewrites the new file and the
            // old one is left as it was.
            ProjectPath = path;
            Save();
        }

        /// <summary>
        /// Saves the current project to disk
        /// </summary>
        public void Save() 
        {
            // Recomputed first so the named parameter collections written below match the current
            // device state.
            CalculateNamedParameters();

            // File.Delete does nothing when the file is missing, so a first save to a new path
            // also works; the schema is then created from scratch by Migrate.
            System.IO.File.Delete(ProjectPath);

            // create a new database
            var Context = new ProjectDBContext(ProjectPath);
            Context.Database.Migrate();

            // Save Designs
            Context.Designs.AddRange(Project.Designs);
            Context.Libraries.AddRange(Project.Libraries);
            Context.TestBenches.AddRange(Project.TestBenches);
            Context.ThermalData.AddRange(Project.ThermalData);
            Context.Results.AddRange(Project.Results);

            // save
            Context.SaveChanges();
            // Cleared only after SaveChanges returns; if writing throws, the flag keeps its value.
            Project.Unsaved_changes = false;
            // Zeroes ids again so that the next Save, into another fresh context, inserts the same
            // objects once more.
            ClearEntityIDs(Context);
        }

        private static void ClearEntityIDs(ProjectDBContext Context)
        {
            foreach (var Entry in Context.ChangeTracker.Entries().ToList())
            {
                ((EntityBase)Entry.Entity).EntityId = 0;
            }
        }

        private void LoadDevice(ProjectDBContext Context, Device device)
        {
            // Each collection is emptied before its explicit Load so it ends up holding what the
            // database returns for this device rather than adding to earlier contents.
            device.Scopes?.Clear();
            device.NamedDoubleParameters?.Clear();
            device.NamedIntParameters?.Clear();
            device.NamedStringParameters?.Clear();
            device.NamedDoubleArrayParameters?.Clear();
            device.NamedDoubleMatrixParameters?.Clear();
            device.NamedThermalDataCollection?.Clear();

            Context.Entry(device).Collection(d => d.Scopes).Load();
            Context.Entry(device).Collection(d => d.NamedDoubleParameters).Load();
            Context.Entry(device).Collection(d => d.NamedIntParameters).Load();
            Context.Entry(device).Collection(d => d.NamedStringParameters).Load();
            Context.Entry(device).Collection(d => d.NamedDoubleArrayParameters).Load();
            Context.Entry(device).Collection(d => d.NamedDoubleMatrixParameters).Load();
            Context.Entry(device).Collection(d => d.NamedThermalDataCollection).Load();

            if (device is Thermal.ThermalDevice TD)
            {
                Context.Entry(TD).Collection(d => d.CustomVariables).Load();
            }
            // Runs after all named collections above are loaded, since it works from them.
            device.UpdateNamedParameters();
            // An annotation's size is saved only in its PersistentWidth and PersistentHeight.
            if (device is Annotation annotation)
                annotation.Resize(annotation.UnrotatedLeft, annotation.UnrotatedTop, annotation.PersistentWidth, annotation.PersistentHeight);

            // Replace removes every occurrence, not only a prefix: "Instantaneous Current" becomes
            // "Current"; thermal devices keep their scope names.
            if(!(device is Thermal.ThermalDevice))
            {
                foreach (var scope in device.Scopes)
                {
                    scope.Name = scope.Name.Replace("Instantaneous ", "");
                }
            }

            if (device is Renbevia.Data.Subcircuit subcircuit)
            {
                Context.Entry(subcircuit).Reference(sc => sc.Definition).Load();
                // A definition shared by several subcircuits is walked only on the first visit,
                // when it has no devices yet; later visits reuse the loaded devices, which also
                // stops recursion into definitions already loaded.
                if (subcircuit.Definition.Devices.Count <= 0)
                {
                    LoadCircuit(Context, subcircuit.Definition);
                }
                // Runs for every subcircuit, including those whose definition was loaded earlier.
                subcircuit.DefinitionUpdated();
            }
        }

        private void LoadThermalData(ProjectDBContext Context)
        {
            // All related tables are loaded in one eager query; the ToList below queries the set
            // again, and EF returns the instances it already tracks with these collections filled.
            Context.ThermalData
                .Include(td => td.ConductionLosses)
                .Include(td => td.TurnOnLosses)
                .Include(td => td.TurnOffLosses)
                .Include(td => td.CustomVariables)
                .Include(td => td.Constants)
                .Include(td => td.Custom1DTables)
                .Include(td => td.Custom2DTables)
                .Include(td => td.Custom3DTables)
                .Load();
            Project.ThermalData = Context.ThermalData.ToList();
        }

        private void LoadLibraries(ProjectDBContext Context)
        {
            // Devices are included so the loop can visit each one; enumerating Context.Libraries
            // queries again and yields the tracked libraries.
            Context.Libraries.Include(lib => lib.Devices).Load();

            foreach (var L in  Context.Libraries)
            {
                foreach (var d in L.Devices)
                {
                    LoadDevice(Context, d);
                }
            }

            Project.Libraries = Context.Libraries.ToList();
        }

        private void LoadCircuit(ProjectDBContext Context, Circuit circuit)
        {
            Context.Entry(circuit).Collection(c => c.Connectors).Load();
            Context.Entry(circuit).Collection(c => c.Variables).Load();

            foreach (var connector in circuit.Connectors)
            {
                // Segments belong to each connector, so they are loaded per connector once the
                // connectors are present.
                Context.Entry(connector).Collection(c => c.Segments).Load();
            }

            Context.Entry(circuit).Collection(c => c.Devices).Load();

            foreach (var device in circuit.Devices)
            {
                LoadDevice(Context, device);
            }
        }

        private void LoadDesigns(ProjectDBContext Context)
        {
            // Circuit is included so LoadCircuit gets a non-null circuit to fill for each design.
            Context.Designs.Include(design => design.Circuit).Load();

            foreach(var design in Context.Designs)
            {
                LoadCircuit(Context, design.Circuit);
            }

            Project.Designs = Context.Designs.ToList();

        }

        private void LoadTestBenches(ProjectDBContext Context)
        {
            Context.TestBenches.Load();
            Project.TestBenches = Context.TestBenches.ToList();
        }

        private void LoadResults(ProjectDBContext Context)
        {
            // Signals are included so the factory receives each result's signals already loaded.
            Context.Results.Include(r => r.Signals).Load();
            // OnProjectLoaded rebuilds Results from ProjectResults, so the stored jobs go there.
            Project.ProjectResults = [.. Context.Results.AsEnumerable().Select(r => ProjectSavedResultFactory.Create(r, r.Signals, r.Name))];
        }

        void CalculateNamedParameters()
        {
            // Shared by both local functions: a circuit is processed only once even when several
            // subcircuits use the same definition, and a definition that reaches itself again does
            // not recurse forever. Example: two subcircuits A and B with definition D call
            // DefinitionUpdated twice but process D's devices once.
            var subcircuitDefinitionProcessed = new HashSet<Circuit>();

            void processDevice(Device d)
            {
                d.CalculateNamedParameters();

                if (d is Subcircuit subcircuit)
                {
                    // Runs before the visited check in processCircuit, so every subcircuit
                    // instance is updated even when its definition was already processed.
                    subcircuit.DefinitionUpdated();
                    processCircuit(subcircuit.Definition);
                }
            }

            void processCircuit(Circuit c)
            {
                if (!subcircuitDefinitionProcessed.Contains(c))
                {
                    subcircuitDefinitionProcessed.Add(c);
                    foreach (var device in c.Devices)
                    {
                        processDevice(device);
                    }
                }
            }

            foreach (var design in GetDesigns())
            {
                processCircuit(design.Circuit);
            }

            // Library devices are not checked against the set, so each is processed directly,
            // while the definitions of library subcircuits still are.
            foreach (var library in GetLibraries())
            {
                foreach (var device in library.Devices)
                {
                    processDevice(device);
                }
            }
        }

        /// <summary>
        /// This and the following public methods pass their arguments to Project and return its
        /// result unchanged.
        /// </summary>
        public List<Design> GetDesigns()
        {
            return Project.GetDesigns();
        }

        public Design GetDesignByName(String name)
        {
            return Project.GetDesignByName(name);
        }

        /// <summary>
        /// Adds a new design to the project.
        /// </summary>
        /// <param name="design"></param>
        /// <param name="updateName">Update design name to 'circuit' + index if there are more than one design in the project? </param>
        public void AddDesign(Design design, bool updateName = false)
        {
            Project.AddDesign(design, updateName);
        }

        /// <summary>
        /// Removes a design from the project
        /// </summary>
        /// <param name="design">Design to be removed</param>
        public void RemoveDesign(Design design)
        {
            Project.RemoveDesign(design);
        }

        /// <summary>
        /// Adds results for a given simulation
        /// </summary>
        /// <param name="results">Preprocessed results</param>
        /// <returns>The same results provided in the input</returns>
        public Analysis.TransientAnalysisJob AddResults(Analysis.TransientAnalysisJob results)
        {
            return Project.AddResults(results);
        }

        public List<Analysis.TransientAnalysisJob> GetTransientAnalysisJobs()
        {
            return Project.GetTransientAnalysisJobs();
        }

        public void RemoveResult(Analysis.TransientAnalysisJob Results)
        {
            Project.RemoveResult(Results);
        }

        public List<Library> GetLibraries()
        {
            return Project.GetLibraries();
        }

        public void RemoveLibrary(Library library)
        {
            Project.RemoveLibrary(library);
        }

        public Library AddLibrary(Library library)
        {
            return Project.AddLibrary(library);
        }

        public List<TestBench> GetTestBenches()
        {
            return Project.GetTestBenches();
        }

        public ACSweep GetACSweepByName(String name)
        {
            return Project.GetACSweepByName(name);
        }
        public void AddTestBench(TestBench testBench)
        {
            Project.AddTestBench(testBench);
        }
        public void RemoveTestBench(TestBench testBench)
        {
            Project.RemoveTestBench(testBench);
        }

        public List<Thermal.ThermalData> GetThermalData()
        {
            return Project.GetThermalData();
        }

        public void AddThermalData(Thermal.ThermalData thermalData)
        {
            Project.AddThermalData(thermalData);
        }
        public void RemoveThermalData(Thermal.ThermalData thermalData)
        {
            Project.RemoveThermalData(thermalData);
        }
    }
}
