namespace Renbevia.Data
{
    /// <summary>
    /// Marks what the editor can select.
    /// </summary>
    public interface ISelectable
    {
    }
}
