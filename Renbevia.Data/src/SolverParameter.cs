/*
 * Identifies solver settings by explicit integer values 0 to 17. They cover time step, end time,
 * base frequency, AC sweep ranges and options, point counts and save or compress options. Explicit
 * values keep each code fixed regardless of member order.
 */
namespace Renbevia.Data
{
    public enum SolverParameter
    {
        baseTimeStepParameter = 0,
        endTimeParameter = 1,
        baseFrequencyParameter = 2,
        ACSweepFminParameter = 3,
        ACSweepFmaxParameter = 4,
        ACSweepVminParameter = 5,
        ACSweepVmaxParameter = 6,
        ACSweepBaseSwitchingFrequency = 7,
        fixedTimeStepParameter = 8,
        stopAtSteadyStateParameter = 9,
        IntegrationMethodParameter = 10,
        ACSweepNumberOfPointsParameter = 11,
        ACSweepSweepTypeParameter = 12,
        NumberOfPointsToSimulateParameter = 13,
        NumberOfBasePeriodsSavedParameter = 14,
        SaveInitialPointParameter = 15,
        CompressScopesParameter = 16,
        ACSweepIntermediatePointsParameter = 17
    }
}
