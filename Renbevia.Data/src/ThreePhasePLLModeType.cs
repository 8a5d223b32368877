/*
 * Three-phase PLL variant: SRF or DDSRF.
 */
namespace Renbevia.Data
{
    public enum ThreePhasePLLModeType
    {
        SRF,

        DDSRF
    }
}
