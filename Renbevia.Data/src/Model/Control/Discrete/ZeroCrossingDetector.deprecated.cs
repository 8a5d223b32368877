/*
 * Defines a two-pin control device listed as "Zero-Crossing Detector", drawn as a box labelled
 * "ZX" under its name. Its size, pins, colors and scopes are built exactly as in the memory
 * device, but it has no initial-value parameter and differs in label, prefix and model type.
 */
using Renbevia.Drawing;
using System.Collections.Generic;
using System.Drawing;


namespace Renbevia.Data.Model.Control.Discrete
{
	public class ZeroCrossingDetector : Device
	{
		public override string LibraryItemName { get => "Zero-Crossing Detector"; set { } }
		public override Renbevia.Data.ModelType ModelType => Renbevia.Data.ModelType.ControlZeroCrossingDetectorType;

		public override IList<DevicePin> Pins { get; protected set; }

		public override IList<IDeviceShape> Shapes { get; protected set; }

		public override string Prefix { get; set; } = "ZX";

		public override List<Scope> Scopes { get; set; }

		/// <summary>
		/// These accessors rely on the order of the Pins list built in the constructor.
		/// </summary>
		public DevicePin In => Pins[0];
		public DevicePin Out => Pins[1];

		public ZeroCrossingDetector()
		{
			UnrotatedHeight = 4;
			UnrotatedWidth = 4;
			// Coordinates are fractions of the box. The name label at y = -0.1 sits above the top
			// edge and takes Name through a lambda rather than a fixed string.
			Shapes = new List<IDeviceShape>()
			{
				new DeviceSegmentShape(0.0000, 0.1000, 0.5000, 0.5000, this),
				new DeviceSegmentShape(0.9000, 1.0000, 0.5000, 0.5000, this),
				new DeviceRectangleShape( (0.1,0.1), (0.9,0.9), this ),
				new DeviceTextShape(new PointF(0.5f, -0.1f), 3, () => Name, this, 0.65f),
				new DeviceTextShape((0.5,0.5), 5, $"ZX", this, 1.3f),
			};

			// Halving the height of 4 puts both pins at y = 2, on the horizontal centre line.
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
