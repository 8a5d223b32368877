/*
 * Skew choices: none, linear, V-shaped or stepped.
 */
namespace Renbevia.Data
{
    public enum JMAG_RT_SkewType
    {
        NoSkew,
        LinearSkew,

        VSkew,
        StepSkew
    }
}
