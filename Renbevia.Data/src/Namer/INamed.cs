namespace Renbevia.Data.Namer
{
    /// <summary>
    /// Interface to expose when an object is named and unique.
    /// The uniqueness of this type of object is enforced by the object
    /// that implements the <see cref="INamedObjectsOwner"/> interface.
    /// </summary>
    public interface INamed
    {
        /// <summary>
        /// Gets or sets the prefix that will be used
        /// as a basis for building the actual name of
        /// the object.
        /// </summary>
        string Prefix { get; set; }

        /// <summary>
        /// Gets or sets the actual name of the object.
        /// </summary>
        string Name { get; set; }
    }
}
