using Renbevia.Data.Repository;
using Renbevia.Helper;

namespace Renbevia.Data
{
    /// <summary>
    /// Represents a collection of advanced parameters for configuring and analyzing electromagnetic and thermal
    /// properties of an electric machine in JMAG RT.
    /// </summary>
    /// <remarks>JMAGRT_AdvancedParameter encapsulates a wide range of settings related to iron and copper
    /// losses, skewing, correction factors, and geometric properties of stator and rotor components. It is designed to
    /// support detailed simulation and optimization workflows in electric machine design, enabling precise control over
    /// physical and material characteristics. All numeric properties use the DoubleParameter type, and integer-valued
    /// properties use IntParameter, ensuring compatibility with parameter management and serialization systems.</remarks>
    public class JMAGRT_AdvancedParameter : BindableBase
    {
        /// <summary>
        /// Plain bools with SetProperty raise change notices; the parameters declared as
        /// auto-properties below raise none when they are replaced.
        /// </summary>
        private bool _useFilterInductance;

        private bool _useCorrectionFactor;

        /// <summary>
        /// The default ACCopperLossType is 2; the NoSkew variant uses the same default, so keep the
        /// two in step.
        /// </summary>
        private IntParameter _accopperLossType = 2;

        /// <summary>
        /// Private and never read here; RotorSkewSteps is the value exposed publicly.
        /// </summary>
        private IntParameter RotorSkewStepNum = 0;

        /// <summary>
        /// The backing field is declared at the end of the class with a default of 3; field
        /// initializers still run before any constructor code, so the order of declaration does not
        /// matter.
        /// </summary>
        public IntParameter IronLossType
        {
            get => _ironLossType;
            set => SetProperty(ref _ironLossType, value);
        }

        public bool UseFilterInductance
        {
            get => _useFilterInductance;
            set => SetProperty(ref _useFilterInductance, value);
        }

        /// <summary>
        /// The text "1.0u" is interpreted by DoubleParameter's unit-suffix parsing, not stored as a
        /// literal number.
        /// </summary>
        public DoubleParameter FilterInductanceValue { get; set; } = "1.0u";

        public IntParameter ACCopperLossType
        {
            get => _accopperLossType;
            set => SetProperty(ref _accopperLossType, value);
        }

        public DoubleParameter NumCoilsInSlotHeight { get; set; } = 5;

        public DoubleParameter NumCoilsInSlotWidth { get; set; } = 1;

        public DoubleParameter NumSlotsPerPhase { get; set; } = 16;

        public DoubleParameter SlotWidth { get; set; } = 0.0055;

        public IntParameter ConductorSectionType
        {
            get => _conductorSectionType;
            set => SetProperty(ref _conductorSectionType, value);
        }

        public DoubleParameter CoilWidth { get; set; } = 0.0045;

        public DoubleParameter CoilHeight { get; set; } = 0.0035;

        public DoubleParameter StackLength { get; set; } = 0.2;

        /// <summary>
        /// Given in SI units of S/m, matching the metre lengths of SlotWidth, CoilWidth and
        /// StackLength.
        /// </summary>
        public DoubleParameter Conductivity { get; set; } = 59770000;

        public IntParameter RotorSkewType
        {
            get => _rotorSkew;
            set => SetProperty(ref _rotorSkew, value);
        }

        public IntParameter StatorSkewType
        {
            get => _statorSkew;
            set => SetProperty(ref _statorSkew, value);
        }

        public bool UseCorrectionFactors
        {
            get => _useCorrectionFactor;
            set => SetProperty(ref _useCorrectionFactor, value);
        }

        public DoubleParameter CoefInd { get; set; } = 1;

        public DoubleParameter CoefFlux { get; set; } = 1;

        public DoubleParameter CoefTorque { get; set; } = 1;

        public DoubleParameter CoefMag { get; set; } = 1;

        public DoubleParameter CoefMat { get; set; } = 1;

        public DoubleParameter TurnCorr1 { get; set; } = 1;

        public DoubleParameter TurnCorr2 { get; set; } = 1;

        public DoubleParameter RotorSkewAngle { get; set; } = "0.0";
        
        public DoubleParameter StatorSkewAngle { get; set; } = "0.0";

        /// <summary>
        /// Skew steps are written as text, unlike the integer defaults used for the other
        /// IntParameters; both forms pass through the same implicit conversions.
        /// </summary>
        public IntParameter RotorSkewSteps { get; set; } = "0";
        
        public IntParameter StatorSkewSteps { get; set; } = "0";

        public IntParameter InterpolationType { get; set; } = 0;

        public IntParameter TemperatureCorrection { get; set; } = 0;

        private IntParameter _ironLossType = 3;

        private IntParameter _conductorSectionType = 0;

        private IntParameter _rotorSkew = 0;

        private IntParameter _statorSkew = 0;
    }
}
