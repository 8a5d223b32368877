/*
 * Collects validation errors and warnings; only errors make HasErrors true, warnings never do.
 */
using System.Collections.Generic;

namespace Renbevia.Data
{
    public sealed class SubcircuitSymbolValidationResult
    {
        public List<string> Errors { get; } = new();
        public List<string> Warnings { get; } = new();

        public bool HasErrors => Errors.Count > 0;
    }
}
