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
    }
}
