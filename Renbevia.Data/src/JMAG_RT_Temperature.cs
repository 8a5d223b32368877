/*
 * Temperature correction switch with explicit values 0 (off) and 1 (on).
 */
namespace Renbevia.Data
{
    public enum JMAG_RT_Temperature
    {
        TemperatureCorrectionOff = 0,
        TemperatureCorrectionOn = 1
    }
}
