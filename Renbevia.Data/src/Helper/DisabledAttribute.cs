namespace Renbevia.Helper
{
    /// <summary>
    /// Marks a member as disabled in the property editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class DisabledAttribute : Attribute
    {
    }
}
