/*
 * Contract for copying a range of doubles into an array and reporting the logical count.
 */
namespace Renbevia.Data.Analysis;

public interface IBulkCopyReadOnlyDoubleList
{
    int CopyRangeTo(int sourceIndex, double[] destination, int destinationIndex, int count);

    int GetLogicalCount();
}
