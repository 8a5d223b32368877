namespace Renbevia.Helper
{
    /// <summary>
    /// Paths of the files shipped with the program.
    /// </summary>
    public static class GetPath
    {
        /// <summary>
        /// The path of a resource file in the "Resources" folder beside the program
        /// (AppContext.BaseDirectory). With mustExist, a file that is not there gives null, so the
        /// caller's missing-file branch runs; otherwise the path is returned whether or not the
        /// file exists.
        /// </summary>
        public static string GetRessourceFilePath(string name, bool mustExist = false)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", name);
            if (mustExist && !File.Exists(path))
                return null;
            return path;
        }

        /// <summary>
        /// A folder inside the same "Resources" folder; with mustExist, a missing folder gives null.
        /// </summary>
        public static string GetRessourceFolderPath(string name, bool mustExist = false)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", name);
            return mustExist && !Directory.Exists(path) ? null : path;
        }

        /// <summary>
        /// The zipped Python bundle for an "os-arch" string, e.g. Resources/python-linux-x64.zip.
        /// </summary>
        public static string GetPythonBundlePath(string osArch) => GetRessourceFilePath($"python-{osArch}.zip");
    }
}
