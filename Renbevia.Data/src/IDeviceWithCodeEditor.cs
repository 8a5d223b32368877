namespace Renbevia.Data
{
    /// <summary>
    /// Renbevia device that contains code and can be edited
    /// </summary>
    public interface IDeviceWithCodeEditor
    {
        /// <summary>
        /// Raw device code
        /// </summary>
        string code { get; set; }
    }
}
