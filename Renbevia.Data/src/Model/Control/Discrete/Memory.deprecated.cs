/*
 * Defines a two-pin control device listed as "Memory". It has a west input, an east output and an
 * "Initial Value" parameter, and it is drawn as a box holding a circular-arrow symbol with its
 * name above. The constructor sets the size first because pin positions are computed from it, then
 * builds the shapes, pins, colors and one scope per pin.
 */
using Renbevia.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;


namespace Renbevia.Data.Model.Control.Discrete
{
	public class Memory : Device
	{
		public override string LibraryItemName { get => "Memory"; set{} }
		public override Renbevia.Data.ModelType ModelType => Renbevia.Data.ModelType.ControlMemoryType;

		public override IList<DevicePin> Pins { get; protected set; }

		public override IList<IDeviceShape> Shapes { get; protected set; }

		public override string Prefix { get; set; } = "MEM";

		public override List<Scope> Scopes { get; set; }

		/// <summary>
		/// Both accessors index Pins by constructor order, so index 0 must stay the west input and
		/// index 1 the east output.
		/// </summary>
		public DevicePin In => Pins[0];
		public DevicePin Out => Pins[1];

		/// <summary>
		/// NotMapped leaves this parameter out of the data-annotation database mapping, and it
		/// defaults to 0.
		/// </summary>
		[Category("General"), DisplayName("Initial Value"), Description("Value at t =0"), NotMapped]
		public DoubleParameter InitialValue { get;set; } = 0;

		public Memory()
		{
			UnrotatedHeight = 4;
			UnrotatedWidth = 4;
			Shapes = new List<IDeviceShape>()
			{
				new DeviceSegmentShape(0.0000, 0.1000, 0.5000, 0.5000, this),
				new DeviceSegmentShape(0.9000, 1.0000, 0.5000, 0.5000, this),
				new DeviceRectangleShape( (0.1,0.1), (0.9,0.9), this ),
				new DeviceTextShape(new PointF(0.5f, -0.1f), 3, () => Name, this, 0.65f),
				new DeviceTextShape((0.5,0.5), 5, "↻", this, 2f),
			};

			// With the 4 by 4 size, In sits at (0, 2) and Out at (4, 2), the middles of the left
			// and right edges.
			Pins = new List<DevicePin>()
			{
				new DevicePin(0, UnrotatedHeight/2, SignalType.ControlIn, "In", Direction.West, this ),
				new DevicePin(UnrotatedWidth, UnrotatedHeight/2, SignalType.ControlOut, "Out", Direction.East, this ),
			};

			SetColors(SignalType.ControlOut);
			
			Scopes = new List<Scope>()
			{
				new Scope("In", ScopeType.ControlInValue, false, 0),
				new Scope("Out", ScopeType.ControlOutValue, false, 0),
			};
		}
	}
}
