/*
 * Holds one process-wide map from circuit Id to circuit definition, created lazily on first use of
 * Instance. Subcircuit adds each definition it is given, and a lookup by Id returns null instead
 * of throwing when the Id is absent.
 */
using System;
using System.Collections.Generic;

namespace Renbevia.Data
{
    public class SubcircuitDefinitionPool
    {
        private readonly Dictionary<Guid, Circuit> DefinitionPool;

        private static readonly Lazy<SubcircuitDefinitionPool> instance = new Lazy<SubcircuitDefinitionPool>(() => new SubcircuitDefinitionPool());

        internal static SubcircuitDefinitionPool Instance { get { return instance.Value; } }

        private SubcircuitDefinitionPool() 
        {
            DefinitionPool = new Dictionary<Guid, Circuit> { };
        }

        public void Add(Circuit circuit) {

            // Keyed by Id, so a second circuit with the same Id replaces the first.
            DefinitionPool[circuit.Id] = circuit;

        }

        public Circuit Get(Guid id)
        {
            if (DefinitionPool.TryGetValue(id, out var circuit))
            {
                return circuit;
            }
            else
            {
                return null;
            }
        }

        public bool ContainsID(Guid id)
        {
            return DefinitionPool.ContainsKey(id);
        }

        public static void Clear() => Instance.DefinitionPool.Clear();
    }
}
