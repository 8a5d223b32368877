/*
 * Exception built from a subcircuit definition's Guid, which goes into the message and is also
 * kept in DefinitionId.
 */
namespace Renbevia.Data.Repository;

using System;

public sealed class SubcircuitDefinitionNotFoundException : Exception
{
    public SubcircuitDefinitionNotFoundException(Guid definitionId)
        : base($"subcircuit definition not found: {definitionId}")
    {
        DefinitionId = definitionId;
    }

    public Guid DefinitionId { get; }
}
