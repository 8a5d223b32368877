/*
 * Thermal computation source: formula, lookup table, or both.
 */
namespace Renbevia.Data
{
    public enum ThermalComputationMethodType
    {
        FormulaComputationMethodType,

        LookUpTableComputationMethodType,

        FormulaAndLookUpTableComputationMethodType,
    }
}
