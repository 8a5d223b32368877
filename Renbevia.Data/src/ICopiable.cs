/*
 * Exposes a copy of the implementing object as an ISerializable through a single read-only
 * property.
 */
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace Renbevia.Data
{
    public interface ICopiable
    {
        ISerializable SerializableCopy { get; }
    }
}
