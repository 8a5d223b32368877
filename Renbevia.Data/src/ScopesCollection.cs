/*
 * A list of Scope items pre-filled from the given scopes.
 */
using System.Collections.Generic;

namespace Renbevia.Data
{
    public class ScopesCollection : List<Scope>
    {
        public ScopesCollection(IList<Scope> scopes)
        {
            AddRange(scopes);
        }
    }
}
