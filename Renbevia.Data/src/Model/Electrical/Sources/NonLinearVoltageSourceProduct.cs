/*
 * Defines a schematic device for a nonlinear voltage source. Its symbol is a diamond marked X with
 * six electrical pins: an output pair at the top and bottom, and input pairs on the left and right
 * sides. The constructor builds the drawing shapes, pins, display settings and scopes in
 * unit-square coordinates for an 8 by 4 body. The one gain parameter keeps a single
 * PropertyChanged subscription on its current object, so edits to its user value are raised as a
 * change to Gain.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

namespace Renbevia.Data.Model.Electrical.Sources
{

    public class NonLinearVoltageSourceProduct : Device
    {
        public override string LibraryItemName { get => "Nonlinear Voltage Source (Product)"; set { } }

        public override ModelType ModelType => ModelType.NonLinearVoltageSourceProductType;

        protected override List<ParameterBase> GetParameters()
        {
            // Reading through the Gain property rather than the field also attaches the change
            // handler if it is not yet attached.
            return new List<ParameterBase>() { Gain };
        }


        /// <summary>
        /// These accessors index into the pin list built in the constructor, so reordering that
        /// list changes them. P is the top pin and N the bottom pin, P1 and N1 are the upper and
        /// lower left pins, and P2 and N2 are the upper and lower right pins.
        /// </summary>
        public Pin P => Pins[0];
        public Pin N => Pins[2];
        public DevicePin P1 => Pins[1];
        public Pin N1 => Pins[3];
        public Pin P2 => Pins[4];
        public Pin N2 => Pins[5];

        public override string Prefix { get; set; } = "NLVSP";

        public override IList<DevicePin> Pins { get; protected set; } = [];

        public override IList<IDeviceShape> Shapes { get; protected set; } = [];
        public override List<Scope> Scopes { get; set; } = [];

        [ObservableParameter]
        private DoubleParameter gain = 1;

        /// <summary>
        /// Records whether OnGainParameterChanged is attached to the current gain object, so the
        /// getter attaches it only once.
        /// </summary>
        private bool gainSubscribed;

        public NonLinearVoltageSourceProduct()
        {
            // Set these before building Pins, because pin positions are computed from them. For
            // example, the upper side pins sit at 8/4 = 2 and the lower ones at 3*8/4 = 6.
            UnrotatedHeight = 8;
            UnrotatedWidth = 4;

            // Coordinates are fractions of the body. The diamond spans x 0 to 1 and y 0.125 to
            // 0.875, and leads A–E and C–F reach the top and bottom edges. Stubs run a third of
            // the width inward from each side edge at y 0.25 and 0.75, which are the heights of
            // the side pins.
            var pointA = new PointF(0.50f, 0.125f);
            var pointB = new PointF(1f, 0.5f);
            var pointC = new PointF(0.50f, 0.875f);
            var pointD = new PointF(0, 0.5f);
            var pointE = new PointF(0.50f, 0f);
            var pointF = new PointF(0.50f, 1f);
            var pointG = new PointF(0, 0.25f);
            var pointH = new PointF(0.33333334f, 0.25f);
            var pointI = new PointF(0, 0.75f);
            var pointJ = new PointF(0.33333334f, 0.75f);
            var pointK = new PointF(1, 0.25f);
            var pointL = new PointF(0.6666667f, 0.25f);
            var pointM = new PointF(1, 0.75f);
            var pointN = new PointF(0.6666667f, 0.75f);

            Shapes = new List<IDeviceShape>()
            {
                // Draw Diamond
                new DeviceSegmentShape(pointA, pointB, this),
                new DeviceSegmentShape(pointB, pointC, this),
                new DeviceSegmentShape(pointC, pointD, this),
                new DeviceSegmentShape(pointD, pointA, this),

                // Draw Lines
                new DeviceSegmentShape(pointA, pointE, this),
                new DeviceSegmentShape(pointC, pointF, this),
                new DeviceSegmentShape(pointG, pointH, this),
                new DeviceSegmentShape(pointI, pointJ, this),
                new DeviceSegmentShape(pointK, pointL, this),
                new DeviceSegmentShape(pointM, pointN, this),

                new DeviceTextShape(new PointF {X = 0.5f, Y = 0.25f}, 3 , "+", this, 0.65f),
                new DeviceTextShape(new PointF {X =0.5f, Y = 0.75f}, 3, "-", this, 0.65f),

                new DeviceTextShape(new PointF {X = 0.2f, Y = 0.1875f}, 3, "1+", this, 0.65f),
                new DeviceTextShape(new PointF {X = 0.2f, Y = 0.8125f}, 3, "1-", this, 0.65f),

                new DeviceTextShape(new PointF {X = 0.8f, Y = 0.1875f}, 3, "2+", this, 0.65f),
                new DeviceTextShape(new PointF {X = 0.8f, Y = 0.8125f}, 3, "2-", this, 0.65f),

                new DeviceTextShape(new PointF {X = 0.50f, Y = 0.50f }, 5, "X", this, 0.65f),
            };

            Pins = new List<DevicePin>
            {
                new DevicePin(UnrotatedWidth/2, 0, SignalType.Electrical, "M", Direction.North, this),
                new DevicePin(0, UnrotatedHeight/4, SignalType.Electrical, "K", Direction.West, this),

                new DevicePin(UnrotatedWidth/2, UnrotatedHeight, SignalType.Electrical, "N", Direction.South, this),
                new DevicePin(0, 3 * UnrotatedHeight/4, SignalType.Electrical, "L", Direction.West, this),

                new DevicePin(UnrotatedWidth, UnrotatedHeight/4, SignalType.Electrical, "O", Direction.East, this),
                new DevicePin(UnrotatedWidth, 3* UnrotatedHeight/4, SignalType.Electrical, "P", Direction.East, this),

            };

            SetColors(SignalType.Electrical);

            Name.set_display_attributes(true, 4, 3, 2, 2);
            // This call reads Gain, so the subscription is made during construction.
            Gain.set_display_attributes(false, 2, 2, 2, 1);


            // Source voltage and source current share index 1, while the two input voltages use 0
            // and 2.
            Scopes = [
                new Scope("Input Voltage 1", ScopeType.BranchVoltage, false, 0),
                new Scope("Input Voltage 2", ScopeType.BranchVoltage, false, 2),
                new Scope("Source Voltage", ScopeType.BranchVoltage, false, 1),
                new Scope("Source Current", ScopeType.BranchCurrent, false, 1),

                ];

        }


        #region Parameters
        [Category("General"), DisplayName("Gain"), Description("Gain")]
        public DoubleParameter Gain
        {
            get
            {
                // The subscription is made lazily here because the field initializer cannot attach
                // an instance handler.
                if (!gainSubscribed && gain is not null)
                {
                    gain.PropertyChanged += OnGainParameterChanged;
                    gainSubscribed = true;
                }
                return gain;
            }
            set
            {
                // Assigning the same or an equal parameter returns early, without raising a change
                // or subscribing again.
                if (EqualityComparer<DoubleParameter>.Default.Equals(gain, value))
                    return;

                // Detach from the old object so its later edits no longer raise Gain. Assigning
                // null leaves gainSubscribed false until a non-null value is set.
                if (gain is not null)
                {
                    gain.PropertyChanged -= OnGainParameterChanged;
                    gainSubscribed = false;
                }
                gain = value;
                if (value is not null)
                {
                    value.PropertyChanged += OnGainParameterChanged;
                    gainSubscribed = true;
                }
                OnPropertyChanged("Gain");
            }
        }

        private void OnGainParameterChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only UserValue edits are forwarded, raised again as Gain so listeners on the device
            // see them. Other property names are ignored.
            if (e.PropertyName == "UserValue")
                OnPropertyChanged("Gain");
        }

    }
    #endregion
}
