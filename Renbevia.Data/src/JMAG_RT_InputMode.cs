/*
 * Input modes with explicit numbering starting at 1 rather than 0.
 */
namespace Renbevia.Data
{
    public enum JMAG_RT_InputMode
    {
        VoltageInputMode = 1,
        CurrentInputMode,
        EffMapMode
    }
}
