/*
 * Defines an unsafe callback that returns a Status along with a raw double pointer and a size.
 */
namespace Renbevia.Data.Analysis
{
    public unsafe delegate Status GetTimeDataDelegate(out double* data, out int size);
}
