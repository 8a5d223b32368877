/*
 * Iron loss handling: fundamental-based, harmonics-based, user-defined, or none applied.
 */
namespace Renbevia.Data
{
    public enum JMAG_RT_IronLossType
    {
        FundamentalCurrentBaseIronLoss,
        HarmonicsCurrentBaseIronLoss,
        UserDefinedIronLoss,
        DoNotApplyIronLoss
    }
}
