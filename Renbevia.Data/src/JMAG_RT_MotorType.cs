/*
 * Motor kinds with explicit numeric codes starting at 10000. Each value stays fixed no matter how
 * the members are ordered.
 */
namespace Renbevia.Data
{
    public enum JMAG_RT_MotorType
    {
        PMSM_3PHASE = 10000,

        STEP = 10003,
        SOLENOID = 10004,
        LSM = 10005,
        IM = 10006,
        WFSM = 10007,
        GENERIC = 10008,
        PMSM_6PHASE = 10009,
        SRM_3PHASE = 10010,
        SRM_4PHASE = 10011,
        SRM_5PHASE = 10012,
        SYNRM_3PHASE = 10020,
        SYNRM_6PHASE = 10021
    }
}
