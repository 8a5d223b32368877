/*
 * Defines the schematic device for a squirrel cage induction machine: its editable electrical and
 * mechanical parameters, its drawn symbol and its five connection points. The constructor first
 * fixes an 8 by 8 footprint. It then builds shapes in fractions of that footprint and pins in
 * footprint units, so each lead ends on a pin. Finally it recolors chosen shapes by their position
 * in the list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;

namespace Renbevia.Data.Model.Electrical.Motors
{
	/// <summary>
	/// Asynchronous Machine.
	/// </summary>
	public class IM : Device
	{
		/// <summary>
		/// The setter discards any assigned value, so every instance reports the same library name.
		/// </summary>
		public override string LibraryItemName { get => "Squirrel Cage Induction Machine"; set { } }
		public override ModelType ModelType => Data.ModelType.ASMType;

		/// <summary>
		/// Only the constructor fills these lists, and the pin accessors and the recoloring steps
		/// read them by position, so their order must be kept.
		/// </summary>
		public override IList<DevicePin> Pins { get; protected set; }
		public override IList<IDeviceShape> Shapes { get; protected set; }

		/// <summary>
		/// Each accessor indexes Pins directly, so it depends on the order A, B, C, R, Angle built
		/// in the constructor.
		/// </summary>
		public DevicePin Pin_A => Pins[0];
		public DevicePin Pin_B => Pins[1];
		public DevicePin Pin_C => Pins[2];
		public DevicePin Pin_R => Pins[3];
		public DevicePin Pin_Angle => Pins[4];
		public override string Prefix { get; set; } = "IM";
		public override List<Scope> Scopes { get; set; } = new List<Scope>();

		/// <summary>
		/// Defaults are assigned from plain numbers, which relies on DoubleParameter and
		/// IntParameter converting implicitly from double and int. NotMapped keeps these properties
		/// out of Entity Framework column mapping.
		/// </summary>
		[Category("General")]
		[DisplayName("Rs - Stator winding resistance [Ohm]")]
		[Description("Stator Winding Resistance [Ohm]")]
		[Browsable(true)]
		[NotMapped]
		public DoubleParameter Rs { get; set; } = 4;

		[Category("General")]
		[DisplayName("Ls - Stator winding leakage inductance [H]")]
		[Description("Stator winding leakage inductance")]
		[Browsable(true)]
		[NotMapped]
		public DoubleParameter Ls { get; set; } = 0.03;

		[Category("General")]
		[DisplayName("Rr - Rotor winding resistance [Ohm]")]
		[Description("Rotor Winding Resistance [Ohm]")]
		[Browsable(true)]
		[NotMapped]
		public DoubleParameter Rr { get; set; } = 4;

		[Category("General")]
		[DisplayName("Lr - Rotor winding leakage inductance [H]")]
		[Description("Rotor winding leakage inductance")]
		[Browsable(true)]
		[NotMapped]
		public DoubleParameter Lr { get; set; } = 0.03;

		[Category("General")]
		[DisplayName("Lm - Magnetizing inductance [H]")]
		[Description("Magnetizing inductance")]
		[Browsable(true)]
		[NotMapped]
		public DoubleParameter Lm { get; set; } = 0.03;

		[Category("General")]
		[DisplayName("J - Rotor Inertia [kg.m²]")]
		[Description("Rotor Inertia [kg.m²]")]
		[Browsable(true)]
		[NotMapped]
		public DoubleParameter J { get; set; } = 0.010;
		
		[Category("General")]
		[DisplayName("B - Rotor Friction Coefficient [N.m/(rad/s)]")]
		[Description("Rotor Friction Coefficient [N.m/(rad/s)]")]
		[Browsable(true)]
		[NotMapped]
		public DoubleParameter B { get; set; } = 0.010;

		[Category("General")]
		[DisplayName("NPP - Poles pairs")]
		[Description("Number of pole pairs")]
		[Browsable(true)]
		[NotMapped]
		public IntParameter NPP { get; set; } = 4;

		public IM() : base()
		{
			// This is set before the pins are built because the pin list reads UnrotatedWidth to
			// place R and Angle on the east edge, at x = 8.
			UnrotatedHeight = 8;
			UnrotatedWidth = 8;

			// Coordinates are fractions of the footprint. The phase leads at y 0.25, 0.50 and 0.75
			// run from x 0 to 0.1, where the rectangle starts, and meet pins A, B and C at y 2, 4
			// and 6 of 8 units. The right leads at y 0.50 and 0.75 meet R at y 4 and Angle at y 6.
			// The name label reads Name through a lambda, so it shows the current value whenever
			// the lambda is invoked.
			Shapes = new List<IDeviceShape>
			{
					new DeviceSegmentShape        (0.0/10 , 1.0/10, 0.25, 0.25, this), // first coil
					new DeviceSegmentShape        (0.0/10 , 1.0/10, 0.50, 0.50, this), // second coil
					new DeviceSegmentShape        (0.0/10 , 1.0/10, 0.75, 0.75, this), // third coil
					new DeviceSegmentShape        (9.0/10 , 1, 0.50, 0.50, this),
					new DeviceSegmentShape        (9.0/10 , 1, 0.75, 0.75, this),
					new DeviceRectangleShape      ((1.0/10, 1.0 / 10  ), (9.0 / 10, 9.0 / 10), this),
					new DeviceEllipseShape        (0.5, 0.5, 0.210 , 0.21, this),
					new DeviceEllipseShape        (0.5, 0.5, 0.25 ,  0.25, this),
					new DeviceTextShape           ((0.5, 0.5)                , 10                 , "IM", this),
					new DeviceTextShape           ((0.15, 0.25)              , 0.5f               , "a", this),
					new DeviceTextShape           ((0.15, 0.50)              , 0.5f               , "b", this),
					new DeviceTextShape		 	  ((0.15, 0.75)              , 0.5f               , "c", this),
					new DeviceTextShape 		  ((0.85, 0.75)              , 0.5f               , "θ", this),
					new DeviceTextShape       (new PointF {X =0.5f, Y = 0f},  6    ,()=>Name, this) 
			};
			Pins = new List<DevicePin>()
			{
					new DevicePin ( 0                , 2 , SignalType.Electrical        ,"A", Direction.West , this ),
					new DevicePin ( 0                , 4 , SignalType.Electrical        ,"B", Direction.West , this ),
					new DevicePin ( 0                , 6 , SignalType.Electrical        ,"C", Direction.West , this ),
					new DevicePin ( UnrotatedWidth   , 4 , SignalType.RotationalMechanical ,"R", Direction.East , this ),
					new DevicePin ( UnrotatedWidth   , 6 , SignalType.ControlOut        ,"Angle", Direction.East , this )
			};
			// The per-shape assignments follow SetColors so they are the final values: index 3 is
			// the R lead, 4 the Angle lead, 6 the inner ring, 7 the outer ring and 12 the θ label.
			// Reordering the shape list breaks these indexes, because the direct casts throw
			// InvalidCastException and the as casts yield null, giving NullReferenceException.
			SetColors(Data.SignalType.Electrical); // electrical shapes
			((DeviceSegmentShape)Shapes[3]).Color = DefaultColors.RotationalMechanicalDevice;
			((DeviceSegmentShape)Shapes[4]).Color = DefaultColors.ControlDevice;
			(Shapes[6] as DeviceEllipseShape).FillColor = null;
			(Shapes[6] as DeviceEllipseShape).StrokeColor = DefaultColors.RotationalMechanicalDevice;
			(Shapes[7] as DeviceEllipseShape).FillColor = null;
			(Shapes[12] as DeviceTextShape).Color = DefaultColors.ControlDevice;
		}
	}
}
