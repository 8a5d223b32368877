using System;
using System.Collections.Generic;

namespace Renbevia.Data.Namer
{
    /// <summary>
    /// Interface to expose by an object responsible
    /// for the uniqueness of the names of other objects.
    /// </summary>
    public interface INamedObjectsOwner
    {
        /// <summary>
        /// Gets the name enforcer or keeper, responsible to
        /// check for the uniqueness of names.
        /// </summary>
        ObjectNamer Namer { get; }

        /// <summary>
        /// Gets all the objects that are part of the INamedObjectsOwner 
        /// implementation.
        /// </summary>
        /// <typeparam name="T">Type of objects desired.</typeparam>
        /// <returns>A collection of all the objects of the specified type.</returns>
        ICollection<INamed> GetObjects<T>();
    }
}
