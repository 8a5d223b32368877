/*
 * Log categories with explicit values 1 to 7, so none equals 0.
 */
namespace Renbevia.Data
{
    public enum LogType
    {
        SolverLog = 1,
        SSDLog = 2,
        NDETELog = 3,
        MatrixLog = 4,
        CircuitLog = 5,
        Stat = 6,
        APILog = 7
    }
}
