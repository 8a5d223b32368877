/*
 * Chooses whether CSV data is written as one column or several.
 */
namespace Renbevia.Data.Analysis;

public enum CSVFormat
{
    OneColumn,
    MultiColumn
}
