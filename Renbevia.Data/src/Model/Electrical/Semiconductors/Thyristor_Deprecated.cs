/*
 * Describes a deprecated thyristor device with anode, cathode and control input pins. The
 * constructor reuses the diode symbol geometry in a 6 by 2 box and adds a gate lead running from
 * the triangle tip to the top edge. It places the three pins at the lead ends and labels the
 * symbol with its name. Anode, Cathode and In read Pins by index, so they rely on that order.
 */
using Renbevia.Data;
using System.Collections.Generic;
using System.Drawing;

namespace Renbevia.Data.Model.Electrical.Semiconductors
{
    /// <summary>
    /// Netlist for this device type: "XXXXXXXX Anode Cathode In Subcircuit"
    /// Thyristor (TSE type) Subcircuit 
    /// </summary>
    public class Thyristor_Deprecated : Device
    {
        /// <inheritdoc/>
        public override string LibraryItemName { get => "Thyristor"; set { } }

        /// <inheritdoc/>
        public override ModelType ModelType => ModelType.ThyristorType;

        /// <inheritdoc/>
        public override List<Scope> Scopes { get; set; }

        /// <summary>
        /// Anode pin
        /// </summary>
        public DevicePin Anode => Pins[0];

        /// <summary>
        /// Cathode pin
        /// </summary>
        public DevicePin Cathode => Pins[1];

        /// <summary>
        /// Control input pin
        /// </summary>
        public DevicePin In => Pins[2];

        /// <inheritdoc/>
        public override string Prefix { get; set; } = "T";

        /// <inheritdoc/>
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        /// <inheritdoc/>

        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        /// <inheritdoc/>
        public Thyristor_Deprecated()
        {
            Deprecated = true; 
            UnrotatedHeight = 2;
            UnrotatedWidth = 6;

            float l = 0.35f;
            float b = 0.8f;
            float h = 0.65f;
            // d1 is a float fraction of the width: 10f / 12 ≈ 0.833, which times the width of 6
            // gives x = 5, where the In pin sits.
            float d1 = 10f / 12;

            PointF A = new PointF() { X = 0, Y = 0.5f };
            PointF B = new PointF() { X = l, Y = 0.5f };
            PointF C = new PointF() { X = l, Y = 0.5f + b / 2 };
            PointF D = new PointF() { X = l, Y = 0.5f - b / 2 };
            PointF E = new PointF() { X = h, Y = 0.5f };
            PointF F = new PointF() { X = h, Y = 0.5f + b / 2 };
            PointF G = new PointF() { X = h, Y = 0.5f - b / 2 };
            PointF H = new PointF() { X = 1, Y = 0.5f };
            PointF I = new PointF(d1, 0);


            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(A, B, this),
                new DeviceSegmentShape(C, D, this),
                new DeviceSegmentShape(D, E, this),
                new DeviceSegmentShape(C, E, this),
                new DeviceSegmentShape(G, F, this), 
                new DeviceSegmentShape(E, H, this),
                new DeviceSegmentShape(E, I, this),
                new DeviceTextShape(new PointF() { X = 0.5f, Y = 1.2f }, 3, () => Name, this, 0.65f)                
            };
            Pins = new List<DevicePin>()
            {
                new DevicePin(0, UnrotatedHeight / 2, SignalType.Electrical, "Anode", Direction.West, this, 1),
                new DevicePin(UnrotatedWidth, UnrotatedHeight / 2, SignalType.Electrical, "Cathode", Direction.East, this, 1),
                new DevicePin(5,0, SignalType.ControlIn, "In", Direction.North, this, 1)
            };
            SetColors(SignalType.Electrical);
            // Starts with the branch-device scopes, where the other devices here start with an
            // empty list.
            Scopes = Scope.BranchDeviceScopes();
        }
    }

}
