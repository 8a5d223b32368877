/*
 * Defines a digital integrator block with an initial value and lower and upper output limits. It
 * is drawn as a 4 by 4 box showing an integral sign, a "z" and a small sawtooth. The constructor
 * builds the shapes, pins, display settings and colours, sets a "100u" sampling time, and adds
 * input and output scopes. Each limit and the initial value is an observable field behind a
 * property-grid property that notifies only on change, and GetParameters returns all three
 * together with SamplingTime.
 */
using Renbevia.Drawing;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Control.Discrete
{
	public class InternalResettableDigitalIntegrator : ControlDevice
	{
		public override string LibraryItemName
		{
			get
			{
				return "Internal Resettable Digital Integrator";
			}

			set { }
		}

		public override Renbevia.Data.ModelType ModelType
		{
			get
			{
				return Renbevia.Data.ModelType.ControlIntResetDigitalIntegratorType;
			}
		}

		public override string Prefix { get; set; } = "DINT";

		public override List<Scope> Scopes { get; set; }

		protected override List<ParameterBase> GetParameters()
		{
			return new List<ParameterBase>(){InitialValue, Lower, Upper, SamplingTime};
		}

		public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
		public DevicePin In { get { return Pins[0]; } }
		public DevicePin Out { get { return Pins[1]; } }

		public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();


		[ObservableParameter]
		public DoubleParameter initialValue = 0;
		[ObservableParameter]
		public DoubleParameter lower = "-inf";
		[ObservableParameter]
		public DoubleParameter upper = "inf";

		public InternalResettableDigitalIntegrator()
		{
			UnrotatedHeight = 4;
			UnrotatedWidth = 4;

			// Coordinates are fractions of the body, as the leads at y = 0.5 against pins at y = 2
			// on a height of 4 show. The last six segments form three diagonals from y = 0.8 to
			// 0.7, each closed by a vertical back to 0.8, across x = 0.65 to 0.8.
			Shapes = new List<IDeviceShape>()
			{
				new DeviceSegmentShape(0,0.1,0.5,0.5, this),
				new DeviceSegmentShape(0.9,1,0.5,0.5, this),
				new DeviceRectangleShape((0.1, 0.1), (0.9, 0.9), this),
				new DeviceTextShape(new PointF() {X=0.5f, Y=0.5f}, 3, "∫", this, 2),
				new DeviceTextShape(new PointF() {X=0.7f, Y=0.3f}, 3, "z", this, 1),
				new DeviceSegmentShape(0.65, 0.7, 0.8, 0.7, this),
				new DeviceSegmentShape(0.7, 0.7, 0.7, 0.8, this),
				new DeviceSegmentShape(0.7, 0.75, 0.8, 0.7, this),
				new DeviceSegmentShape(0.75, 0.75, 0.7, 0.8, this),
				new DeviceSegmentShape(0.75, 0.8, 0.8, 0.7, this),
				new DeviceSegmentShape(0.8, 0.8, 0.7, 0.8, this),
			};

			// Pins are created after UnrotatedWidth is set, because the output pin sits at x =
			// UnrotatedWidth, which is 4.
			this.Pins = new List<DevicePin>()
			{
				new DevicePin(0, 2, SignalType.ControlIn, "In", Direction.West, this, 1),
				new DevicePin(UnrotatedWidth, 2, SignalType.ControlOut, "Out", Direction.East, this, 1),
			};

			Name.set_display_attributes(true, 1, -1, 2, 1, "");
			InitialValue.set_display_attributes(false, 1, 4, 2, 1, "");
			Lower.set_display_attributes(false, 1, 5, 2, 1, "");
			Upper.set_display_attributes(false, 1, 6, 2, 1, "");
			SamplingTime.set_display_attributes(false, 1, 7, 2, 1, "");
			SetColors(SignalType.ControlOut);
			// SamplingTime is an inherited parameter, and it is given "100u" as text, the same
			// default the transfer function block uses.
			SamplingTime.UserValue = "100u";
			Scopes = new()
			{
				new Scope("In", ScopeType.ControlInValue, false, 0),
				new Scope("Out", ScopeType.ControlOutValue, false, 0)
			};
		}

		/// <summary>
		/// PropertyOrder 0, 1 and 2 put InitialValue, Lower and Upper in the grid in the same order
		/// GetParameters returns them.
		/// </summary>
		[Category("General")]
		[DisplayName("Initial Value")]
		[Description("Initial Integral Value")]
		[PropertyOrder(0)]
		public new DoubleParameter InitialValue
		{
			get { return initialValue; }
			set
			{
				if (!EqualityComparer<DoubleParameter>.Default.Equals(initialValue, value))
				{
					initialValue = value;
					OnPropertyChanged();
				}
			}
		}

		[Category("General")]
		[DisplayName("Lower limit")]
		[Description("Lower limit for the output")]
		[PropertyOrder(1)]
		public new DoubleParameter Lower
		{
			get { return lower; }
			set
			{
				// Assigning an equal limit is a no-op: the field stays as it is and no property
				// change is raised.
				if (!EqualityComparer<DoubleParameter>.Default.Equals(lower, value))
				{
					lower = value;
					OnPropertyChanged();
				}
			}
		}

		[Category("General")]
		[DisplayName("Upper limit")]
		[Description("Upper limit for the output")]
		[PropertyOrder(2)]
		public new DoubleParameter Upper
		{
			get { return upper; }
			set
			{
				if (!EqualityComparer<DoubleParameter>.Default.Equals(upper, value))
				{
					upper = value;
					OnPropertyChanged();
				}
			}
		}
	}
}
