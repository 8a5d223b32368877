/*
 * Semiconductor kinds for thermal data: MOSFET, diode, IGBT, MOSFET with diode, or not supported.
 */
namespace Renbevia.Data
{
    public enum ThermalDataSemiconductorType
    {
        MosfetThermalDataSemiconductorType,
        DiodeThermalDataSemiconductorType,
        IGBTThermalDataSemiconductorType,
        MOSFETwithDiodeThermalDataSemiconductorType,
        NotSupportedSemiconductorType
    }
}
