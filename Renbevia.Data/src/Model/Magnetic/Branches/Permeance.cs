/*
 * Describes a two-terminal magnetic branch defined by a permeance value and an initial MMF. The
 * constructor draws a 6 by 2 symbol of two leads and two parallel plates, places a magnetic pin at
 * each end, marks P as the positive side and attaches the standard magnetic branch scopes.
 * GetParameters returns the value and the initial MMF, which are backed by the two fields at the
 * end of the class.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Renbevia.Data.Drawing;

namespace Renbevia.Data.Model.Magnetic.Branches
{
    public partial class Permeance : Device
    {
        public override string LibraryItemName 
        {
            get { return "Permeance"; }
            set {}
        }

        /// <summary>
        /// It reports the capacitor model type rather than a magnetic-specific one.
        /// </summary>
        public override ModelType ModelType => ModelType.CapacitorType;

        public override List<Scope> Scopes { get; set; }
        
        protected override List<ParameterBase> GetParameters()
        {
            // The value comes first, then the initial MMF.
            return [
                Value, MMFinit
            ];
        }

        #region Pins

        public DevicePin P => Pins[0];

        public DevicePin N => Pins[1];

        public override string Prefix { get; set; } = "P";

        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

        #endregion

        #region Appearance

        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        #endregion

        public Permeance()
        {
            // Appearance
            UnrotatedHeight = 2;
            // The sizes are set before the pins, so N lands at x = 6. Both pins sit at y 1, half
            // of the 2-unit height, matching the leads drawn at the 0.5 fraction.
            UnrotatedWidth = 6;
            // The leads stop at x 0.4 and resume at 0.6, and the two plates stand at those x
            // values across the full height.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0.0, 0.4, 0.5, 0.5, this),
                new DeviceSegmentShape(0.6, 1, 0.5, 0.5, this),
                new DeviceSegmentShape(0.4, 0.4, 0.0, 1, this),
                new DeviceSegmentShape(0.6, 0.6, 0.0, 1, this),
            };

            // Pins
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, 1, SignalType.Magnetic, "P", Direction.West, this, 1),
                new DevicePin(UnrotatedWidth, 1, SignalType.Magnetic, "N", Direction.East, this, 1)
            };

            //Parameters
            Name.set_display_attributes(true, 2, -1, 2, 1);
            Value.set_display_attributes(true, 2, 2, 2, 1, "H");
            MMFinit.set_display_attributes(false, 1, 3, 4, 1, "A-Turn");
            
            SetColors(SignalType.Magnetic);
            // The flag sits at the body fraction (0.05, 0.25), above the P lead near the left end.
            AddPositivePinFlag(new PointF(0.05f, 0.25f), SignalType.Magnetic);

            //Scopes
            Scopes = Scope.BranchMagneticDeviceScopes();
        }

        /// <summary>
        /// The initial MMF defaults to zero A-Turn.
        /// </summary>
        [Category("Initial Conditions")]
        [property: DisplayName("Initial MMF [A-Turn]")]
        [Description("Initial MMF, in A-Turn")]
        [ObservableParameter]
        private DoubleParameter mMFinit = (DoubleParameter)0;

        /// <summary>
        /// The default permeance is 200e-6 H, that is, 200 µH.
        /// </summary>
        [Category("Permeance")]
        [property: DisplayName("Value [H]")]
        [Description("Permeance value, in H")]
        [ObservableParameter]
        private DoubleParameter value = (DoubleParameter) 200e-6;

    }
}
