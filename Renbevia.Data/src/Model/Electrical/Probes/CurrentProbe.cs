/*
 * Defines the current probe symbol: a circled A in series between pins P and N, with an Out
 * control pin below. The constructor sizes a 4 by 2 footprint, draws leads around a circle and
 * places pins at the ends of the leads. It then colors the shapes, adds a positive-pin flag and
 * extends the base branch scopes with an Out scope.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Electrical.Probes
{
        /// <summary>
        /// Current Probe.
        /// </summary>
        public class CurrentProbe : Device
        {
            public override string LibraryItemName { get => "Current Probe"; set { } }
            public override ModelType ModelType => ModelType.CurrentProbeType;
            [Category("Gain")]
            [DisplayName("Gain")]
            [Description("Out = Gain * I")]
            [NotMapped]
            public DoubleParameter Gain { get; set; } = 1.0;

            public override IList<DevicePin> Pins { get; protected set; }
            public override IList<IDeviceShape> Shapes { get; protected set; }

            public DevicePin P => Pins[0];
            public DevicePin N => Pins[1];
            public DevicePin Out => Pins[2];
            public override string Prefix { get; set; } = "CP";
            public override List<Scope> Scopes { get; set; }

		public CurrentProbe() : base()
			{
				UnrotatedHeight = 2;
				UnrotatedWidth = 4;

				// Scales the vertical radius by the aspect ratio so the ellipse is drawn round: w2
				// = 0.125 * 4 / 2 = 0.25, giving 0.125 * 4 = 0.5 and 0.25 * 2 = 0.5 units.
				double w2 = 0.125 * UnrotatedWidth / UnrotatedHeight;

				// The leads stop at 6/16 and 10/16, which is 0.5 ± 0.125, the circle's horizontal
				// edges. The vertical lead runs from 1 - w2 = 0.75, the circle's bottom, to the
				// bottom edge.
				Shapes = new List<IDeviceShape>
				{
						new DeviceSegmentShape (0, 6.0 / 16, 0.5, 0.5, this),
						new DeviceSegmentShape (10.0 / 16, 1, 0.5, 0.5, this),
						new DeviceSegmentShape (0.5, 0.5, 1 - w2, 1, this),
						new DeviceEllipseShape   (0.5, 0.5, 0.125, w2, this),
						new DeviceTextShape    ((0.5, 0.5), 2  , "A", this),
						new DeviceTextShape    (new PointF {X =0.5f, Y = -0.1f}, 3  , ()=>Name, this) 
				};

				// P and N at y = 1 of height 2 sit on the lead line at fraction 0.5, and Out at
				// (2, 2) meets the end of the vertical lead. The P, N and Out accessors rely on
				// this order.
				Pins = new List<DevicePin>
				{
						new DevicePin ( 0 				 ,    1 ,SignalType.Electrical , "P"  , Direction.West , this),
						new DevicePin ( UnrotatedWidth   ,    1 ,SignalType.Electrical , "N"  , Direction.East , this),
						new DevicePin ( 2                ,    UnrotatedHeight ,SignalType.ControlOut, "Out", Direction.South, this),
				};

				SetColors(Data.SignalType.Electrical);
				// Coming after the general coloring, this makes the vertical lead alone take the
				// control color.
				Shapes[2].SetColors(Data.SignalType.ControlOut);

				AddPositivePinFlag(new PointF(0.05f, 0.25f), Data.SignalType.Electrical);

				// The returned list is extended rather than replaced, so the probe offers the base
				// branch scopes plus its Out value.
				List<Scope> scopes = Data.Scope.BranchDeviceScopes();
				scopes.Add(new Data.Scope("Out", ScopeType.ControlOutValue, false, 0));

				Scopes = scopes;
			}
	}
}
