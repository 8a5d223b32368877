/*
 * Run reports failure without producing an FMU: it stamps start and end times, sends Running and
 * then Error progress with an FMUGenerationError entry, and returns Status.Error. The remaining
 * static helpers build a runtime payload under a temporary directory. TryGetRuntimeFolders
 * resolves the Resources folder and its parent, TryHydrateWindowsFmuPayload copies the listed
 * resource files and architecture folders there, and CopyDirectory does the recursive copying.
 * Dispose drops the references the constructor stored.
 */
using Renbevia.Data.Analysis;
using Renbevia.Data.Model.Control.FMI;
using Renbevia.Helper;
using System.IO;

namespace Renbevia.Data.FMI
{
	/// <summary>
	/// Job that exports a design as an FMU and gathers the runtime payload the FMU needs.
	/// </summary>
	public class FMUGeneratorJob : Job
	{
		/// <summary>
		/// Set only by the public constructor and reset in Dispose.
		/// </summary>
		private FMUExport _fmu_device;
		private string _fmu_path = string.Empty;
		private Design _source_design;

		/// <summary>
		/// The public constructor chains here, so the Stop delegate is always wired before the
		/// caller's values are applied.
		/// </summary>
		private FMUGeneratorJob()
		{
			StopCalculation = new StopDelegate(Stop);
			Name = "FMU";
		}

		/// <summary>
		/// Creates a new FMU generation job.
		/// </summary>
		/// <param name="device">The FMI export control configuration.</param>
		/// <param name="path">Destination FMU path.</param>
		/// <param name="sourceDesign">Design source used for FMU wrapper generation and validation.</param>
		/// <param name="progress">Optional progress callback interface.</param>
		public FMUGeneratorJob(FMUExport device, string path, Design sourceDesign, IProgress<Analysis.AnalysisProgress>? progress = null) : this()
		{
			AnalysisProgressInterface = progress;
			_fmu_device = device;
			_fmu_path = path;
			_source_design = sourceDesign;
			// Replaces the default "FMU" name with the file name, e.g. "C:\out\model.fmu" gives
			// "model.fmu"; a path ending in a separator gives an empty name.
			Name = Path.GetFileName(path);
		}

		public override Status Run()
		{
			StartTime = DateTime.Now;
			// Progress goes from 0 to 1 with the Error status, so listeners see both a start and
			// an end.
			UpdateProgress(Status.Running, 0);

			// FMU generation is currently not available in the Python API build.
			EndTime = DateTime.Now;
			UpdateProgress(Status.Error, 1, new ErrorOrWarning
			{
				Status = Status.Error,
				Code = ErrorOrWarningCode.FMUGenerationError,
				CompilationError = "FMU generation is not available in Python API builds."
			});
			return Status.Error;
		}

		/// <summary>
		/// Files are copied before subfolders are recursed into; files already in destDir but
		/// absent from sourceDir are left in place, and with overwrite false an existing target
		/// file makes File.Copy throw.
		/// </summary>
		public static void CopyDirectory(string sourceDir, string destDir, bool overwrite = true)
		{
			Directory.CreateDirectory(destDir);

			// Copy all files
			foreach (var file in Directory.GetFiles(sourceDir))
			{
				var fileName = Path.GetFileName(file);
				var dest = Path.Combine(destDir, fileName);
				File.Copy(file, dest, overwrite);
			}

			// Copy all subdirectories recursively
			foreach (var subDir in Directory.GetDirectories(sourceDir))
			{
				var subDirName = Path.GetFileName(subDir);
				var destSubDir = Path.Combine(destDir, subDirName);
				CopyDirectory(subDir, destSubDir, overwrite);
			}
		}

		private static bool TryGetRuntimeFolders(out string runningFolder, out string resourcesFolder, out string errorMessage)
		{
			resourcesFolder = GetPath.GetRessourceFolderPath("", false);
			if (string.IsNullOrWhiteSpace(resourcesFolder) || !Directory.Exists(resourcesFolder))
			{
				runningFolder = string.Empty;
				errorMessage = $"Unable to resolve runtime Resources folder. Path: '{resourcesFolder}'.";
				return false;
			}

			// The trailing separator is trimmed first because
			// GetDirectoryName("C:\app\Resources\") returns "C:\app\Resources", while the trimmed
			// "C:\app\Resources" yields the intended parent "C:\app".
			var parentFolder = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(resourcesFolder));
			if (string.IsNullOrWhiteSpace(parentFolder) || !Directory.Exists(parentFolder))
			{
				runningFolder = string.Empty;
				errorMessage = $"Unable to resolve runtime folder from Resources path '{resourcesFolder}'.";
				return false;
			}

			runningFolder = parentFolder;
			errorMessage = string.Empty;
			return true;
		}

