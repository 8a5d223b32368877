/*
 * Selects AC copper loss handling, with explicit values 0 to 2.
 */
namespace Renbevia.Data
{
    public enum JMAG_RT_ACCopperLossType
    {
        GeometryBaseACCopperLoss = 0,
        UserDefinedACCopperLoss = 1,
        DoNotApplyACCopperLoss = 2,
    }
}
