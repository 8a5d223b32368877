/*
 * Models a nonlinear magnetic reluctance branch device with two magnetic pins. The constructor
 * builds the symbol shapes and pins, fixes display attributes, colours and scopes, and sets the BH
 * data type to "0". Each parameter is held in a public field and exposed through a property. The
 * property's getter subscribes to the parameter's PropertyChanged on first read. Its setter moves
 * that subscription from the old instance to the new one. A UserValue change inside a parameter is
 * re-raised as a change of the owning property. The BH data type decides, through
 * UpdateBHDataTypeEditable, whether the BH curve or the four function parameters can be edited.
 */
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Renbevia.Data.Model.Magnetic.Branches
{
    /// <summary>
    /// Nonlinear magnetic reluctance component.
    /// Parameterized by flux path geometry, its length and a BH curve function and data.
    /// </summary>
	public class NonlinearCore : Device
	{
        /// <summary>
        /// Initialize an instance of NonlinearCore.
        /// </summary>
        public NonlinearCore()
        {
            // The pin positions below use these units: P sits at x=0 and N at x=UnrotatedWidth
            // (6), both at y=1, the vertical middle of the 2-unit height. Shape coordinates, by
            // contrast, all lie in the 0..1 range.
            this.UnrotatedHeight = 2;
            this.UnrotatedWidth = 6;

            // End points of the diagonal arrow drawn across the body, running from (0.2, 0.8) to
            // (0.8, 0.2).
            PointF p1 = new(0.2f, 0.8f);
            PointF p2 = new(0.8f, 0.2f);

            // The rectangle must stay at index 0, because the constructor later fetches Shapes[0]
            // and restyles it as a rectangle.
            this.Shapes = new List<IDeviceShape>
            {
                new DeviceRectangleShape(0.4, 0, 0.6, 1, this),
                new DeviceSegmentShape(0.0, 0.4, 0.5, 0.5, this),
                new DeviceSegmentShape(0.6, 1.0, 0.5, 0.5, this),

                new DeviceSegmentShape(0.4, 0.4, 0, 1, this),
                new DeviceSegmentShape(0.6, 0.6, 0, 1, this),

                new DeviceArrowShape(p1, p2, this),
            };

            // The P property reads index 0 and N reads index 1, so reordering this list swaps
            // which pin each property returns.
            this.Pins = new List<DevicePin>
            {
              new DevicePin(0, 1 , SignalType.Magnetic, "P", Direction.West,this),
              new DevicePin(this.UnrotatedWidth, 1 , SignalType.Magnetic, "N", Direction.East,this)
            };

            // This call reads BHDataType through its getter, which subscribes
            // OnBHDataTypeParameterChanged. A UserValue change notification raised by the next
            // line therefore reaches the handler, which recomputes editability. The call at this
            // point also applies the flags for the field's initial value.
            UpdateBHDataTypeEditable();
            // Data type 0 selects the BH curve, so after this the curve is editable and the four
            // function parameters are not.
            BHDataType.UserValue = "0";
            // Only Name is passed true as the first argument; every parameter below is passed
            // false.
            this.Name.set_display_attributes(true, 2, -1, 2, 1, "");
            this.Area.set_display_attributes(false, 2, 3, 2, 1, "m^2 ");
            this.Length.set_display_attributes(false, 2, 4, 2, 1, "m");
            this.BHDataType.set_display_attributes(false, 2, -1, 2, 1, "");
            this.FunctionType.set_display_attributes(false, 2, -1, 2, 1, "");
            this.BHCurve.set_display_attributes(false, 2, -1, 2, 1, "");
            this.B_sat.set_display_attributes(false, 2, -1, 2, 1, "");
            this.Mu_unsat.set_display_attributes(false, 2, 3, 2, 1, "m^2 ");
            this.Mu_sat.set_display_attributes(false, 2, 4, 2, 1, "m");
            // The rectangle restyling below comes after this call, so its stroke, fill and alpha
            // are the last values this constructor writes for that shape.
            this.SetColors(SignalType.Magnetic);

            // The 'as' cast yields null if index 0 is not a rectangle, and then the restyling is
            // skipped without error.
            var shape = this.Shapes[0] as DeviceRectangleShape;
            if (shape != null)
            {
                // With no outline, a light magnetic fill and alpha 0.1, the body rectangle shows
                // as a faint tinted background behind the segments.
                shape.StrokeWidth = 0;
                shape.FillColor = DefaultColors.MagneticLightFillDevice;
                shape.Alpha = 0.1f;
            }
            // The flag position uses the same 0..1 coordinate range as the shapes, not the pin
            // units.
            this.AddPositivePinFlag(new PointF(0.05f, 0.25f), SignalType.Magnetic);
            // Replaces the empty list from the property initializer with the shared scope set for
            // branch magnetic devices.
            this.Scopes = Scope.BranchMagneticDeviceScopes();
        }

        /// <summary>
        /// Enables the BH curve or the function parameters depending on the BH data type.
        /// </summary>
        private void UpdateBHDataTypeEditable()
        {
            // If the value does not parse, nothing is changed and every flag keeps its previous
            // state. For dataType 0, BHCurve is editable and the other four are not. For 1 it is
            // the reverse. For any other integer, such as 2, all five become non-editable.
            if (BHDataType.TryParseValue(out int dataType))
            {
                bool isCurve = dataType == 0;
                bool isFunction = dataType == 1;
                BHCurve.Editable = isCurve;
                FunctionType.Editable = isFunction;
                B_sat.Editable = isFunction;
                Mu_unsat.Editable = isFunction;
                Mu_sat.Editable = isFunction;
            }
        }

        /// <summary>
        /// Get list of element parameters.
        /// </summary>
        /// <returns>NonlinearCore element parameters</returns>
        protected override List<ParameterBase> GetParameters()
        {
            // A new list is built on each call, in this fixed order of eight parameters. Name is
            // not part of it.
            return new List<ParameterBase>
            {
               this.Area,
               this.Length,
               this.BHDataType,
               this.FunctionType,
               this.B_sat,
               this.Mu_unsat,
               this.Mu_sat,
               this.BHCurve
            };
        }

        /// <summary>
        /// Gets or sets the prefix of the magnetic branch element.
        /// </summary>
        public override string Prefix { get; set; } = "NLC";

        /// <summary>
        /// Gets the positive node (current reference terminal).
        /// </summary>
        public DevicePin P { get { return this.Pins[0]; } }

        /// <summary>
        /// Gets the negative node (current reference terminal).
        /// </summary>
        public DevicePin N { get { return this.Pins[1]; } }

        /// <summary>
        /// Gets or sets the name of the element which is displayed inside the elements library.
        /// </summary>
        public override string LibraryItemName { get => "Nonlinear Core"; set { } }

        /// <summary>
        /// Gets the model type.
        /// </summary>
        public override ModelType ModelType
        {
            // Fixed per device class; the setter-less override means the model type cannot be
            // changed on an instance.
            get
            {
                return ModelType.NonlinearReluctanceType;
            }
        }

        /// <summary>
        /// Gets or sets all pins.
        /// </summary>
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();

        /// <summary>
        /// Gets or sets the available device shapes.
        /// </summary>
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        /// <summary>
        /// Gets or sets the available device scopes.
        /// </summary>
        public override List<Scope> Scopes { get; set; } = new List<Scope>();

        /// <summary>
        /// Area parameter.
        /// </summary>
        [ObservableParameter]
        public DoubleParameter area = 0.001;

        /// <summary>
        /// Length parameter.
        /// </summary>
        [ObservableParameter]
        public DoubleParameter length = 0.1;

        /// <summary>
        /// BH data type parameter.
        /// </summary>
        [ObservableParameter]
        public NonlinearCoreBHTypeParameter bHDataType = NonlinearCore_BHType.Function;

        /// <summary>
        /// BH curve parameter.
        /// </summary>
        [ObservableParameter]
        public DoubleMatrixParameter bHCurve = "[0.0 0.0; 200 1.005; 4000 1.01]";

        /// <summary>
        /// Functio type parameter.
        /// </summary>
        [ObservableParameter]
        public NonlinearCoreFunctionTypeParameter functionType = new NonlinearCoreFunctionTypeParameter(0) { Editable = false };

        /// <summary>
        /// B_sat parameter.
        /// </summary>
        [ObservableParameter]
        public DoubleParameter b_sat = new DoubleParameter("1.05") { Editable = false };

        /// <summary>
        /// Mu_unsat parameter.
        /// </summary>
        [ObservableParameter]
        public DoubleParameter mu_unsat = new DoubleParameter("1.25u") { Editable = false };

        /// <summary>
        /// Mu_sat parameter.
        /// </summary>
        [ObservableParameter]
        public DoubleParameter mu_sat = new DoubleParameter("5m") { Editable = false };


        /// <summary>
        /// Represents a numerical value indicating the cross-sectional area of a NonlinearCore object.
        /// </summary>
        /// <remarks>A NonlinearCore can be modeled using this value to determine magnetic field behavior within its cross-sectional area.
        /// The area is measured in square meters (m²).</remarks>
        [Category("Cross-sectional area")]
        [DisplayName("Cross-sectional area [m^2]")]
        [Description("Cross-sectional area, in m^2")]
		[System.Windows.Controls.WpfPropertyGrid.PropertyOrder(1)]
		public DoubleParameter Area
        {
		    // The subscription happens lazily on the first read, since the field initializer
		    // attaches no handler. The flag stops repeated reads from adding the same handler more
		    // than once.
		    get
		    {
				if (!__observableParameter_AreaSubscribed && area is not null)
				{
					area.PropertyChanged += OnAreaParameterChanged;
					__observableParameter_AreaSubscribed = true;
				}
				return this.area;
		    }
            set
            {
                // The static Equals returns true for the same reference or when the parameter
                // type's Equals override matches. In that case nothing is rewired and no change is
                // raised.
                if (!Equals(this.area, value))
                {
					// The handler is detached from the outgoing instance so that later edits to it
					// no longer raise Area changes on this device.
					DoubleParameter __oldValue = area;
					if (__oldValue is not null)
					{
						__oldValue.PropertyChanged -= OnAreaParameterChanged;
						__observableParameter_AreaSubscribed = false;
					}
                    this.area = value;
					// A null value leaves the flag false, so a later non-null assignment or getter
					// read will subscribe again.
					if (value is not null)
					{
						value.PropertyChanged += OnAreaParameterChanged;
						__observableParameter_AreaSubscribed = true;
					}
                    // Raised whenever the reference actually changed, including when it was set to
                    // null.
                    this.OnPropertyChanged("Area");
				}
            }
        }
		private bool __observableParameter_AreaSubscribed;

		/// <summary>
		/// Only UserValue edits are forwarded. Other notifications from the parameter, such as an
		/// Editable change, do not raise Area.
		/// </summary>
		private void OnAreaParameterChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ParameterBase.UserValue))
			{
				this.OnPropertyChanged("Area");
			}
		}

		/// <summary>
		/// Gets or sets the BH curve parameter.
		/// </summary>
		[Category("BH data point array")]
        [DisplayName("Magnetic field - Magnetic flux density Matrix")]
        [Description("Magnetic field - Magnetic flux density Matrix (see documentation)")]
		[System.Windows.Controls.WpfPropertyGrid.PropertyOrder(4)]
		public DoubleMatrixParameter BHCurve
        {
		    // Lazy subscription, with the flag guarding against a second handler, as for Area.
		    get
		    {
				if (!__observableParameter_BHCurveSubscribed && bHCurve is not null)
				{
					bHCurve.PropertyChanged += OnBHCurveParameterChanged;
					__observableParameter_BHCurveSubscribed = true;
				}
				return this.bHCurve;
		    }
            set
            {
                // An equal or identical matrix parameter is ignored, with no rewiring and no
                // notification.
                if (!Equals(this.bHCurve, value))
                {
					DoubleMatrixParameter __oldValue = bHCurve;
					if (__oldValue is not null)
					{
						__oldValue.PropertyChanged -= OnBHCurveParameterChanged;
						__observableParameter_BHCurveSubscribed = false;
					}
                    this.bHCurve = value;
					if (value is not null)
					{
						value.PropertyChanged += OnBHCurveParameterChanged;
						__observableParameter_BHCurveSubscribed = true;
					}
                    this.OnPropertyChanged("BHCurve");
				}
            }
        }
		private bool __observableParameter_BHCurveSubscribed;

		/// <summary>
		/// Editing the matrix text changes UserValue, which is reported to listeners as a change of
		/// BHCurve itself.
		/// </summary>
		private void OnBHCurveParameterChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ParameterBase.UserValue))
			{
				this.OnPropertyChanged("BHCurve");
			}
		}

		/// <summary>
		/// Gets or sets the BH data type.
		/// </summary>
		[Category("BH data type")]
        [DisplayName("BH data type")]
        [Description("Nonlinear magnetic data type")]
		[System.Windows.Controls.WpfPropertyGrid.PropertyOrder(3)]
		public NonlinearCoreBHTypeParameter BHDataType
        {
		    // Subscribing here also matters for the constructor, whose first read of BHDataType
		    // happens inside UpdateBHDataTypeEditable.
		    get
		    {
				if (!__observableParameter_BHDataTypeSubscribed && bHDataType is not null)
				{
					bHDataType.PropertyChanged += OnBHDataTypeParameterChanged;
					__observableParameter_BHDataTypeSubscribed = true;
				}
				return this.bHDataType;
		    }
            set
            {
                // Unlike the other setters, this one also recomputes which parameters are
                // editable.
                if (!Equals(this.bHDataType, value))
                {
					NonlinearCoreBHTypeParameter __oldValue = bHDataType;
					if (__oldValue is not null)
					{
						__oldValue.PropertyChanged -= OnBHDataTypeParameterChanged;
						__observableParameter_BHDataTypeSubscribed = false;
					}
                    this.bHDataType = value;
					if (value is not null)
					{
						value.PropertyChanged += OnBHDataTypeParameterChanged;
						__observableParameter_BHDataTypeSubscribed = true;
					}
					// Editability is refreshed after the handler is moved and before BHDataType is
					// raised. Listeners reacting to the change therefore already see the new
					// Editable flags. A null value skips the refresh, and the flags keep their
					// last state.
					if (value is not null)
					{
						OnBHDataTypeParameterChanged(value);
					}
                    this.OnPropertyChanged("BHDataType");
				}
            }
        }
		private bool __observableParameter_BHDataTypeSubscribed;

		/// <summary>
		/// Reacts to an edit of the data type's UserValue, for example from "0" to "1", by
		/// refreshing editability and then re-raising BHDataType.
		/// </summary>
		private void OnBHDataTypeParameterChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ParameterBase.UserValue))
			{
				// The current field is used rather than the sender. The refresh reads BHDataType
				// again anyway, so it always works from the instance held now.
				var value = bHDataType;
				if (value is not null)
				{
				OnBHDataTypeParameterChanged(value);
				}
				this.OnPropertyChanged("BHDataType");
			}
		}

		/// <summary>
		/// The argument is not read; the method recomputes editability from the current BHDataType
		/// property.
		/// </summary>
		private void OnBHDataTypeParameterChanged(NonlinearCoreBHTypeParameter value)
		{
			UpdateBHDataTypeEditable();
		}

		/// <summary>
		/// Gets or sets saturated flux density B.
		/// </summary>
		[Category("Saturated magnetic flux density")]
        [DisplayName("Saturated magnetic flux density [T]")]
        [Description("Saturated magnetic flux density, in T")]
		[System.Windows.Controls.WpfPropertyGrid.PropertyOrder(6)]
		public DoubleParameter B_sat
        {
		    // Lazy subscription, as for Area. B_sat starts non-editable and only becomes editable
		    // when the data type parses as 1.
		    get
		    {
				if (!__observableParameter_B_satSubscribed && b_sat is not null)
				{
					b_sat.PropertyChanged += OnB_satParameterChanged;
					__observableParameter_B_satSubscribed = true;
				}
				return this.b_sat;
		    }
            set
            {
                // An unchanged reference or an Equals-equal value leaves subscriptions and
                // listeners untouched.
                if (!Equals(this.b_sat, value))
                {
					DoubleParameter __oldValue = b_sat;
					if (__oldValue is not null)
					{
						__oldValue.PropertyChanged -= OnB_satParameterChanged;
						__observableParameter_B_satSubscribed = false;
					}
                    this.b_sat = value;
					if (value is not null)
					{
						value.PropertyChanged += OnB_satParameterChanged;
						__observableParameter_B_satSubscribed = true;
					}
                    this.OnPropertyChanged("B_sat");
				}
            }
        }
		private bool __observableParameter_B_satSubscribed;

		/// <summary>
		/// Forwards only UserValue edits as a B_sat change.
		/// </summary>
		private void OnB_satParameterChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ParameterBase.UserValue))
			{
				this.OnPropertyChanged("B_sat");
			}
		}

		/// <summary>
		/// Gets or sets the nonlinear core function type.
		/// </summary>
		[Category("Nonlinear Core Function type")]
        [DisplayName("Nonlinear Core Function type")]
        [Description("Nonliinear Function type")]
		[System.Windows.Controls.WpfPropertyGrid.PropertyOrder(5)]
		public NonlinearCoreFunctionTypeParameter FunctionType
        {
		    // Lazy subscription, as for Area. The field starts with Editable set to false until
		    // UpdateBHDataTypeEditable runs.
		    get
		    {
				if (!__observableParameter_FunctionTypeSubscribed && functionType is not null)
				{
					functionType.PropertyChanged += OnFunctionTypeParameterChanged;
					__observableParameter_FunctionTypeSubscribed = true;
				}
				return this.functionType;
		    }
            set
            {
                // A replacement instance keeps its own Editable flag, since this setter does not
                // call UpdateBHDataTypeEditable.
                if (!Equals(this.functionType, value))
                {
					NonlinearCoreFunctionTypeParameter __oldValue = functionType;
					if (__oldValue is not null)
					{
						__oldValue.PropertyChanged -= OnFunctionTypeParameterChanged;
						__observableParameter_FunctionTypeSubscribed = false;
					}
                    this.functionType = value;
					if (value is not null)
					{
						value.PropertyChanged += OnFunctionTypeParameterChanged;
						__observableParameter_FunctionTypeSubscribed = true;
					}
                    this.OnPropertyChanged("FunctionType");
				}
            }
        }
		private bool __observableParameter_FunctionTypeSubscribed;

		/// <summary>
		/// Only UserValue edits raise FunctionType.
		/// </summary>
		private void OnFunctionTypeParameterChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ParameterBase.UserValue))
			{
				this.OnPropertyChanged("FunctionType");
			}
		}

		/// <summary>
		/// Gets or sets length of magnetic flux flux path.
		/// </summary>
		[Category("Length of flux path")]
        [DisplayName("Length of flux path [m]")]
        [Description("Length of flux path, in m")]
		[System.Windows.Controls.WpfPropertyGrid.PropertyOrder(2)]
		public DoubleParameter Length
        {
		    // Lazy subscription, as for Area. Length is never switched by the data type, so it
		    // keeps whatever Editable state the parameter itself has.
		    get
		    {
				if (!__observableParameter_LengthSubscribed && length is not null)
				{
					length.PropertyChanged += OnLengthParameterChanged;
					__observableParameter_LengthSubscribed = true;
				}
				return this.length;
		    }
            set
            {
                // Rewires the UserValue handler only when the reference really changes.
                if (!Equals(this.length, value))
                {
					DoubleParameter __oldValue = length;
					if (__oldValue is not null)
					{
						__oldValue.PropertyChanged -= OnLengthParameterChanged;
						__observableParameter_LengthSubscribed = false;
					}
                    this.length = value;
					if (value is not null)
					{
						value.PropertyChanged += OnLengthParameterChanged;
						__observableParameter_LengthSubscribed = true;
					}
                    this.OnPropertyChanged("Length");
				}
            }
        }
		private bool __observableParameter_LengthSubscribed;

		/// <summary>
		/// Forwards only UserValue edits as a Length change.
		/// </summary>
		private void OnLengthParameterChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ParameterBase.UserValue))
			{
				this.OnPropertyChanged("Length");
			}
		}

		/// <summary>
		/// Gets or sets u_sat parameter.
		/// </summary>
		[Category("Permeability after saturation")]
        [DisplayName("Permeability after saturation  [T/(A/m)]")]
        [Description("Permeability after saturation, in T/(A/m)")]
		[System.Windows.Controls.WpfPropertyGrid.PropertyOrder(8)]
		public DoubleParameter Mu_sat
        {
		    // Lazy subscription, as for Area. Mu_sat is one of the four parameters made editable
		    // only for data type 1.
		    get
		    {
				if (!__observableParameter_Mu_satSubscribed && mu_sat is not null)
				{
					mu_sat.PropertyChanged += OnMu_satParameterChanged;
					__observableParameter_Mu_satSubscribed = true;
				}
				return this.mu_sat;
		    }
            set
            {
                // As with FunctionType, a new instance assigned here keeps its own Editable flag
                // until the next editability refresh.
                if (!Equals(this.mu_sat, value))
                {
					DoubleParameter __oldValue = mu_sat;
					if (__oldValue is not null)
					{
						__oldValue.PropertyChanged -= OnMu_satParameterChanged;
						__observableParameter_Mu_satSubscribed = false;
					}
                    this.mu_sat = value;
					if (value is not null)
					{
						value.PropertyChanged += OnMu_satParameterChanged;
						__observableParameter_Mu_satSubscribed = true;
					}
                    this.OnPropertyChanged("Mu_sat");
				}
            }
        }
		private bool __observableParameter_Mu_satSubscribed;

		/// <summary>
		/// Only UserValue edits raise Mu_sat.
		/// </summary>
		private void OnMu_satParameterChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ParameterBase.UserValue))
			{
				this.OnPropertyChanged("Mu_sat");
			}
		}

		/// <summary>
		/// Gets or sets u_unsat parameter.
		/// </summary>
		[Category("Permeability before saturation")]
        [DisplayName("Permeability before saturation  [T/(A/m)]")]
        [Description("Permeability before saturation, in T/(A/m)")]
		[System.Windows.Controls.WpfPropertyGrid.PropertyOrder(7)]
		public DoubleParameter Mu_unsat
        {
		    // Lazy subscription, as for Area. Mu_unsat is editable only when the data type parses
		    // as 1.
		    get
		    {
				if (!__observableParameter_Mu_unsatSubscribed && mu_unsat is not null)
				{
					mu_unsat.PropertyChanged += OnMu_unsatParameterChanged;
					__observableParameter_Mu_unsatSubscribed = true;
				}
				return this.mu_unsat;
		    }
            set
            {
                // The handler moves from the old to the new instance before the change is raised,
                // so no edit to the old one leaks through afterwards.
                if (!Equals(this.mu_unsat, value))
                {
					DoubleParameter __oldValue = mu_unsat;
					if (__oldValue is not null)
					{
						__oldValue.PropertyChanged -= OnMu_unsatParameterChanged;
						__observableParameter_Mu_unsatSubscribed = false;
					}
                    this.mu_unsat = value;
					if (value is not null)
					{
						value.PropertyChanged += OnMu_unsatParameterChanged;
						__observableParameter_Mu_unsatSubscribed = true;
					}
                    this.OnPropertyChanged("Mu_unsat");
				}
            }
        }
		private bool __observableParameter_Mu_unsatSubscribed;

		/// <summary>
		/// Forwards only UserValue edits as a Mu_unsat change.
		/// </summary>
		private void OnMu_unsatParameterChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ParameterBase.UserValue))
			{
				this.OnPropertyChanged("Mu_unsat");
			}
		}
	}
}
