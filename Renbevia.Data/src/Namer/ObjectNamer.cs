using System.Collections.Generic;
using System.Linq;

namespace Renbevia.Data.Namer
{
    /// <summary>
    /// Keeps the names of an owner's objects unique: a named object gets its prefix followed by the
    /// first number that no other object of its type in the owner uses.
    /// </summary>
    public class ObjectNamer
    {
        private readonly INamedObjectsOwner owner;

        public ObjectNamer(INamedObjectsOwner owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Names the object Prefix + n with the smallest n from 1 that is free among the owner's
        /// objects of the same type (the object itself aside), e.g. "Design 1", "Design 2".
        /// </summary>
        public void SetName(INamed namedObject)
        {
            var getObjects = typeof(INamedObjectsOwner).GetMethod(nameof(INamedObjectsOwner.GetObjects))
                .MakeGenericMethod(namedObject.GetType());
            var objects = (ICollection<INamed>)getObjects.Invoke(owner, null) ?? new List<INamed>();
            var usedNames = new HashSet<string>(objects.Where(o => !ReferenceEquals(o, namedObject) && o?.Name != null).Select(o => o.Name));

            int number = 1;
            while (usedNames.Contains(namedObject.Prefix + number))
                number++;
            namedObject.Name = namedObject.Prefix + number;
        }
    }
}
