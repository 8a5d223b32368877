/// <summary>
/// Converts file paths between absolute and repo-relative forms so that saved
/// scripts survive being moved between machines.
/// </summary>
internal static class PathUtils
{
    /// <summary>
    /// If <paramref name="filePath"/> lives under <paramref name="repoDir"/>, return the
    /// path relative to <paramref name="repoDir"/> (storable form).
    /// Otherwise return the full path of <paramref name="filePath"/>.
    /// </summary>
    public static string ToRepoRelative(string filePath, string repoDir)
    {
        if (string.IsNullOrEmpty(repoDir) || string.IsNullOrEmpty(filePath))
            return filePath;

        filePath = Path.GetFullPath(filePath);
        repoDir  = Path.GetFullPath(repoDir);

        // Paths that cannot be related, such as ones on different drive roots, fall back to the
        // absolute path.
        try
        {
            string rel = Path.GetRelativePath(repoDir, filePath);
            // A result starting with ".." lies outside repoDir, so the absolute path is kept; for
            // example repo /a/b and file /a/c/x gives ../c/x, which is rejected.
            return rel.StartsWith("..") ? filePath : rel;
        }
        catch { return filePath; }
    }

    /// <summary>
    /// If <paramref name="stored"/> is a relative path, join it with <paramref name="repoDir"/>
    /// to produce an absolute path. If it is already rooted, return it unchanged.
    /// </summary>
    public static string Resolve(string stored, string repoDir)
    {
        if (string.IsNullOrEmpty(stored)) return stored;
        // Without a repoDir a relative path is returned as stored, not resolved against the
        // working directory.
        if (!Path.IsPathRooted(stored) && !string.IsNullOrEmpty(repoDir))
            return Path.GetFullPath(Path.Combine(repoDir, stored));
        return stored;
    }
}
