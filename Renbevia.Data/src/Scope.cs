using System;
using System.Collections.Generic;
using System.Linq;

namespace Renbevia.Data
{
    /// <summary>
    /// Base probe type. Subclasses fix the name and unit. A custom-named scope gets its unit from
    /// keywords in its name.
    /// </summary>
    public class Scope : EntityBase
    {
        private bool _enabled;
        private Guid _ID;
        private string _name;
        private string _signalName;

        /// <summary>
        /// A new scope always gets a fresh Guid, so two scopes with the same name and type still
        /// differ by ID.
        /// </summary>
        public Scope(string name, ScopeType type, bool enabled = false, int pin_index = 0)
        {
            Name = name;
            Enabled = enabled;
            ID = Guid.NewGuid();
            Type = type;
            Pin_index = pin_index;
        }

        public int Pin_index { get; private set; }

        public bool Enabled { get => _enabled; set => SetProperty(ref _enabled, value); }
        public Guid ID { get => _ID; set => SetProperty(ref _ID, value); }
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public ScopeType Type { get; protected set; }

        /// <summary>
        /// The name of the signal this scope shows, when it differs from the scope name; null
        /// until a project sets it.
        /// </summary>
        public string SignalName { get => _signalName; set => SetProperty(ref _signalName, value); }

        /// <summary>
        /// Returns new instances on each call, so devices never share scope objects or their
        /// Enabled state.
        /// </summary>
        public static List<Scope> BranchDeviceScopes()
        {
            return new List<Scope>()
            {
                new BranchVoltageScope(),
                new BranchCurrentScope()
            };
        }

        /// <summary>
        /// Thermal counterpart of the branch probes: temperature takes the voltage slot and heat
        /// flow takes the current slot.
        /// </summary>
        public static List<Scope> BranchThermalDeviceScopes()
        {
            return new List<Scope>()
            {
                new BranchTemperatureScope(),
                new BranchHeatFlowScope()
            };
        }

        /// <summary>
        /// Magnetic counterpart of the branch probes: MMF takes the voltage slot and flux rate
        /// takes the current slot.
        /// </summary>
        public static List<Scope> BranchMagneticDeviceScopes()
        {
            return new List<Scope>()
            {
                new BranchMMFScope(),
                new BranchFluxDerivativeScope()
            };
        }

        /// <summary>
        /// The enabled state of each scope, by name, taken before a device rebuilds its scopes.
        /// When two scopes share a name, the last one wins.
        /// </summary>
        public static Dictionary<string, bool> CaptureStateByName(IEnumerable<Scope> scopes)
        {
            var states = new Dictionary<string, bool>();
            if (scopes == null) {
                return states;
            }
            foreach (var scope in scopes) {
                if (scope?.Name != null) {
                    states[scope.Name] = scope.Enabled;
                }
            }
            return states;
        }

        /// <summary>
        /// A new scope that is enabled if a scope of the same name was enabled when the states
        /// were captured; a name not captured gives a disabled scope. A scope carries no markers,
        /// so applyMarkers changes nothing.
        /// </summary>
        public static Scope CreatePreservingState(string name, ScopeType type, int pinIndex, Dictionary<string, bool> previousStates, bool applyMarkers = true)
        {
            bool enabled = previousStates != null && name != null && previousStates.TryGetValue(name, out bool wasEnabled) && wasEnabled;
            return new Scope(name, type, enabled, pinIndex);
        }

        /// <summary>
        /// Keywords are tested in order, so a name with both "Voltage" and "Current" reports "V". A
        /// name matching none of them gets an empty unit.
        /// </summary>
        public virtual string Unit()
        {
            if (Name.Contains("Voltage")) {
                return "V";
            }
            if (Name.Contains("Current")) {
                return "A";
            }
            if (Name.Contains("Temperature")) {
                return "°";
            }
            if (Name.Contains("Heat Flow")) {
                return "W";
            }
            return "";
        }
    }

    class BranchVoltageScope : Scope
    {
        public BranchVoltageScope() : base("Voltage", ScopeType.BranchVoltage) { }

        public override string Unit()
        {
            return "V";
        }
    }

    class BranchTemperatureScope : Scope
    {
        public BranchTemperatureScope() : base("Temperature", ScopeType.BranchVoltage) { }

        public override string Unit()
        {
            return "°";
        }
    }

    class BranchCurrentScope : Scope
    {
        public BranchCurrentScope() : base("Current", ScopeType.BranchCurrent) { }

        public override string Unit()
        {
            return "A";
        }
    }

    class BranchHeatFlowScope : Scope
    {
        public BranchHeatFlowScope() : base("Heat Flow", ScopeType.BranchCurrent) { }

        public override string Unit()
        {
            return "W";
        }
    }
}
