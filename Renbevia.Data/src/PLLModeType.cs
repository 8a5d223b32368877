/*
 * Single-phase PLL variant: enhanced or SOGI.
 */
namespace Renbevia.Data
{
    public enum PLLModeType
    {
        Enhanced,

        SOGI
    }
}
