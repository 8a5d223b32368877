/*
 * Defines an edge detector block with a 4 by 4 body, one control input, one control output, two
 * scopes, and a Type parameter that selects the triggering transition, rising by default. The
 * constructor sets the size before placing the pins at mid-height, draws a framed icon, and
 * applies display and colour settings. Unlike the other two blocks, it never assigns SamplingTime,
 * so that parameter keeps its inherited value.
 */
using Renbevia.Drawing;
using System.ComponentModel;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Control.Discrete
{
	public class EdgeDetector : ControlDevice
	{
		public override string LibraryItemName
		{
			get
			{
				return "Edge Detector";
			}

			set { }
		}

		public override Renbevia.Data.ModelType ModelType
		{
			get
			{
				return Renbevia.Data.ModelType.ControlEdgeDetectorType;
			}
		}

		public override string Prefix { get; set; } = "EDGE";

		public override List<Scope> Scopes { get; set; }

		protected override List<ParameterBase> GetParameters()
		{
			return new List<ParameterBase>(){Type, SamplingTime};
		}

		public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
		public DevicePin In { get { return Pins[0]; } }
		public DevicePin Out { get { return Pins[1]; } }

		public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();


		[ObservableParameter]
		private EdgeDetectorTypeParameter type = EdgeDetectorType.Rising;
		

		public EdgeDetector()
		{
			UnrotatedHeight = 4;
			UnrotatedWidth = 4;

			// After the two leads and the frame, five segments trace a step from y = 0.7 to 0.3
			// with a chevron on its vertical, and five more trace the opposite step from 0.3 to
			// 0.7 with its own chevron.
			Shapes = new List<IDeviceShape>()
			{
				new DeviceSegmentShape(0, 0.1, 0.5, 0.5, this),
				new DeviceSegmentShape(0.9, 1, 0.5, 0.5, this),
				new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
				new DeviceSegmentShape(0.25, 0.365, 0.7, 0.7, this),
				new DeviceSegmentShape(0.35, 0.35, 0.7, 0.3, this),
				new DeviceSegmentShape(0.335, 0.45, 0.3, 0.3, this),
				new DeviceSegmentShape(0.35, 0.3, 0.48, 0.53, this),
				new DeviceSegmentShape(0.35, 0.4, 0.48, 0.53, this),
				new DeviceSegmentShape(0.55, 0.665, 0.3, 0.3, this),
				new DeviceSegmentShape(0.65, 0.65, 0.3, 0.7, this),
				new DeviceSegmentShape(0.635, 0.75, 0.7, 0.7, this),
				new DeviceSegmentShape(0.65, 0.6, 0.52, 0.47, this),
				new DeviceSegmentShape(0.65, 0.7, 0.52, 0.47, this),
			};

			this.Pins = new List<DevicePin>()
			{
				new DevicePin(0, UnrotatedHeight/2, SignalType.ControlIn, "In", Direction.West, this, 1),
				new DevicePin(UnrotatedWidth, UnrotatedHeight/2, SignalType.ControlOut, "Out", Direction.East, this, 1),
			};

			Name.set_display_attributes(true, 1, -1, 2, 1, "");
			Type.set_display_attributes(false, 1, 4, 2, 1, "");
			SamplingTime.set_display_attributes(false, 1, 5, 2, 1, "");
			SetColors(SignalType.ControlOut);
			Scopes = new()
			{
				new Scope("In", ScopeType.ControlInValue, false, 0),
				new Scope("Out", ScopeType.ControlOutValue, false, 0)
			};
		}

		[Category("General")]
		[DisplayName("Type")]
		[Description("Select the input transition that triggers the output pulse.")]
		[PropertyOrder(0)]
		public new EdgeDetectorTypeParameter Type 
		{
			get { return type; }
			set
			{
				// An equal assignment returns without notifying, so OnPropertyChanged fires only
				// on a real change.
				if (!EqualityComparer<EdgeDetectorTypeParameter>.Default.Equals(type, value))
				{
					type = value;
					OnPropertyChanged();
				}
			}
		}
	}
}
