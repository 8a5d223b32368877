namespace Renbevia.Data
{
    /// <summary>
    /// Bundled is member zero and therefore the default Python mode.
    /// </summary>
    public enum PythonMode
    {
        /// <summary>
        /// Embedded Python
        /// </summary>
        Bundled,

        /// <summary>
        /// External python executable
        /// </summary>
        Custom
    }
}
