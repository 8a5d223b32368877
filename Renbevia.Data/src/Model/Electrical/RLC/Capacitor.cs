/*
 * Defines a two-pin capacitor device with a capacitance and an initial voltage, and builds its
 * drawing and pins in the constructor. The text shape's lambda reads Name and Value each time it
 * is evaluated, so the label follows later edits. P and N index into Pins, so they rely on the
 * constructor's pin order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Electrical.RLC
{
    /// <summary>
    /// Models an ideal capacitor.
    /// i = C * dv/dt
    /// </summary>
    public class Capacitor : Device
    {
        /// <summary>
        /// Default Library Item Name
        /// </summary>
        public override string LibraryItemName { get => "Capacitor"; set { } }

        /// <summary>
        /// Model Type
        /// </summary>
        public override ModelType ModelType { get => ModelType.CapacitorType; }

        /// <summary>
        /// Collection of Capacitor Pins
        /// </summary>
        public override IList<DevicePin> Pins { get; protected set; }

        /// <summary>
        /// Shapes of the Capacitor
        /// </summary>
        public override IList<IDeviceShape> Shapes { get; protected set; }

        /// <summary>
        /// Scopes of the Capacitor
        /// </summary>
        public override List<Scope> Scopes { get; set; }

        /// <summary>
        /// Positive Pin
        /// </summary>
        public DevicePin P => Pins[0];

        /// <summary>
        /// Negative Pin
        /// </summary>
        public DevicePin N => Pins[1];
        #region Attributes
        /// <summary>
        /// Library Item name prefix
        /// </summary>
        [NotMapped]
        public override string Prefix { get; set; } = "C";

        /// <summary>
        /// The default is 1e-6 F, and NotMapped keeps this parameter out of entity mapping.
        /// </summary>
        [NotMapped]
        [Category("Capacitance")]
        [DisplayName("Value [F]")]
        [Description("Capacitance value, in F")]
        public DoubleParameter Value { get; set; } = 1e-6;

        /// <summary>
        /// The voltage across the pins at the start, which defaults to 0 V.
        /// </summary>
        [NotMapped]
        [Category("Initial Conditions")]
        [DisplayName("Initial Voltage [V]")]
        [Description("Initial Capacitor Voltage, in V")]
        public DoubleParameter Vinit { get; set; } = 0.0;

        #endregion
        #region Constructor

        public Capacitor()
        {
            // Set before Pins is built, because the N pin's left position reads UnrotatedWidth.
            UnrotatedHeight = 2;
            UnrotatedWidth = 6;

            // The first two segments are the leads, meeting at mid-height, and the next two are
            // the plates at 0.4 and 0.6, which leaves a 0.2 gap.
            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(0, 0.4,0.5,0.5,this),
                new DeviceSegmentShape(0.6,1,0.5,0.5,this),
                new DeviceSegmentShape(0.4,0.4,0,1,this),
                new DeviceSegmentShape(0.6,0.6,0,1,this),

                new DeviceTextShape(new PointF{X=0.5f,Y=1.7f},3,() => this.Name+"\n"+Value+"F",this,0.65f)
            };

            // Order matters: index 0 is P at (0, 1) and index 1 is N at (6, 1), both at half the
            // height of 2.
            Pins = new List<DevicePin>()
            {
                new DevicePin(left: 0, top: 1, type: SignalType.Electrical, name: "P", direction: Direction.West, device: this, size: 1),
                new DevicePin(left: UnrotatedWidth, top: 1, type: SignalType.Electrical, name: "N", direction: Direction.East, device: this, size: 1)
            };
            SetColors(SignalType.Electrical);

            // Places the positive marker near the left, P, end.
            AddPositivePinFlag(new PointF(0.05f, 0.25f), SignalType.Electrical);
            // Uses the scope set shared by branch devices.
            Scopes = Scope.BranchDeviceScopes();
        }


        #endregion
    }
}
