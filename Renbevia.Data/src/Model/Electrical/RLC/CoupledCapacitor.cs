/*
 * Models a coupled capacitor whose drawn symbol, pins and scopes follow an integer count
 * parameter. The count, a capacitance matrix and an initial-voltage array are held as observable
 * parameters. Each property subscribes to its parameter's PropertyChanged on first read and turns
 * UserValue changes into property-change notifications. Only a count change rebuilds the device:
 * the count is clamped to 2..20, one symbol and two pins are drawn per capacitor, and the scope
 * list is trimmed or extended to two scopes per capacitor. The constructor runs this rebuild once,
 * so a new device starts drawn with three capacitors.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System;
using System.Windows.Controls.WpfPropertyGrid;

namespace Renbevia.Data.Model.Electrical.RLC
{
    public class CoupledCapacitor : Device, IDeviceWithVariablePinNumbers
    {
        public override string LibraryItemName
        {
            get { return "Capacitor (Coupled)"; }
            // Assignments are ignored, so the library name stays fixed whatever a caller or
            // serializer writes.
            set { }
        }

        public override ModelType ModelType
        {
            get { return ModelType.CoupledCapacitorType; }
        }

        protected override List<ParameterBase> GetParameters()
        {
            return new List<ParameterBase>() { NumberOfCapacitors, Capacitance,Vinit };
        }

        public override string Prefix { get; set; } = "C";
        public override IList<DevicePin> Pins { get; protected set; } = new List<DevicePin>();
        public override List<Scope> Scopes { get; set; } = new List<Scope>();
        public override IList<IDeviceShape> Shapes { get; protected set; } = new List<IDeviceShape>();

        /// <summary>
        /// The defaults agree in size: three capacitors, a 3x3 matrix with 1u on the diagonal and
        /// 1n elsewhere, and three zero initial voltages. A later count change does not resize the
        /// matrix or the voltage array in this class.
        /// </summary>
        [ObservableParameter]
        private IntParameter numberOfCapacitors = 3;
        [ObservableParameter]
        private DoubleMatrixParameter capacitance = "[1u 1n 1n; 1n 1u 1n; 1n 1n 1u]";
        [ObservableParameter]
        private DoubleArrayParameter vinit = "[0 0 0]";

        public CoupledCapacitor() : base()
        {
            // Reading NumberOfCapacitors here also attaches the count handler through the getter,
            // so user edits to the count rebuild the device from then on.
            NumberOfCapacitorsChanged();
        }

        private void NumberOfCapacitorsChanged()
        {
            // When the entered text does not parse, the method returns early and the existing
            // pins, shapes and scopes stay as they were.
            if (!NumberOfCapacitors.TryParseValue(out int num))
                return;
            // Out-of-range counts are written back clamped. Entering 1 stores 2 and entering 25
            // stores 20, so the stored parameter matches what gets drawn.
            if (num < 2)
            {
                NumberOfCapacitors.Set(2);
                num = 2;
            }
            if (num > 20)
            {
                NumberOfCapacitors.Set(20);
                num = 20;
            }
            UpdateSymbolScopesAndPins();
        }

        private void UpdateSymbolScopesAndPins()
        {
            if (!NumberOfCapacitors.TryParseValue(out int num))
                return;

            // Each capacitor takes two grid units of height. With 3 capacitors the body is 6 by 6,
            // and the rows sit at Y = 1, 3 and 5.
            UnrotatedHeight = 2 * num;
            UnrotatedWidth = 6;

            List<IDeviceShape> shapes = new List<IDeviceShape>();

            // Redraw pins
            Pins.Clear();
            for (int i = 0; i < num; i++)
            {
                string name = $"C{i + 1}";

                int Y = i * 2 + 1;

                // draw capacitor symbol
                float _y = (float)Y / (float)UnrotatedHeight;
                float dY = 0.65f / UnrotatedHeight;

                // The symbol is built from a left lead from 0 to 0.4, a right lead from 0.6 to 1,
                // and two vertical plates at 0.4 and 0.6. The name label sits just below the row
                // centre.
                shapes.AddRange(new List<IDeviceShape>
                {
                    new DeviceSegmentShape(0, 0.4, _y, _y, this),
                    new DeviceSegmentShape(0.6, 1, _y, _y, this),
                    new DeviceSegmentShape(0.4, 0.4, _y-dY, _y+dY, this),
                    new DeviceSegmentShape(0.6, 0.6, _y-dY, _y+dY, this),
                    new DeviceTextShape(new PointF{ X = 0.5f, Y = _y + 0.4f / UnrotatedHeight}, 3, name, this, 0.5f) //name
                });

                if (i < num - 1)
                {
                    // draw terminal
                    float ty = _y + 1f / UnrotatedHeight;
                    float tdy = 0.06f / UnrotatedHeight;

                    shapes.AddRange(new List<IDeviceShape>
                    {
                        new DeviceSegmentShape(0.2,0.8, ty-tdy, ty-tdy, this)
                        {
                            Width = 0.07f
                        },
                        new DeviceSegmentShape(0.2,0.8, ty+tdy, ty+tdy, this)
                        {
                            Width = 0.07f
                        }
                    });
                }

                // Pins are added in the order C1P, C1N, C2P, C2N and so on, so capacitor i owns
                // pin indices 2i and 2i+1. The P pin is on the west edge at x = 0 and the N pin is
                // on the east edge at x = UnrotatedWidth, both on the capacitor's row.
                Pins.Add(new DevicePin(0, Y, SignalType.Electrical, $"{name}P", Direction.West, this));
                Pins.Add(new DevicePin(UnrotatedWidth, Y, SignalType.Electrical, $"{name}N", Direction.East, this));
            }

            // Setting parameter display attributes
            Name.set_display_attributes(false, 2, -1, 2, 1);
            Capacitance.set_display_attributes(false, 2, 2, 2, 1);
            Vinit.set_display_attributes(false, 2, 3, 2, 1);
            NumberOfCapacitors.set_display_attributes(false, 2, 3, 2, 1);

            // Pins are cleared and refilled in place, but the shape list is replaced as a whole
            // with the newly built one.
            Shapes = shapes;

            SetColors(SignalType.Electrical);
            AddPositivePinFlag(new PointF(0.1f, 0.2f / UnrotatedHeight), SignalType.Electrical);

            // Delete footprint
            Footprint = null;

            // Update Scopes
            UpdateScopes();
        }

        private void UpdateScopes()
        {
            // A null list, for example after deserialization, is replaced with an empty one so the
            // count logic below can run.
            if(Scopes == null)
            {
                Scopes = new List<Scope>();
            }

            if (!NumberOfCapacitors.TryParseValue(out int num))
                return;

            // State is captured by scope name before anything is removed. Scopes that are re-added
            // under the same name can then get their earlier state back.
            var oldScopeStates = Scope.CaptureStateByName(Scopes);

            // Surplus scopes are removed from the end. Going from 5 capacitors (10 scopes) to 3
            // removes indices 9 down to 6, leaving the pairs for C1 to C3.
            if (Scopes.Count> 2 * num)
            {
                for (int i = Scopes.Count; i > 2*num; i--)
                {
                    Scopes.RemoveAt(i-1);
                }
            }

            // Existing scopes are taken to be voltage/current pairs for the first capacitors, so
            // new pairs start at Scopes.Count/2. With 4 scopes and num = 3, only C3's pair is
            // added, using branch index 2.
            for (int i = Scopes.Count/2; i < num; i++)
            {
                string name = $"C{i + 1}";
                string scope_name_V = name + " - Voltage";
                string scope_name_I = name + " - Current";

                Scopes.Add(Scope.CreatePreservingState(scope_name_V, ScopeType.BranchVoltage, i, oldScopeStates, applyMarkers: false));
                Scopes.Add(Scope.CreatePreservingState(scope_name_I, ScopeType.BranchCurrent, i, oldScopeStates, applyMarkers: false));
            }

            OnPropertyChanged(nameof(ScopesCollection));
        }

        public void SetSameNumberOfPins(IDeviceWithVariablePinNumbers obj)
        {
            // Only the count is copied, and only from another CoupledCapacitor. Each device keeps
            // its own parameter object, so a later edit through one does not reach the other.
            if (obj is CoupledCapacitor otherCapacitor)
            {
                NumberOfCapacitors.UserValue = otherCapacitor.NumberOfCapacitors.UserValue;
            }
        }

        /// <summary>
        /// The handler is attached in the getter because a field initializer cannot refer to an
        /// instance method. The flag stops repeated reads from attaching it again. The setter
        /// detaches the handler from the old parameter object, attaches it to the new one, and
        /// rebuilds the device straight away.
        /// </summary>
        [DisplayName("Number of Capacitors"),PropertyOrder(0)]
        public IntParameter NumberOfCapacitors
        {
            get
            {
                if (!__observableParameter_NumberOfCapacitorsSubscribed && numberOfCapacitors is not null) 
                { 
                    numberOfCapacitors.PropertyChanged += OnNumberOfCapacitorsParameterChanged; 
                    __observableParameter_NumberOfCapacitorsSubscribed = true; 
                }
                return numberOfCapacitors;
            }
            set
            {
                if (!EqualityComparer<IntParameter>.Default.Equals(numberOfCapacitors, value))
                {
                    IntParameter old = numberOfCapacitors;
                    if (old is not null) 
                    { 
                        old.PropertyChanged -= OnNumberOfCapacitorsParameterChanged; 
                        __observableParameter_NumberOfCapacitorsSubscribed = false; 
                    }
                    numberOfCapacitors = value;
                    if (value is not null) 
                    { 
                        value.PropertyChanged += OnNumberOfCapacitorsParameterChanged; 
                        __observableParameter_NumberOfCapacitorsSubscribed = true; 
                    }
                    if (value is not null) 
                    {
                        // A newly assigned parameter object raises no UserValue change of its own,
                        // so the rebuild is triggered here directly.
                        OnNumberOfCapacitorsParameterChanged(value);
                    }
                    OnPropertyChanged(nameof(NumberOfCapacitors));
                }
            }
        }

        /// <summary>
        /// This flag is true only while the current numberOfCapacitors object has the handler
        /// attached. It is cleared when that object is swapped out in the setter.
        /// </summary>
        private bool __observableParameter_NumberOfCapacitorsSubscribed = false;
        private void OnNumberOfCapacitorsParameterChanged(object sender, PropertyChangedEventArgs e) 
        { 
            // Only UserValue changes lead to a rebuild. The handler acts on the current field
            // rather than on the sender, and changes to other properties are ignored.
            if (e.PropertyName == nameof(ParameterBase.UserValue)) 
            { 
                var __typed_sender = numberOfCapacitors; 
                if (__typed_sender is not null) 
                {  
                    OnNumberOfCapacitorsParameterChanged(__typed_sender); 
                } 
                OnPropertyChanged(nameof(NumberOfCapacitors));
            } 
        }

        private void OnNumberOfCapacitorsParameterChanged(IntParameter value)
        {
            NumberOfCapacitorsChanged();
        }

        /// <summary>
        /// The subscription pattern matches NumberOfCapacitors. However, a matrix change only
        /// raises a Capacitance notification: it does not rebuild the device, and the setter does
        /// not call the handler.
        /// </summary>
        [Category("Capacitance"), PropertyOrder(1), DisplayName("Capacitance Matrix [F]"), Description("Capacitance value, in F"), Browsable(true)]
        [NotMapped]
        public DoubleMatrixParameter Capacitance
        {
            get
            {
                if (!__observableParameter_CapacitanceSubscribed && capacitance is not null) 
                { 
                    capacitance.PropertyChanged += OnCapacitanceParameterChanged; 
                    __observableParameter_CapacitanceSubscribed = true; 
                }
                return capacitance;
            }
            set
            {
                if (!EqualityComparer<DoubleMatrixParameter>.Default.Equals(capacitance, value))
                {
                    DoubleMatrixParameter old = capacitance;
                    if (old is not null) 
                    { 
                        old.PropertyChanged -= OnCapacitanceParameterChanged; 
                        __observableParameter_CapacitanceSubscribed = false; 
                    }
                    capacitance = value;
                    if (value is not null) 
                    { 
                        value.PropertyChanged += OnCapacitanceParameterChanged; 
                        __observableParameter_CapacitanceSubscribed = true; 
                    }
                    OnPropertyChanged(nameof(Capacitance));
                }
            }
        }

        private bool __observableParameter_CapacitanceSubscribed = false;
        /// <summary>
        /// A UserValue change on the matrix is passed on as a Capacitance property change. Nothing
        /// else is recalculated.
        /// </summary>
        private void OnCapacitanceParameterChanged(object sender, PropertyChangedEventArgs e) 
        { 
            if (e.PropertyName == nameof(ParameterBase.UserValue)) 
            { 
                var __typed_sender = capacitance; 
                OnPropertyChanged(nameof(Capacitance));
            } 
        }

        /// <summary>
        /// The initial voltages hold one entry per capacitor in the default value. Like the matrix,
        /// changes to them only raise a notification.
        /// </summary>
        [Category("Initial Conditions"), PropertyOrder(2), DisplayName("Initial voltage [V]"), Description("Capacitor voltage, in V")]
        [NotMapped]
        public DoubleArrayParameter Vinit
        {
            get
            {
                if (!__observableParameter_VinitSubscribed && vinit is not null) 
                { 
                    vinit.PropertyChanged += OnVinitParameterChanged; 
                    __observableParameter_VinitSubscribed = true; 
                }
                return vinit;
            }
            set
            {
                if (!EqualityComparer<DoubleArrayParameter>.Default.Equals(vinit, value))
                {
                    DoubleArrayParameter old = vinit;
                    if (old is not null) 
                    { 
                        old.PropertyChanged -= OnVinitParameterChanged; 
                        __observableParameter_VinitSubscribed = false; 
                    }
                    vinit = value;
                    if (value is not null) 
                    { 
                        value.PropertyChanged += OnVinitParameterChanged; 
                        __observableParameter_VinitSubscribed = true; 
                    }
                    OnPropertyChanged(nameof(Vinit));
                }
            }
        }

        private bool __observableParameter_VinitSubscribed = false;
        /// <summary>
        /// A UserValue change on the voltage array is passed on as a Vinit property change. Other
        /// property names are ignored.
        /// </summary>
        private void OnVinitParameterChanged(object sender, PropertyChangedEventArgs e) 
        { 
            if (e.PropertyName == nameof(ParameterBase.UserValue)) 
            { 
                var __typed_sender = vinit; 
                OnPropertyChanged(nameof(Vinit));
            } 
        }
    }
}
