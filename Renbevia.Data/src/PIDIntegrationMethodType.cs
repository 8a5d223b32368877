/*
 * PID integrator anti-windup choice: none, conditional integration, or back-calculation.
 */
namespace Renbevia.Data
{
    public enum PIDIntegrationMethodType

    {
        NoAntiWindup,

        ConditionalIntegration,

        BackCalculation
    }
}
