/*
 * Models a four-pin switch device whose P–N branch has an on resistance and an off resistance,
 * with a threshold Vt and a hysteresis Vh set for the C+ and C- control pins. The constructor sets
 * a 6 by 4 unrotated footprint, draws the symbol in fractional coordinates, places the pins and
 * sets scopes and display attributes. Each parameter property subscribes to its DoubleParameter's
 * PropertyChanged event. When the parameter's UserValue changes, the device raises its own change
 * under the property name, so listeners on the device see edits made inside the parameter object.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Electrical.Switches;

public class VoltageControlledSwitch : Device
{
	/// <summary>
	/// Each flag records whether the handler is attached to the current field instance, so the
	/// getter never subscribes twice; the setter resets it when it detaches.
	/// </summary>
	private bool offResistanceSubscribed;
	private bool onResistanceSubscribed;
	private bool vhSubscribed;
	private bool vtSubscribed;

	/// <summary>
	/// Assignments are ignored, so the library name stays fixed.
	/// </summary>
	public override string LibraryItemName { get => "Voltage Controlled Switch"; set { } }

	public override ModelType ModelType => ModelType.VoltageControlledSwitchType;

	protected override List<ParameterBase> GetParameters()
	{
		return new List<ParameterBase>
		{
			OnResistance,
			OffResistance,
			Vt,
			Vh
		};
	}

	/// <summary>
	/// These index Pins by position, so they depend on the order in which the constructor builds
	/// that list.
	/// </summary>
	public DevicePin P => Pins[0];
	public DevicePin N => Pins[1];
	public DevicePin CP => Pins[2];
	public DevicePin CN => Pins[3];

	public override string Prefix { get; set; } = "VSW";
	public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
	public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();
	public override List<Scope> Scopes { get; set; } = new List<Scope>();

	/// <summary>
	/// Field initializers bypass the property setters, so no handler is attached here; the getter
	/// attaches it on first read.
	/// </summary>
	[ObservableParameter]
	private DoubleParameter onResistance = 0;

	[ObservableParameter]
	private DoubleParameter offResistance = (DoubleParameter)"1M";

	[ObservableParameter]
	private DoubleParameter vt = 0;

	[ObservableParameter]
	private DoubleParameter vh = 0;

	public VoltageControlledSwitch()
	{
		IsBeta = true;
		UnrotatedHeight = 4;
		UnrotatedWidth = 6;

		// Shape coordinates are fractions of the footprint: the arm starts at x 0.2 and y 0.25,
		// off the 0.5 centerline, and ends on the centerline at x 0.7, which slants the segment.
		float closedPartStart = 0.2f;
		float closedPartEnd = 0.7f;
		float armVerticalOffset = 0.25f;

		PointF terminalStart = new PointF { X = 0.0f, Y = 0.5f };
		PointF terminalEnd = new PointF { X = closedPartStart, Y = 0.5f };
		PointF closedPartStartPoint = new PointF { X = closedPartStart, Y = 0.5f - armVerticalOffset };
		PointF closedPartEndPoint = new PointF { X = closedPartEnd, Y = 0.5f };
		PointF terminalStart2 = new PointF { X = 1.0f, Y = 0.5f };

        Shapes = new List<IDeviceShape>()
        {
            // Terminal part
            new DeviceSegmentShape(terminalStart, terminalEnd, this),
            // Closed part
            new DeviceSegmentShape(closedPartStartPoint, closedPartEndPoint, this),
            // Terminal part
            new DeviceSegmentShape(closedPartEndPoint, terminalStart2, this),
            // Positive control pin indicator
            new DeviceTextShape(new PointF { X = 0.333f, Y = 0.125f }, 3, "C+", this, 0.5f),
            // Negative control pin indicator
            new DeviceTextShape(new PointF { X = 0.667f, Y = 0.125f }, 3, "C-", this, 0.5f)
        };

		// In grid units, P sits at (0, 2) and N at (6, 2) on the side edges; CP at (2, 0) and CN
		// at (4, 0) on top line up with the C+ and C- labels at x 0.333 and 0.667 (2/6 and 4/6).
		Pins = new List<DevicePin>
		{
			new DevicePin(0, UnrotatedHeight/2, SignalType.Electrical, "P", Direction.West, this),
			new DevicePin(UnrotatedWidth, UnrotatedHeight/2, SignalType.Electrical, "N", Direction.East, this),
			new DevicePin(2, 0, SignalType.Electrical, "CP", Direction.North, this),
			new DevicePin(4, 0, SignalType.Electrical, "CN", Direction.North, this)
		};
		SetColors(SignalType.Electrical);

		AddPositivePinFlag(new PointF(0.05f, 0.375f), SignalType.Electrical);

		Scopes = Scope.BranchDeviceScopes();

		Name.set_display_attributes(true, 2, 3, 2, 1, "");
		OnResistance.set_display_attributes(false, 2, 0, 2, 1, "");
		OffResistance.set_display_attributes(false, 2, 1, 2, 1, "");
		Vt.set_display_attributes(false, 2, 2, 2, 1, "");
		Vh.set_display_attributes(false, 4, 0, 2, 1, "");
	}

	[DisplayName("Off Resistance [Ohm]")]
	[Description("Resistance when switch is open. If Roff ≤ 0, acts as ideal open circuit")]
	[PropertyOrder(1)]
	public DoubleParameter OffResistance
	{
		// Lazy subscription covers the initializer value, which never went through the setter;
		// until something reads this property, UserValue edits are not forwarded.
		get
		{
			if (!offResistanceSubscribed && offResistance is not null)
			{
				offResistance.PropertyChanged += OnOffResistanceParameterChanged;
				offResistanceSubscribed = true;
			}
			return offResistance;
		}
		set
		{
			// An equal value changes nothing and raises no event; otherwise the old parameter is
			// detached before the new one is attached, and null leaves the property unsubscribed.
			if (!EqualityComparer<DoubleParameter>.Default.Equals(offResistance, value))
			{
				if (offResistance is not null)
				{
				offResistance.PropertyChanged -= OnOffResistanceParameterChanged;
				offResistanceSubscribed = false;
				}
				offResistance = value;
				if (value is not null)
				{
				value.PropertyChanged += OnOffResistanceParameterChanged;
				offResistanceSubscribed = true;
				}
				OnPropertyChanged();
			}
		}
	}

	/// <summary>
	/// Only UserValue changes are forwarded; other property changes on the parameter object are not
	/// raised on the device.
	/// </summary>
	void OnOffResistanceParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "UserValue")
		{
			_ = offResistance;
			OnPropertyChanged("OffResistance");
		}
	}

	[DisplayName("On Resistance [Ohm]")]
	[Description("Resistance when switch is closed. If Ron ≤ 0, acts as ideal short circuit")]
	[PropertyOrder(0)]
	public DoubleParameter OnResistance
	{
		// Same lazy subscription as OffResistance, tracked by onResistanceSubscribed.
		get
		{
			if (!onResistanceSubscribed && onResistance is not null)
			{
				onResistance.PropertyChanged += OnOnResistanceParameterChanged;
				onResistanceSubscribed = true;
			}
			return onResistance;
		}
		set
		{
			// Same detach, attach and notify order as the OffResistance setter.
			if (!EqualityComparer<DoubleParameter>.Default.Equals(onResistance, value))
			{
				if (onResistance is not null)
				{
				onResistance.PropertyChanged -= OnOnResistanceParameterChanged;
				onResistanceSubscribed = false;
				}
				onResistance = value;
				if (value is not null)
				{
				value.PropertyChanged += OnOnResistanceParameterChanged;
				onResistanceSubscribed = true;
				}
				OnPropertyChanged();
			}
		}
	}

	/// <summary>
	/// Re-raises a UserValue edit as an OnResistance change on the device.
	/// </summary>
	void OnOnResistanceParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "UserValue")
		{
			_ = onResistance;
			OnPropertyChanged("OnResistance");
		}
	}

	[DisplayName("Vh [V]")]
	[Description("Hysteresis voltage. Vh=0 for sharp threshold, Vh>0 adds hysteresis band")]
	[PropertyOrder(3)]
	public DoubleParameter Vh
	{
		// Same pattern, using vhSubscribed and OnVhParameterChanged.
		get
		{
			if (!vhSubscribed && vh is not null)
			{
				vh.PropertyChanged += OnVhParameterChanged;
				vhSubscribed = true;
			}
			return vh;
		}
		set
		{
			if (!EqualityComparer<DoubleParameter>.Default.Equals(vh, value))
			{
				if (vh is not null)
				{
				vh.PropertyChanged -= OnVhParameterChanged;
				vhSubscribed = false;
				}
				vh = value;
				if (value is not null)
				{
				value.PropertyChanged += OnVhParameterChanged;
				vhSubscribed = true;
				}
				OnPropertyChanged();
			}
		}
	}

	/// <summary>
	/// Forwards only UserValue edits, as a Vh change.
	/// </summary>
	void OnVhParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "UserValue")
		{
			_ = vh;
			OnPropertyChanged("Vh");
		}
	}

	[DisplayName("Vt [V]")]
	[Description("Threshold voltage. Switch closes at Vt+Vh and opens at Vt-Vh")]
	[PropertyOrder(2)]
	public DoubleParameter Vt
	{
		// Per the Description, with Vt = 2 and Vh = 0.5 the switch closes at 2.5 and opens at 1.5;
		// Vh = 0 gives a single threshold at 2.
		get
		{
			if (!vtSubscribed && vt is not null)
			{
				vt.PropertyChanged += OnVtParameterChanged;
				vtSubscribed = true;
			}
			return vt;
		}
		set
		{
			if (!EqualityComparer<DoubleParameter>.Default.Equals(vt, value))
			{
				if (vt is not null)
				{
				vt.PropertyChanged -= OnVtParameterChanged;
				vtSubscribed = false;
				}
				vt = value;
				if (value is not null)
				{
				value.PropertyChanged += OnVtParameterChanged;
				vtSubscribed = true;
				}
				OnPropertyChanged();
			}
		}
	}

	/// <summary>
	/// Forwards only UserValue edits, as a Vt change.
	/// </summary>
	void OnVtParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "UserValue")
		{
			_ = vt;
			OnPropertyChanged("Vt");
		}
	}
}
