/*
 * Holds a project's designs, libraries, test benches, thermal data, Python scripts and saved
 * analysis results, and turns add and remove calls and child property changes into one dirty flag
 * that raises the Changes event. Each added item has its PropertyChanged hooked to a handler that
 * sets Unsaved_changes unless SuppressChangeTracking is on. Saved results are kept twice: as
 * serializable ProjectSavedResultJobData in ProjectResults, and as materialized
 * TransientAnalysisJob objects in Results, which is not serialized; the two are matched by Id.
 * Result and signal removals return tokens that record the removed objects and their positions, so
 * the Restore methods can put them back. After deserialization, OnProjectLoaded rebuilds Results,
 * hooks events and turns id references into object references.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;
using Renbevia.Data.Analysis;
using Renbevia.Data.Namer;
using Renbevia.Data.Thermal;

namespace Renbevia.Data.Repository
{
	public class SerializableProject : INamedObjectsOwner
	{
		public SerializableProject()
		{
			// Namer is JSON-ignored, so this constructor is where it gets created, with a
			// reference back to this project.
			Namer = new ObjectNamer(this);
		}

		private bool unsaved_changes = false;

		[JsonIgnore]
		public bool Unsaved_changes
		{
			get => unsaved_changes;
			set
			{
				// Changes fires only when the flag actually flips, so repeated edits while already
				// dirty raise it once, and clearing the flag raises it again.
				if (value != unsaved_changes)
				{
					unsaved_changes = value;
					Changes?.Invoke();
				}
			}
		}

		/// <summary>
		/// While true, add, remove and child events leave Unsaved_changes alone; OnProjectLoaded
		/// uses this so that its setup work does not mark the project dirty.
		/// </summary>
		internal bool SuppressChangeTracking;

		[JsonIgnore]
		public ObjectNamer Namer { get; set; }

		public event Action Changes;

		public List<Design> Designs { get; set; } = [];
		public List<Library> Libraries { get; set; } = [];
		[JsonIgnore]
		public List<TransientAnalysisJob> Results { get; set; } = [];
		public List<ProjectSavedResultJobData> ProjectResults { get; set; } = [];
		public List<TestBench> TestBenches { get; set; } = [];
		public List<ThermalData> ThermalData { get; set; } = [];
		public List<PythonScript> PythonScripts { get; set; } = [];

		/// <summary>
		/// Only T = Design yields anything, and then as a new list copied from Designs; any other T
		/// gets a new empty collection.
		/// </summary>
		public ICollection<INamed> GetObjects<T>()
		{
			ICollection<INamed> objects = new System.Collections.ObjectModel.Collection<INamed>();
			if (typeof(T) == typeof(Design))
			{
				return GetDesigns().ToList<INamed>();
			}
			return objects;
		}

		public List<Design> GetDesigns()
		{
			return Designs;
		}

		public Design GetDesignByName(string name)
		{
			return GetDesigns().FirstOrDefault(d => d.Name == name);
		}

		public ThermalData GetThermalDataByName(string name)
		{
			return GetThermalData().FirstOrDefault(d => d.Name == name);
		}

		public void AddDesign(Design Design, bool updateName = false)
		{
			// The design joins the list before naming, and its PropertyChanged is hooked so later
			// edits mark the project dirty.
			Designs.Add(Design);
			if (updateName)
			{
				Namer.SetName(Design);
			}
			Design.PropertyChanged += PropertyChanged;
			PropertyChanged();
		}

		public void RemoveDesign(Design design)
		{
			// Matching uses ==, and if nothing matches the method returns without unhooking or
			// marking the project dirty.
			var designToRemove = GetDesigns().FindLast(design2 => design2 == design);

			if (designToRemove == null)
				return;

			Designs.Remove(designToRemove);
			designToRemove.PropertyChanged -= PropertyChanged;
			PropertyChanged();
		}

		public List<TransientAnalysisJob> GetTransientAnalysisJobs()
		{
			return Results;
		}

		/// <summary>
		/// The returned job is the materialized copy that now sits in Results, not the job passed
		/// in; only the passed job gets SavedInDatabase.
		/// </summary>
		public TransientAnalysisJob AddResults(TransientAnalysisJob result)
		{
			var savedResult = AddProjectResult(result, result.Signals, result.Name);
			result.SavedInDatabase();
			return savedResult;
		}

		public TransientAnalysisJob AddProjectResult(Job result, IReadOnlyList<Signal> signals, string name)
		{
			// The input job is first turned into serializable data, and a separate job is then
			// materialized from that data. Results therefore holds an object built from exactly
			// what will be saved.
			var savedData = ProjectSavedResultFactory.Create(result, signals, name);
			ProjectResults.Add(savedData);
			var savedResult = ProjectSavedResultFactory.Materialize(savedData);
			Results.Add(savedResult);
			WireSavedResult(savedResult);
			PropertyChanged();
			return savedResult;
		}

		/// <summary>
		/// The job is found in Results by reference and its saved data in ProjectResults by Id, and
		/// each is removed on its own. The token records both original indices so that
		/// RestoreProjectResult can reinsert at the same positions.
		/// </summary>
		public ProjectResultRemovalToken RemoveResult(TransientAnalysisJob result)
		{
			int resultIndex = Results.IndexOf(result);
			int projectResultIndex = ProjectResults.FindIndex(r => r.Id == result.Id);
			ProjectSavedResultJobData savedData = projectResultIndex >= 0 ? ProjectResults[projectResultIndex] : null;

			// Neither list holds the job, so nothing changes and the project is not marked dirty.
			if (resultIndex < 0 && projectResultIndex < 0)
				return ProjectResultRemovalToken.Empty;

			if (resultIndex >= 0)
				Results.RemoveAt(resultIndex);
			if (projectResultIndex >= 0)
				ProjectResults.RemoveAt(projectResultIndex);

			UnwireSavedResult(result);
			PropertyChanged();
			return new ProjectResultRemovalToken(result, savedData, resultIndex, projectResultIndex);
		}

		public void RestoreProjectResult(ProjectResultRemovalToken removal)
		{
			if (removal == null || !removal.HasValue || removal.Result == null)
				return;

			if (removal.ResultIndex >= 0 && !Results.Contains(removal.Result))
			{
				// The stored index is clamped to the current count. For example, an index of 5 in
				// a list that now holds 3 entries inserts at 3, the end. The Contains check keeps
				// a second restore from adding a duplicate.
				int insertIndex = Math.Min(removal.ResultIndex, Results.Count);
				Results.Insert(insertIndex, removal.Result);
				WireSavedResult(removal.Result);
			}

			// Saved data is reinserted only if no entry with the same Id exists, so restoring
			// twice does not duplicate it.
			if (removal.SavedData != null && removal.ProjectResultIndex >= 0 && ProjectResults.All(r => r.Id != removal.SavedData.Id))
			{
				int insertIndex = Math.Min(removal.ProjectResultIndex, ProjectResults.Count);
				ProjectResults.Insert(insertIndex, removal.SavedData);
			}

			PropertyChanged();
		}

		public ProjectResultSignalRemovalToken RemoveProjectResultSignals(TransientAnalysisJob result, IReadOnlyList<Signal> signals)
		{
			if (signals.Count == 0)
				return ProjectResultSignalRemovalToken.Empty;

			// Signals are matched by Id. Each removed signal is captured with its original index
			// before RemoveAll, so the restore can rebuild the original order.
			var signalIds = signals.Select(s => s.Id).ToHashSet();
			var removedSignals = result.Signals
				.Select((signal, index) => (signal, index))
				.Where(item => signalIds.Contains(item.signal.Id))
				.Select(item => (item.index, item.signal))
				.ToList();

			result.Signals.RemoveAll(s => signalIds.Contains(s.Id));
			var savedData = ProjectResults.FirstOrDefault(r => r.Id == result.Id);
			var removedSavedSignals = new List<(int, ProjectSavedSignalData)>();
			if (savedData != null)
			{
				removedSavedSignals = savedData.Signals
					.Select((signal, index) => (signal, index))
					.Where(item => signalIds.Contains(item.signal.Id))
					.Select(item => (item.index, item.signal))
					.ToList();
				savedData.Signals.RemoveAll(s => signalIds.Contains(s.Id));
			}

			// An emptied job or emptied saved data removes the whole result, and that removal is
			// kept inside the returned token. When no saved data exists, savedData?.Signals.Count
			// is null, which does not equal 0, so only the job's own count decides.
			if (result.Signals.Count == 0 || savedData?.Signals.Count == 0)
			{
				var removedResult = RemoveResult(result);
				return new ProjectResultSignalRemovalToken(result, removedSignals, removedSavedSignals, removedResult);
			}

			PropertyChanged();
			return new ProjectResultSignalRemovalToken(result, removedSignals, removedSavedSignals, null);
		}

		public void RestoreProjectResultSignals(ProjectResultSignalRemovalToken removal)
		{
			if (removal == null || !removal.HasValue || removal.Result == null)
				return;

			// When the signal removal also removed the result, the result is put back first; its
			// signal lists were captured after the signals were removed, so the signals follow below.
			if (removal.RemovedResult?.HasValue == true)
			{
				RestoreProjectResult(removal.RemovedResult);
			}

			// Reinserting in ascending index order restores the positions. For example, from
			// [a,b,c,d] with b (1) and d (3) removed, [a,c] becomes [a,b,c] and then [a,b,c,d].
			foreach (var item in removal.RemovedSignals.OrderBy(item => item.Item1))
			{
				// Signals whose Id is already present are skipped, so a repeated restore does not
				// duplicate them.
				if (!removal.Result.Signals.Any(signal => signal.Id == item.Item2.Id))
				{
					int insertIndex = Math.Min(item.Item1, removal.Result.Signals.Count);
					removal.Result.Signals.Insert(insertIndex, item.Item2);
				}
			}

			// The lookup runs after the result restore above, because that restore may just have
			// put this saved data back.
			var savedData = ProjectResults.FirstOrDefault(r => r.Id == removal.Result.Id);
			if (savedData != null)
			{
				foreach (var item in removal.RemovedSignalData.OrderBy(item => item.Item1))
				{
					if (!savedData.Signals.Any(signal => signal.Id == item.Item2.Id))
					{
						int insertIndex = Math.Min(item.Item1, savedData.Signals.Count);
						savedData.Signals.Insert(insertIndex, item.Item2);
					}
				}
			}

			PropertyChanged();
		}

		private void WireSavedResult(TransientAnalysisJob result)
		{
			// Removing before adding leaves exactly one subscription, even if a job is wired more
			// than once.
			result.PropertyChanged -= SavedResultPropertyChanged;
			result.PropertyChanged += SavedResultPropertyChanged;
		}

		private void UnwireSavedResult(TransientAnalysisJob result)
		{
			result.PropertyChanged -= SavedResultPropertyChanged;
		}

		/// <summary>
		/// Keeps the serialized copy in step with the live job for Name and Annotation only; any
		/// other property change just marks the project dirty.
		/// </summary>
		private void SavedResultPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender is TransientAnalysisJob result)
			{
				var savedData = ProjectResults.FirstOrDefault(r => r.Id == result.Id);
				if (savedData != null)
				{
					if (string.Equals(e.PropertyName, nameof(Job.Name), StringComparison.Ordinal))
					{
						savedData.Name = result.Name;
					}
					else if (string.Equals(e.PropertyName, nameof(Job.Annotation), StringComparison.Ordinal))
					{
						savedData.Annotation = result.Annotation;
					}
				}
			}

			PropertyChanged();
		}

		public List<Library> GetLibraries()
		{
			return Libraries;
		}

		public Library AddLibrary(Library library)
		{
			Libraries.Add(library);
			library.PropertyChanged += PropertyChanged;
			PropertyChanged();

			return library;
		}

		public void RemoveLibrary(Library library)
		{
			Libraries.Remove(library);
			library.PropertyChanged -= PropertyChanged; PropertyChanged();
		}

		public List<TestBench> GetTestBenches()
		{
			return TestBenches;
		}

		public ACSweep GetACSweepByName(string name)
		{
			return GetTestBenches().Where(d => d.Name == name).OfType<ACSweep>().FirstOrDefault();
		}

		public void AddTestBench(TestBench testBench)
		{
			TestBenches.Add(testBench);
			testBench.PropertyChanged += PropertyChanged;
			PropertyChanged();
		}

		public void RemoveTestBench(TestBench testBench)
		{
			TestBenches.Remove(testBench);
			testBench.PropertyChanged -= PropertyChanged;
			PropertyChanged();
		}


		public List<ThermalData> GetThermalData()
		{
			return ThermalData;
		}

		public void AddThermalData(ThermalData thermalData)
		{
			ThermalData.Add(thermalData);
			thermalData.PropertyChanged += PropertyChanged;
			PropertyChanged();
		}

		public void RemoveThermalData(ThermalData thermalData)
		{
			ThermalData.Remove(thermalData);
			thermalData.PropertyChanged -= PropertyChanged;
			PropertyChanged();
		}

		public List<PythonScript> GetPythonScripts()
		{
			return PythonScripts;
		}

		public PythonScript GetPythonScriptByName(string name)
		{
			return PythonScripts.FirstOrDefault(s => s.Name == name);
		}

		public void AddPythonScript(PythonScript script)
		{
			PythonScripts.Add(script);
			script.PropertyChanged += PropertyChanged;
			PropertyChanged();
		}

		public void RemovePythonScript(PythonScript script)
		{
			PythonScripts.Remove(script);
			script.PropertyChanged -= PropertyChanged;
			PropertyChanged();
		}

		/// <summary>
		/// Every add, remove and restore path, and every hooked child event, ends here.
		/// </summary>
		private void PropertyChanged()
		{
			if (!SuppressChangeTracking)
			{
				Unsaved_changes = true;
			}
		}

		private void PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// one could differentiate on the sender and act differently
			// but this is unnecessary for the time beeing
			PropertyChanged();
		}

		public void OnProjectLoaded(bool json_project)
		{
			// Suppression covers the default design, the event hooking and the reference
			// resolution below, so loading does not leave the project dirty.
			SuppressChangeTracking = true;

			// A project always ends up with at least one design, named through the Namer.
			if (Designs.Count() == 0)
			{
				AddDesign(new Design(), true);
			}

			foreach (Design Design in GetDesigns())
			{
				Design.OnProjectLoaded();
			}

			// Replaces Results with freshly materialized jobs, one per saved entry and in the same
			// order.
			Results = [.. ProjectResults.Select(ProjectSavedResultFactory.Materialize)];

			ThermalData.ForEach(e => e.PropertyChanged += PropertyChanged);
			Libraries.ForEach(e => e.PropertyChanged += PropertyChanged);
			Designs.ForEach(e => e.PropertyChanged += PropertyChanged);
			Results.ForEach(WireSavedResult);
			TestBenches.ForEach(e => e.PropertyChanged += PropertyChanged);
			PythonScripts.ForEach(e => e.PropertyChanged += PropertyChanged);

			if (json_project)
			{
				// iterate over all testbenches
				// resolve the reference to the design
				// resolve the reference to the device
				foreach (TestBench testBench in TestBenches)
				{
					// Json_persistance_helper maps keys to id strings. An id that does not parse
					// or matches nothing leaves the existing reference as it is.
					if (testBench.Json_persistance_helper != null && testBench.Json_persistance_helper.ContainsKey("DesignID"))
					{
						if (Guid.TryParse(testBench.Json_persistance_helper["DesignID"], out Guid DesignID))
						{
							Design design = Designs
								.FirstOrDefault(d => d.Id == DesignID);

							if (design != null)
							{
								testBench.Design = design;
							}
						}

						// Device lookup needs a resolved Design, because the device is searched
						// among that design's circuit devices.
						if (testBench.Design != null && testBench.Json_persistance_helper.ContainsKey("DeviceID"))
						{
							if (Guid.TryParse(testBench.Json_persistance_helper["DeviceID"], out Guid DeviceID))
							{
								Device device = testBench.Design.Circuit.Devices
									.FirstOrDefault(d => d.InstanceID == DeviceID);

								if (device != null)
								{
									testBench.Device = device;
								}
							}
						}

						// This is reached only when the helper holds a DesignID entry, after
						// Design has been resolved.
						if (testBench is ParameterSweep parameterSweep)
						{
							parameterSweep.ResolveReferencesFromDesign();
						}

						// Resolve AC sweep output probe and scope references.
						if (testBench is ACSweep acSweep && testBench.Design != null && testBench.Json_persistance_helper.ContainsKey("OutputDeviceID"))
						{
							// Unlike Device, OutputDevice is assigned even when no device matches,
							// leaving it null, and then the scope step is skipped.
							if (Guid.TryParse(testBench.Json_persistance_helper["OutputDeviceID"], out Guid OutputDeviceID))
							{
								acSweep.OutputDevice = testBench.Design.Circuit.Devices
									.FirstOrDefault(d => d.InstanceID == OutputDeviceID);
							}

							if (acSweep.OutputDevice != null && testBench.Json_persistance_helper.ContainsKey("OutputScopeName"))
							{
								string outputScopeName = testBench.Json_persistance_helper["OutputScopeName"];
								if (!string.IsNullOrEmpty(outputScopeName))
								{
									acSweep.OutputScope = acSweep.OutputDevice.Scopes
										.FirstOrDefault(s => s.Name == outputScopeName);
								}
							}
						}
					}
				}
			}


			// Runs after the designs' own OnProjectLoaded, so the circuits walked here are the
			// loaded ones.
			if (json_project)
			{
				Designs.ForEach(d =>
				{ 
					ResolveThermalDeviceReferences(d.Circuit);
				});
			}

			// The flag is cleared while suppression is still on. If it was true, Changes fires
			// once here.
			Unsaved_changes = false;
			SuppressChangeTracking = false;
		}

		/// <summary>
		/// Walks subcircuit definitions depth-first before this circuit's own thermal devices.
		/// Additional_Data maps a key to a list of strings; ThermalDataID uses only its first
		/// entry.
		/// </summary>
		private void ResolveThermalDeviceReferences(Circuit c)
		{
			if (c != null)
			{
				foreach (Subcircuit device in c.Devices.OfType<Subcircuit>())
				{
					ResolveThermalDeviceReferences(device.Definition);
				}

				// iterate over every thermal device and search if there is ThermalDataID element in Additional_data
				// if so replace the additional data reference with an object reference that can then be resolved
				foreach (ThermalDevice device in c.Devices.OfType<ThermalDevice>())
				{
					if (device.Additional_Data != null)
					{
						if (device.Additional_Data.ContainsKey("ThermalDataID"))
						{
							if (Guid.TryParse(device.Additional_Data["ThermalDataID"].FirstOrDefault(), out Guid id))
							{
								ThermalData thermalData = ThermalData
									.FirstOrDefault(td => td.ID == id);

								if (thermalData != null)
								{
									device.ThermalData = thermalData;
								}
							}
						}

						if (device.Additional_Data.ContainsKey("EnabledScope"))
						{
							foreach (string scope_name in device.Additional_Data["EnabledScope"])
							{
								Scope scope = device.Scopes.Where(s => s.Name == scope_name).FirstOrDefault();
								if (scope != null)
								{
									scope.Enabled = true;
								}
							}
						}

						if (device.Additional_Data.TryGetValue("ScopeSignalName", out var scopeSignalData))
						{
							// Entries are read as name/signal pairs. For example, [S1,X,S2,Y,S3]
							// sets S1 to X and S2 to Y, and the unpaired S3 is ignored because 4 +
							// 1 < 5 fails.
							for (int i = 0; i + 1 < scopeSignalData.Count; i += 2)
							{
								string scopeName = scopeSignalData[i];
								string signalName = scopeSignalData[i + 1];
								Scope scope = device.Scopes.Where(s => s.Name == scopeName).FirstOrDefault();
								if (scope != null)
								{
									scope.SignalName = signalName;
								}
							}
						}

						// Clearing marks the data as consumed, so a definition reached again
						// through another subcircuit is not processed twice.
						device.Additional_Data.Clear();
					}
				}
			}
		}
	}
}
