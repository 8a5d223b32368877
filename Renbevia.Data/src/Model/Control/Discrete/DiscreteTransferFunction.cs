/*
 * Defines a discrete transfer function block with a 4 by 4 body, one control input on the west and
 * one control output on the east, two scopes, and Num, Den and SamplingTime parameters. The
 * constructor sets the size, shapes, pins, display settings, colours and scopes, then gives
 * SamplingTime the text "100u". The coefficient properties raise change notification only when the
 * new value differs.
 */
using Renbevia.Drawing;
using System.ComponentModel;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Control.Discrete
{
	public class DiscreteTransferFunction : ControlDevice
	{
		public override string LibraryItemName
		{
			get
			{
				return "Discrete Transfer Function";
			}

			// Assigned values are discarded, so the name always reads back as the constant above.
			set { }
		}

		public override Renbevia.Data.ModelType ModelType
		{
			get
			{
				return Renbevia.Data.ModelType.ControlDiscreteTransferFunction;
			}
		}

		public override string Prefix { get; set; } = "TF";

		public override List<Scope> Scopes { get; set; }

		protected override List<ParameterBase> GetParameters()
		{
			return new List<ParameterBase>(){Num, Den, SamplingTime};
		}

		public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
		/// <summary>
		/// In and Out index Pins by position, so they rely on the constructor adding the input
		/// first and the output second.
		/// </summary>
		public DevicePin In { get { return Pins[0]; } }
		public DevicePin Out { get { return Pins[1]; } }

		public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();


		[ObservableParameter]
		public DoubleArrayParameter num = new double[] { 1 };
		[ObservableParameter]
		public DoubleArrayParameter den = new double[] { 0.1, 1 };

		public DiscreteTransferFunction()
		{
			UnrotatedHeight = 4;
			UnrotatedWidth = 4;

			// Shape coordinates are fractions of the body: the leads drawn at y = 0.5 meet the
			// pins placed at y = 2 on a height of 4.
			Shapes = new List<IDeviceShape>()
			{
				new DeviceSegmentShape(0,0.1,0.5,0.5, this),
				new DeviceSegmentShape(0.9,1,0.5,0.5, this),
				new DeviceSegmentShape(0.9,1,0.5,0.5, this),
				new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
				new DeviceTextShape((0.5, 0.5), 3, "Transfer Function", this, (float)0.65),
			};

			// The output pin's x comes from UnrotatedWidth, so the size has to be set above before
			// this list is built.
			this.Pins = new List<DevicePin>()
			{
				new DevicePin(0, 2, SignalType.ControlIn, "In", Direction.West, this, 1),
				new DevicePin(UnrotatedWidth, 2, SignalType.ControlOut, "Out", Direction.East, this, 1),
			};

			Name.set_display_attributes(true, 1, -1, 2, 1, "");
			Num.set_display_attributes(false, 1, 4, 2, 1, "");
			Den.set_display_attributes(false, 1, 5, 2, 1, "");
			SamplingTime.set_display_attributes(false, 1, 6, 2, 1, "");
			SetColors(SignalType.ControlOut);
			Scopes = new()
			{
				new Scope("In", ScopeType.ControlInValue, false, 0),
				new Scope("Out", ScopeType.ControlOutValue, false, 0)
			};
			SamplingTime.UserValue = "100u";
		}

		[Category("General")]
		[DisplayName("Denominator coefficients")]
		[Description("Coefficients by decreasing order of z (Ex: [1 2 0.1] => z² + 2z + 0.1)")]
		[PropertyOrder(1)]
		public new DoubleArrayParameter Den 
		{
			get { return den; }
			set
			{
				if (!EqualityComparer<DoubleArrayParameter>.Default.Equals(den, value))
				{
					den = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// PropertyOrder 0 here and 1 on Den list the numerator before the denominator in the grid,
		/// although Den is declared first.
		/// </summary>
		[Category("General")]
		[DisplayName("Numerator coefficients")]
		[Description("Coefficients by decreasing order of z (Ex: [1 2 0.1] => z² + 2z + 0.1)")]
		[PropertyOrder(0)]
		public new DoubleArrayParameter Num
		{
			get { return num; }
			set
			{
				if (!EqualityComparer<DoubleArrayParameter>.Default.Equals(num, value))
				{
					num = value;
					OnPropertyChanged();
				}
			}
		}
	}
}
