/*
 * Defines a single-terminal voltage meter symbol: a circled V with one lead to pin P. The
 * constructor sizes a 4 by 2 footprint, draws the lead and circle, and places P at the end of the
 * lead. It then colors the shapes as electrical and gives the device one branch-voltage scope.
 */
using System.Collections.Generic;
using System.Drawing;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Electrical.Probes
{
	/// <summary>
	/// Voltage Meter.
	/// </summary>
	public class VoltageMeter : Device
	{
		public override string LibraryItemName { get => "Voltage Meter"; set { } }
		public override ModelType ModelType => Data.ModelType.VoltageProbeType;
		public override string Prefix { get; set; } = "V";
		public override IList<DevicePin> Pins { get; protected set; }
		public override IList<IDeviceShape> Shapes { get; protected set; }
		public DevicePin P => Pins[0];
		public override List<Scope> Scopes { get; set; }

		public VoltageMeter() : base()
		{
			UnrotatedHeight = 2;
			UnrotatedWidth = 4;

			// w2 = 0.25 for the 4 by 2 footprint, so both radii are 0.5 units.
			double w2 = 0.125 * UnrotatedWidth / UnrotatedHeight;

			// There is only the left lead, ending at 6/16, the circle's left edge.
			Shapes = new List<IDeviceShape>
				{
						new DeviceSegmentShape (0, 6.0 / 16, 0.5, 0.5, this),
						new DeviceEllipseShape   (0.5, 0.5, 0.125, w2, this),
						new DeviceTextShape    ((0.5, 0.5), 2  , "V", this),
						new DeviceTextShape    (new PointF {X =0.5f, Y = -0.1f}, 3 , ()=>Name, this) 
				};

			Pins = new List<DevicePin>
				{
						new DevicePin ( 0 				 ,    1 ,Data.SignalType.Electrical , "P"  , Direction.West , this),
				};

			SetColors(Data.SignalType.Electrical);
			// The list is built directly, so Voltage is the only scope and the base branch scopes
			// are not included.
			Scopes = new List<Scope>
			{
				new Scope("Voltage", ScopeType.BranchVoltage, true)
			};
		}
	}
}