		/// <summary>
		/// Copies resource files into tempDir/resources/Renbevia.Data/Resources and architecture
		/// folders beside it; returns false with every missing entry listed, or with the exception
		/// message if any copy throws.
		/// </summary>
		private static bool TryHydrateWindowsFmuPayload(string tempDir, out string errorMessage)
		{
			// Missing entries are collected instead of returning at the first one, so a single
			// message lists every gap.
			List<string> missingRequired = [];
			try
			{
				// On failure errorMessage has already been filled by TryGetRuntimeFolders.
				if (!TryGetRuntimeFolders(out string runningFolder, out string resourcesFolder, out errorMessage))
				{
					return false;
				}

				string destinationResourcesRoot = Path.Combine(tempDir, "resources", "Renbevia.Data");
				string destinationResourcesFolder = Path.Combine(destinationResourcesRoot, "Resources");
				Directory.CreateDirectory(destinationResourcesFolder);

				#region gather resource files
				// Copy every required resource file; missing ones are collected and reported.
				foreach (string resourceFileName in RequiredFmuResourceFiles)
				{
					string sourceResourceFilePath = GetPath.GetRessourceFilePath(resourceFileName);
					if (string.IsNullOrWhiteSpace(sourceResourceFilePath) || !File.Exists(sourceResourceFilePath))
					{
						// The reported path is built from the Resources folder, not from the
						// lookup result, which may be empty.
						missingRequired.Add(Path.Combine(resourcesFolder, resourceFileName));
						continue;
					}

					string destinationResourceFilePath = Path.Combine(destinationResourcesFolder, resourceFileName);
					File.Copy(sourceResourceFilePath, destinationResourceFilePath, overwrite: true);
				}
				#endregion

				#region gather architecture folders
				// Architecture folders are taken from the running folder first, then from the Resources folder.
				foreach (string architectureFolder in RequiredFmuArchitectureFolders)
				{
					string runningArchitectureFolder = Path.Combine(runningFolder, architectureFolder);
					string resourcesArchitectureFolder = GetPath.GetRessourceFolderPath(architectureFolder);
					string sourceArchitectureFolder = string.Empty;

					if (Directory.Exists(runningArchitectureFolder))
					{
						sourceArchitectureFolder = runningArchitectureFolder;
					}
					else if (Directory.Exists(resourcesArchitectureFolder))
					{
						sourceArchitectureFolder = resourcesArchitectureFolder;
					}

					if (string.IsNullOrEmpty(sourceArchitectureFolder))
					{
						missingRequired.Add($"{runningArchitectureFolder} (or {resourcesArchitectureFolder})");
						continue;
					}

					string destinationArchitectureFolder = Path.Combine(destinationResourcesRoot, architectureFolder);
					// The old destination is deleted first because CopyDirectory only adds or
					// overwrites, so stale files from an earlier run would otherwise remain.
					if (Directory.Exists(destinationArchitectureFolder))
					{
						Directory.Delete(destinationArchitectureFolder, recursive: true);
					}
					CopyDirectory(sourceArchitectureFolder, destinationArchitectureFolder);
				}
				#endregion
				// Entries that were found have already been copied, so a false return can leave a
				// partial payload in tempDir.
				if (missingRequired.Count > 0)
				{
					errorMessage = "Missing required FMI runtime payload entries:" +
						Environment.NewLine + " - " + string.Join(Environment.NewLine + " - ", missingRequired);
					return false;
				}

				errorMessage = string.Empty;
				return true;
			}
			catch (Exception ex)
			{
				// Copies made before the exception are not rolled back.
				errorMessage = $"Failed to hydrate FMI runtime payload: {ex.Message}";
				return false;
			}
		}

		/// <summary>
		/// Stopping has no work to cancel and always reports OK.
		/// </summary>
		public Status Stop()
		{
			return Status.OK;
		}

		/// <summary>
		/// Each name is looked up through GetRessourceFilePath and copied flat into the destination
		/// Resources folder.
		/// </summary>
		private static readonly string[] RequiredFmuResourceFiles = new[]
		{
			"GCC-64.7z",
			"renbevia_library.h",
			"renbevia_library.c",
			"Renbevia.Solvers.win-x64.dll",
			"RTTCalculator.dll",
			"jmag_direct_coupling_interface.exe",
			"DesignExamples.jsimba"
		};

		/// <summary>
		/// Each folder is taken from the running folder first and from the Resources folder
		/// otherwise, then copied beside the Resources folder.
		/// </summary>
		private static readonly string[] RequiredFmuArchitectureFolders = new[]
		{
			"x86",
			"x64"
		};

		/// <summary>
		/// Signals is null-checked before clearing; the job's fields are reset so the design and
		/// export configuration are no longer referenced.
		/// </summary>
		public override void Dispose()
		{
			_updateResultJobs = null;
			Signals?.Clear();

			_fmu_device = null;
			_source_design = null;
			_fmu_path = string.Empty;
		}
	}
}
