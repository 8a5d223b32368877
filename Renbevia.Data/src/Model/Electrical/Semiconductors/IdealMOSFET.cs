/*
 * Describes a three-pin switch drawn as a MOSFET symbol: a thermal device with one on-resistance
 * parameter, reported under the ControlledSwitchType model type. Outline points are written in
 * grid units on a 4×6 body and divided by the body size into fractions, while pins are placed in
 * grid units. The power pins sit at x = 2 on the top and bottom edges, and a control input sits on
 * the west edge at mid-height. The scopes are the default branch scopes plus one for the control
 * input value.
 */
using Renbevia.Data.Model.Electrical.Semiconductors;
using Renbevia.Data.Thermal;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Electrical.Semiconductors
{
    public class IdealMOSFET : ThermalDevice
    {
        public override string LibraryItemName
        {
            get => "MOSFET"; set { }
        }

        [Category("Resistance")]
        [DisplayName("Ron [Ohm]")]
        [Description("On-Resistance value, in Ohm")]
        [PropertyOrder(0)]
        [NotMapped]
        public DoubleParameter Ron { get; set; } = 0.0;
        
        public override string Prefix { get; set; } = "T";
        /// <summary>
        /// Drain, Source and Gate return Pins[0], Pins[1] and Pins[2] by position. The pins
        /// themselves are named P, N and In, so the accessor names and the pin names differ.
        /// </summary>
        public DevicePin Drain
        {
            get
            {
                return Pins[0];
            }
        }

        public DevicePin Source
        {
            get
            {
                return Pins[1];
            }
        }

        public DevicePin Gate
        {
            get
            {
                return Pins[2];
            }
        }
        public override ModelType ModelType => ModelType.ControlledSwitchType;

        public override IList<DevicePin> Pins { get; protected set; }
        public override IList<IDeviceShape> Shapes { get; protected set; }
        public override List<Scope> Scopes { get; set; }
        /// <summary>
        /// The losses pin is at grid point (4, 5) on the east edge and faces east.
        /// </summary>
        protected override PointI LossesPinLocation => (4, 5);
        protected override Direction LossesPinDirection => Direction.East;

        public IdealMOSFET() : base()
        {
            UnrotatedHeight = 6;
            UnrotatedWidth = 4;

            PointF p0D = new() { X = 0.75f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
            PointF p0S = new() { X = 0.75f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };
            PointF pc0_D = new() { X = 1f / UnrotatedWidth, Y = 1.5f / UnrotatedHeight };
            // The channel bar at x = 1 unit is drawn as three pieces, 1.5–2.25, 2.625–3.375 and
            // 3.75–4.5, which leaves gaps between them.
            PointF pc_DS1 = new() { X = 1f / UnrotatedWidth, Y = 2.25f / UnrotatedHeight };
            PointF pc_DS2 = new() { X = 1f / UnrotatedWidth, Y = 2.625f / UnrotatedHeight };
            PointF pc_GS1 = new() { X = 1f / UnrotatedWidth, Y = 3.375f / UnrotatedHeight };
            PointF pc_GS2 = new() { X = 1f / UnrotatedWidth, Y = 3.75f / UnrotatedHeight };
            PointF pc1_S = new() { X = 1f / UnrotatedWidth, Y = 4.5f / UnrotatedHeight };

            // The drain tap runs across at y = 1.875 from the bar to x = 2, then up to the drain
            // pin on the top edge.
            PointF pgD = new() { X = 1f / UnrotatedWidth, Y = 1.875f / UnrotatedHeight };
            PointF pc1_D = new() { X = 2f / UnrotatedWidth, Y = 1.875f / UnrotatedHeight };
            // pc1_C to pc2_C is the middle tap at y = 3. It turns down at x = 2 to y = 4.125,
            // where the lower tap and the lead from the bottom pin meet it.
            PointF pgC1 = new() { X = 0.75f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            PointF pc1_C = new() { X = 1f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            PointF pc2_C = new() { X = 2f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            PointF pc2_S = new() { X = 2f / UnrotatedWidth, Y = 4.125f / UnrotatedHeight };
            PointF pc3_S = new() { X = 1f / UnrotatedWidth, Y = 4.125f / UnrotatedHeight };
            PointF pgG = new() { X = 0f / UnrotatedWidth, Y = 3f / UnrotatedHeight };

            PointF pD = new() { X = 2f / UnrotatedWidth, Y = 0f / UnrotatedHeight };
            PointF pS = new() { X = 2f / UnrotatedWidth, Y = 6f / UnrotatedHeight };

            //Symbol
            PointF p3C = new() { X = 1.1f / UnrotatedWidth, Y = 3f / UnrotatedHeight };
            // The triangle runs from p3C at x = 1.1 back to a base at x = 1.4 spanning y 2.8–3.2,
            // so it sits on the middle tap and points at the bar.
            PointF p3CR1 = new() { X = 1.4f / UnrotatedWidth, Y = 2.8f / UnrotatedHeight };
            PointF p3CR2 = new() { X = 1.4f / UnrotatedWidth, Y = 3.2f / UnrotatedHeight };

            Shapes = new List<IDeviceShape>()
            {
                new DeviceSegmentShape(pgG, pgC1, this),

                new DeviceSegmentShape(p0D, p0S, this),

                new DeviceSegmentShape(pc0_D, pc_DS1, this),
                new DeviceSegmentShape(pc_DS2, pc_GS1, this),
                new DeviceSegmentShape(pc_GS2, pc1_S, this),

                new DeviceSegmentShape(pgD, pc1_D, this),
                new DeviceSegmentShape(pc1_D, pD, this),

                new DeviceSegmentShape(pc1_C, pc2_C, this),
                new DeviceSegmentShape(pc2_C, pc2_S, this),
                new DeviceSegmentShape(pc3_S, pc2_S, this),


                new DeviceSegmentShape(pS, pc2_S, this),

                new DeviceTextShape(new PointF(){ X = 0.8f, Y =0.5f }, 3, () => { return Name; }, this, 0.65f)
            };

            Pins = new List<DevicePin>()
            {
                new DevicePin(UnrotatedWidth/2, 0, SignalType.Electrical, "P", Direction.North, this),
                new DevicePin(UnrotatedWidth/2, UnrotatedHeight, SignalType.Electrical, "N", Direction.South, this),
                new DevicePin(0, UnrotatedHeight/2, SignalType.ControlIn, "In", Direction.West, this)
            };
            // The arrowhead is added after the list is built and kept in a local. Its fill then
            // copies the stroke color as it stands after SetColors, so that call has to come
            // first.
            DeviceTriangleShape triangle = new(p3C, p3CR1, p3CR2, this);
            Shapes.Add(triangle);
            SetColors(SignalType.Electrical);
            triangle.FillColor = triangle.StrokeColor;

            // BranchDeviceScopes supplies the base list, and the control-input scope is appended
            // before the list is assigned.
            List<Scope> scopes = Scope.BranchDeviceScopes();
            scopes.Add(new Scope("In", ScopeType.ControlInValue));
            Scopes = scopes;
        }
    }
}
