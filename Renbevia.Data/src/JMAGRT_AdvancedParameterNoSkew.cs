/*
 * Holds JMAG RT loss, correction and interpolation settings. It has the same defaults as the
 * matching members of JMAGRT_AdvancedParameter, but none of that class's skew, filter or winding
 * geometry members.
 */
using Renbevia.Data.Repository;
using Renbevia.Helper;

namespace Renbevia.Data
{
    public class JMAGRT_AdvancedParameterNoSkew : BindableBase
    {
        /// <summary>
        /// Only this property and UseCorrectionFactors set their value through SetProperty. The
        /// auto-properties, ACCopperLossType included, change without any notification raised by
        /// this class.
        /// </summary>
        public IntParameter IronLossType
        {
            get => _ironLossType;
            set => SetProperty(ref _ironLossType, value);
        }

        public IntParameter ACCopperLossType { get; set; } = 2;

        public DoubleParameter CoefInd { get; set; } = 1;

        public DoubleParameter CoefFlux { get; set; } = 1;

        public DoubleParameter CoefTorque { get; set; } = 1;

        public DoubleParameter CoefMag { get; set; } = 1;

        public DoubleParameter CoefMat { get; set; } = 1;

        public DoubleParameter TurnCorr1 { get; set; } = 1;

        public DoubleParameter TurnCorr2 { get; set; } = 1;

        public bool UseCorrectionFactors
        {
            get => _useCorrectionFactor;
            set => SetProperty(ref _useCorrectionFactor, value);
        }

        public IntParameter InterpolationType { get; set; } = 0;

        public IntParameter TemperatureCorrection { get; set; } = 0;

        private bool _useCorrectionFactor;

        /// <summary>
        /// Defaults to 3 through IntParameter's implicit conversion from int.
        /// </summary>
        private IntParameter _ironLossType = 3;
    }
}
