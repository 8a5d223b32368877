namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// Class containing the default constants for the transient analysis.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Scope key value for the time signal is 7a9726dd-4390-403c-98c6-e1cb8f9d5f9d
        /// </summary>
        public const string TransientAnalysis_TimeScopeGuid = "7a9726dd-4390-403c-98c6-e1cb8f9d5f9d";

        /// <summary>
        /// Scope key value for the frequency signal is dc7c58e4-6548-479b-9cf2-f6ea99cb7c9e
        /// </summary>
        public const string ACSweep_FrequencyScopeGuid = "dc7c58e4-6548-479b-9cf2-f6ea99cb7c9e";

        /// <summary>
        /// Fixed time step value (in seconds): 1e-6 (micro-second)
        /// </summary>
        public const double TransientAnalysis_DefaultBaseTimeStep = 1e-6;

        /// <summary>
        /// Simulation end time (in seconds): 0.05 (5e-2 = 50 milli-seconds)
        /// </summary>
        public const double TransientAnalysis_DefaultEndTime = 50e-3;

        /// <summary>
        /// Fixes time steps to the defautl value when set to true. Time steps are updated according to change rate in output voltages and currents when set to false.
        /// </summary>
        public const bool TransientAnalysis_FixedTimeStep = false;

        /// <summary>
        /// The analysis will stop at the moment circuit behaviour is at a steady state when true.
        /// </summary>
        public const bool TransientAnalysis_StopAtSteadyState = false;
    }
}
