using Renbevia.Data;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.Drawing;

// The AC sweep job and the registry name this class in Model.Control.Sources.
namespace Renbevia.Data.Model.Control.Sources
{
    /// <summary>
    /// Small-signal voltage perturbation of an AC sweep. It has no parameters of its own: the
    /// sweep test bench gives frequencies and amplitudes, and the job enables only the
    /// perturbation of its test bench ("Enabled").
    /// </summary>
    public class ACSweepPerturbation : Device
    {
        public override string LibraryItemName
        {
            get => "AC Sweep Perturbation";
            // The setter discards every assignment, so the library name always stays fixed.
            set { }
        }
        public override string Prefix { get; set; } = "PERT";

        public override ModelType ModelType
        {
            get
            {
                return ModelType.ACSweepPerturbationType;
            }
        }

        /// <summary>
        /// Same 4 by 8 box and sine symbol as the AC voltage source.
        /// </summary>
        public ACSweepPerturbation()
        {
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;

            Shapes = new List<IDeviceShape>
            {
                // Input 1
                new DeviceSegmentShape(0.5, 0.5, 0, 0.3, this),

                // Input 2
                new DeviceSegmentShape(0.5, 0.5, 0.7, 1, this),

                // Root ellipse
                new DeviceEllipseShape(0.5, 0.5, 0.4, 0.2, this),

                // Sine: first hump up, then down.
                new DeviceArcShape(0.32, 0.5,    0.5, 0.5,    0.09, 0.09 * UnrotatedWidth / UnrotatedHeight,    0,  ArcSegmentShape.Direction.ClockWise,    ArcSegmentShape.Size.Small, this),

                new DeviceArcShape(0.5, 0.5,    0.68, 0.5,    0.09, 0.09 * UnrotatedWidth / UnrotatedHeight,    0,  ArcSegmentShape.Direction.CounterClockWise,    ArcSegmentShape.Size.Small, this),

                new DeviceTextShape(new PointF {X=1.15f, Y=0.5f}, 3, () => Name + "\nAC Sweep", this, 0.65f)
            };

            // P must stay first and N second, because the P and N accessors read by index.
            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth / 2, 0,                     SignalType.Electrical, "P", Direction.North,   this),
                new DevicePin(UnrotatedWidth / 2, UnrotatedHeight, SignalType.Electrical, "N", Direction.South,    this)
            };

            SetColors(SignalType.Electrical);
            AddPositivePinFlag(new PointF(0.625f, 0.05f), SignalType.Electrical);

            // Branch voltage and current are the scope types an AC sweep accepts.
            Scopes = Scope.BranchDeviceScopes();
        }

        public DevicePin P => Pins[0];
        public DevicePin N => Pins[1];


        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }

        public override List<Scope> Scopes { get; set; }
    }
}
