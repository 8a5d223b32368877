/*
 * Chooses how DFT settings are given: by frequency step or by time range.
 */
namespace Renbevia.Data.Analysis;

public enum DFTSettingsMode
{
    FrequencyStep,
    TimeRange
}
