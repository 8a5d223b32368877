/*
 * ThermalDevice is the base for devices that can carry semiconductor thermal data. Assigning
 * ThermalData runs UpdateThermalPins, which adds or removes the thermal losses pin and its marker
 * shape and then calls UpdateScopes to add or remove the five thermal scopes. The same setter
 * shows or hides the loss-frequency parameter. Subclasses supply the losses pin location and
 * direction, which are read when pin and marker are first built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Linq;
using System.Windows.Controls.WpfPropertyGrid;
using Renbevia.Data.Drawing;
using Renbevia.Data.Thermal;

namespace Renbevia.Data.Thermal
{
    public abstract class ThermalDevice : Device
    {
        /// <summary>
        /// One set of Scope objects per device. UpdateScopes adds them by index 0 to 4, so this
        /// order must match the types it checks there, and removing and re-adding reuses the same
        /// objects.
        /// </summary>
        List<Scope> ThermalScopes { get; set; }
                    = new List<Scope>()
                    {
                        new Scope("Junction Temperature (°)", ScopeType.ThermalJunctionTemperature, false, 0)
                        ,new Scope("Losses - Conduction (W)", ScopeType.ThermalConductionLosses, false, 0)
                        , new Scope("Losses - Switching (W)", ScopeType.ThermalSwitchingLosses, false, 0)
                        , new Scope("Energy - Switching (J)", ScopeType.ThermalSwitchingEnergy, false, 0)
                        ,new Scope("Losses - Total (W)", ScopeType.ThermalTotalLosses, false, 0)
                    };

        /// <summary>
        /// The location of the losses pin
        /// </summary>
        [NotMapped]
        protected abstract PointI LossesPinLocation { get; }
        /// <summary>
        /// Also sets the marker offset in UpdateThermalPins: North shifts it on the Y axis, any
        /// other direction on the X axis.
        /// </summary>
        [NotMapped]
        protected abstract Direction LossesPinDirection { get; }
        /// <summary>
        /// The location of the junction temperature pin; only some devices place one
        /// </summary>
        [NotMapped]
        protected virtual PointI JunctionTemperaturePinLocation { get; }
        [NotMapped]
        protected virtual Direction JunctionTemperaturePinDirection { get; }
        [NotMapped]
        public DevicePin LossesPin { get; private set; }

        private ThermalData thermalData;

        [Category("Thermal")]
        [DisplayName("Semiconductor Thermal Data")]
        [Description("Semiconductor Thermal Data")]
        [PropertyOrder(2)]
        [NotMapped]
        public ThermalData ThermalData
        {
            get
            {
                return thermalData;
            }
            set
            {
                // Pins are rebuilt only when value != the stored data; the visibility line runs on
                // every set, so the frequency field shows exactly while data is present.
                if (value != thermalData)
                {
                    SetProperty(ref thermalData, value);
                    UpdateThermalPins();
                }
                LossCalculationFrequency.Visible = thermalData != null;
            }
        }
        [Category("Thermal")]
        [DisplayName("Loss Calculation Frequency (Hz)")]
        [Description("Loss Calculation Frequency (Hz)")]
        [PropertyOrder(3)]
        [NotMapped]
        public DoubleParameterWithVisibility LossCalculationFrequency
        {
            // Copies only UserValue into the existing parameter instead of replacing it, so the
            // object whose Visible flag the ThermalData setter controls stays the same; a null
            // value throws.
            get => lossCalculationFrequency; set
            {
                LossCalculationFrequency.UserValue = value.UserValue;
                OnPropertyChanged("LossCalculationFrequency");
            }
        }

        /// <summary>
        /// Initialized from text through the parameter type's conversion from string.
        /// </summary>
        DoubleParameterWithVisibility lossCalculationFrequency = "1k";

        [Category("Thermal")]
        [DisplayName("Initial Temperature (°)")]
        [Description("Initial junction temperature (°)")]
        [PropertyOrder(4)]
        [NotMapped]
        public DoubleParameter InitialTemperature { get; set; } = 25;

        [Category("Thermal")]
        [DisplayName("Show Junction Temperature Control Pin")]
        [Description("Show Junction Temperature Control Pin")]
        [PropertyOrder(5)]
        [NotMapped]
        public BoolParameter ShowJunctionTemperatureControlPin { get; set; } = false;

        public ICollection<ThermalDataVariable> CustomVariables { get; set; } = new List<ThermalDataVariable>();

        /// <summary>
        /// Ids kept by a JSON project until its references are resolved on load; not stored in the database.
        /// </summary>
        [NotMapped]
        public Dictionary<string, List<string>> Additional_Data { get; set; }

        protected ThermalDevice()
        {
        }


        /// <summary>
        /// Thermal shapes added to the device while thermal data is set
        /// </summary>
        protected List<IDeviceShape> ThermalPinShapes { get; set; }

        /// <summary>
        /// should be called whenever the thermalData property is set.
        /// </summary>
        protected void UpdateThermalPins()
        {
            // The marker shape is built once, from the pin location, direction and unrotated size
            // at that moment, and later calls reuse it. Example: a pin at (10, 0) on a 20 by 40
            // device facing North gives (0.5, 0.22); facing any other way it gives (0.33, 0).
            if (ThermalPinShapes == null)
            {
                var rotatedOffset = LossesPinDirection == Direction.North ? new PointF(0, -1 * 0.22f) : new PointF(0.17f, 0);
                double x = (double)LossesPinLocation.X / UnrotatedWidth - rotatedOffset.X, y = (double)LossesPinLocation.Y / UnrotatedHeight - rotatedOffset.Y;
                DeviceTextShape thermalLines = new DeviceTextShape((x, y), 3f, "≈", this) { Color = DefaultColors.ThermalDevice };
                ThermalPinShapes = new List<IDeviceShape>() { thermalLines };
            }
            // Every pin of thermal signal type is gathered first and then removed, so Pins is not
            // changed while it is enumerated.
            List<DevicePin> toBeRemovedPins = new List<DevicePin>();
            foreach (DevicePin pin in Pins)
            {
                if (pin.Type == SignalType.Thermal)
                {
                    toBeRemovedPins.Add(pin);
                }
            }
            foreach (DevicePin pin in toBeRemovedPins)
            {
                Pins.Remove(pin);
            }
            // Marker shapes are removed before the branch and re-added only when data is set, so
            // repeated calls do not stack them.
            foreach (IDeviceShape item in ThermalPinShapes)
            {
                Shapes.Remove(item);
            }
            if (ThermalData == null)
            {
                LossesPin = null;
            }
            else
            {
                // The pin object is kept across calls while data stays set and dropped once data
                // is cleared, so the next assignment creates a fresh one.
                if (LossesPin == null)
                {
                    LossesPin = new DevicePin(LossesPinLocation.X, LossesPinLocation.Y, SignalType.Thermal, "semiconductor_losses_source", LossesPinDirection, this);
                }
                Pins.Add(LossesPin);
                foreach (IDeviceShape item in ThermalPinShapes)
                {
                    Shapes.Add(item);
                }
            }

            UpdateScopes();
            Footprint = null;
        }

        /// <summary>
        /// adds the thermal scopes when thermal data is set
        /// and removes them when it is not
        /// </summary>
        protected void UpdateScopes()
        {
            if (ThermalData == null)
            {
                // ToList takes a snapshot so scopes can be removed during the loop; any scope of
                // the five thermal types is removed, including ones not taken from ThermalScopes.
                foreach (Scope scope in Scopes.ToList())
                {
                    if (isThermalScope(scope))
                    {
                        Scopes.Remove(scope);
                    }
                }
            }
            else
            {
                // Each type is added only when no scope of that type exists. Repeated calls add no
                // duplicates, and an existing scope of that type is kept rather than replaced.
                if (Scopes.All(s => s.Type != ScopeType.ThermalJunctionTemperature))
                {
                    Scopes.Add(ThermalScopes[0]);
                }
                if (Scopes.All(s => s.Type != ScopeType.ThermalConductionLosses))
                {
                    Scopes.Add(ThermalScopes[1]);
                }
                if (Scopes.All(s => s.Type != ScopeType.ThermalSwitchingLosses))
                {
                    Scopes.Add(ThermalScopes[2]);
                }
                if (Scopes.All(s => s.Type != ScopeType.ThermalSwitchingEnergy))
                {
                    Scopes.Add(ThermalScopes[3]);
                }
                if (Scopes.All(s => s.Type != ScopeType.ThermalTotalLosses))
                {
                    Scopes.Add(ThermalScopes[4]);
                }
            }
            bool isThermalScope(Scope s)
            {
                return s.Type == ScopeType.ThermalJunctionTemperature
                        || s.Type == ScopeType.ThermalConductionLosses
                        || s.Type == ScopeType.ThermalSwitchingEnergy
                        || s.Type == ScopeType.ThermalSwitchingLosses
                        || s.Type == ScopeType.ThermalTotalLosses;
            }
            // Raised in both branches, even when no scope changed.
            OnPropertyChanged(nameof(ScopesCollection));
        }
    }
}
