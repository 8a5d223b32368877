namespace Renbevia.Data
{
    /// <summary>
    /// A device that stands for one pin of a subcircuit.
    /// </summary>
    public interface ISubcircuitDevicePin
    {
        DevicePin Pin { get; }
    }
}
