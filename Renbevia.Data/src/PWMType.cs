/*
 * PWM modulation schemes, from sinusoidal to space vector modulation.
 */
namespace Renbevia.Data
{
    public enum PWMType
    {
        SPWM,

        MINMAX,

        DPWM1,

        DPWMMIN,

        DPWMMAX,

        THIPWM,

        SVM
    }
}
