/*
 * Keeps a static catalogue of the device types that can appear in a model and answers lookups
 * against it. RegisterDeviceTypes passes each descriptor to AddDeviceDescriptor, which fills four
 * shared tables: device type, factory and descriptor keyed by library item name, plus descriptor
 * keyed by device type. Before name-based lookups read the tables, the name goes through
 * UpdateLegacyItemName, so a bare legacy name can resolve to its "Ideal ..." entry. Namespace
 * queries scan the tables and compare each registered type's CLR namespace, so they only see
 * devices already added through AddDeviceDescriptor.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Renbevia.Data;

public static partial class DeviceRegistry
{
    /// <summary>
    /// Registers every built-in descriptor one after another. Order matters when two descriptors
    /// share a library item name. A later non-deprecated descriptor replaces an earlier one. A
    /// deprecated descriptor that comes after a current one is dropped. Two deprecated descriptors
    /// with the same name end with the later one in place. Reordering these calls can change which
    /// device a saved name resolves to.
    /// </summary>
    private static void RegisterDeviceTypes()
    {
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Transformers_ABCDQ0BidirectionalPowerDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Transformers_ABCDQ0PowerDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_DeprectedACCurrentSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_ACCurrentSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_ACCurrentSourceSinus_DeprecatedDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Magnetic_Sources_ACMMFSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Magnetic_Sources_ACMMFSourceSinusoidal_DeprecatedDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Sources_ACSweepPerturbationDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_DeprecatedACVoltageSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_ACVoltageSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_ACVoltageSourceSinus_DeprecatedDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Annotation_ArrowAnnotationDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Motors_BLDCDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Code_C_CodeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Code_C_Code_ExternalDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_RLC_CapacitorDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_RLC_CoupledCapacitorDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Sources_ConstantDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Magnetic_Sources_ConstantFluxRateSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Magnetic_Sources_ConstantMMFSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_RotationalMechanical_Loads_ConstantSpeedDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_Sources_ConstantTemperatureDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_RotationalMechanical_Loads_ConstantTorqueDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Pins_ControlInPinDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Utility_ControlInConnectorLabelDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Pins_ControlOutPinDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Utility_ControlOutConnectorLabelDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_ControlledCurrentSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_Sources_ControlledHeatSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_RotationalMechanical_Loads_ControlledSpeedDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Switches_ControlledSwitchDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_Sources_ControlledTemperatureSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_Sources_ControlledTemperatureSourceSmallDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_RotationalMechanical_Loads_ControlledTorqueDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_ControlledVoltageSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_ControlledVoltageSourceSmallDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_CurrentControlledCurrentSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_CurrentControlledVoltageSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Probes_CurrentMeterDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Probes_CurrentProbeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_DCCurrentSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Motors_DCMachineDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_DCVoltageSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Transformers_DQ0ABCPowerDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_DetailedDiodeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_DetailedMOSFETDatasheetDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_DetailedMOSFETSpiceVDMOSDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_DetailedPChannelMOSFETDatasheetDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Probes_DifferentialVoltageMeterDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Probes_DifferentialVoltageProbeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_IdealDiode_DeprecatedDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_Diode_DeprecatedDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_DiodeWithReverseRecoveryDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Discrete_DiscretePIDDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Discrete_DiscreteTransferFunctionDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Discrete_EdgeDetectorDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Utility_ElectricalConnectorLabelDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Pins_ElectricalPinDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Code_ExternalLibraryDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_FMI_FMUExportDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Continous_FirstOrderTransferFunctionDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Magnetic_Probes_FluxProbeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Math_GainDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Continous_GenericTransferFunctionDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_GroundDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_Sources_ThermalGroundDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_Probes_HeatFlowMeterDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_Probes_HeatFlowProbeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_IdealIGBT_DeprecatedDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_IdealDiodeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_RotationalMechanical_Other_IdealGearboxDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_IdealIGBTDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_IdealMOSFETDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_IdealMosfetWithDiodeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Transformers_IdealTransformerDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Transformers_IdealTransformer3WindingDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Continous_IntegralDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Continous_ResettableIntegralDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Discrete_InternalResettableDigitalIntegratorDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Magnetic_Probes_MMFProbeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_IdealMOSFET_DeprecatedDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_MosfetWithDiode_DeprecatedDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Magnetic_Sources_MagneticGroundDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Discrete_MemoryDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Magnetic_Branches_NonlinearCoreDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_NonLinearCurrentSourceGenericDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_NonLinearVoltageSourceGenericDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_NonLinearVoltageSourceProductDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Continous_PIDDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Magnetic_Branches_PermeanceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_PiecewiseLinearCurrentSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_PiecewiseLinearDiodeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_PiecewiseLinearMosfetDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_PiecewiseLinearInternalMosfetDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_PiecewiseLinearVoltageSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Probes_PowerProbeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Probes_PowerProbe3PhasesDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Math_ProductMultiInputsDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Annotation_RectangleAnnotationDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Discrete_RelayDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Utility_RotationalMechanicalConnectorLabelDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Pins_RotationalMechanicalPinDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Sources_SineWaveDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Math_SinglePhasePLLDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_RotationalMechanical_Probes_SpeedProbeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Motors_IMDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_SubcircuitDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Switches_SwitchDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Discrete_THDDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_Probes_TemperatureMeterDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_Probes_TemperatureProbeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_Sources_StepTemperatureSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Annotation_TextAnnotationDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_RC_ThermalCapacitorDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Utility_ThermalConnectorLabelDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_RC_ThermalImpedanceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Pins_ThermalPinDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Thermal_RC_ThermalResistorDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Math_ThreePhasePLLDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Semiconductors_Thyristor_DeprecatedDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_RotationalMechanical_Probes_TorqueProbeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Utility_UnknownDeviceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Switches_VoltageControlledSwitchDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Sources_VoltageControlledVoltageSourceDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Probes_VoltageMeterDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Probes_VoltageProbeDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Electrical_Motors_WFSMDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Discrete_ZeroOrderHoldDescriptor);
        AddDeviceDescriptor(global__Renbevia_Data_Model_Control_Discrete_ZeroCrossingDetectorDescriptor);
    }

    /// <summary>
    /// Records one descriptor in all four lookup tables, or in none of them. The only case that
    /// returns early is a deprecated descriptor whose name already belongs to a non-deprecated
    /// entry. Every other case, including a name seen for the first time, falls through and
    /// overwrites.
    /// </summary>
    private static void AddDeviceDescriptor(DeviceDescriptor descriptor)
    {
        // A deprecated twin registered later does not take its name from the current device (its
        // type is known by type already: Describe records every descriptor).
        if (descriptor.IsDeprecated && _deviceDescriptors.TryGetValue(descriptor.LibraryItemName, out var current) && !current.IsDeprecated)
            return;
        // The three name-keyed tables are always written together, and later code depends on that:
        // GetDevicesInNamespace indexes _deviceTypes directly with keys taken from
        // _deviceFactories. The type-keyed table is separate. If one device type is registered
        // under two names, the descriptor written last is the one found by type.
        _deviceTypes[descriptor.LibraryItemName] = descriptor.DeviceType;
        _deviceFactories[descriptor.LibraryItemName] = descriptor.Factory;
        _deviceDescriptors[descriptor.LibraryItemName] = descriptor;
        _deviceDescriptorsByType[descriptor.DeviceType] = descriptor;
    }

    /// <summary>
    /// Maps five bare legacy names to the same name with an "Ideal " prefix, but only when that
    /// prefixed name is registered. For example, "IGBT" becomes "Ideal IGBT" if that key exists;
    /// otherwise "IGBT" comes back unchanged and is looked up as is. Any other name, including one
    /// that already starts with "Ideal ", passes through untouched.
    /// </summary>
    public static string UpdateLegacyItemName(string item_name)
    {
        // The comparisons are exact and case-sensitive, so "diode" or "IGBT " with a trailing
        // space is not rewritten. The ContainsKey check stops a rename to a prefixed name that has
        // no registration.
        if ((item_name == "Diode" || item_name == "IGBT" || item_name == "MOSFET" || item_name == "MOSFET with Diode" || item_name == "Thyristor")
            && _deviceDescriptors.ContainsKey("Ideal " + item_name))
            item_name = "Ideal " + item_name;
        return item_name;
    }

    /// <summary>
    /// Creates a device instance of the specified type
    /// </summary>
    /// <param name="libraryItemName">The library item name / device type name</param>
    /// <returns>A device instance or null if the type is not found</returns>
    public static Device? CreateDevice(string libraryItemName)
    {
        // Normalising first lets a name stored in older data still reach a current factory. An
        // unknown name is not an error: it falls through to the null return.
        libraryItemName = UpdateLegacyItemName(libraryItemName);
        if (_deviceFactories.TryGetValue(libraryItemName, out var factory))
        {
            // The stored factory is invoked on every call rather than handing back a shared
            // instance from the registry.
            return factory();
        }
        return null;
    }

    /// <summary>
    /// Gets the Type for a device with the specified library item name
    /// </summary>
    /// <param name="libraryItemName">The library item name / device type name</param>
    /// <returns>The Type or null if not found</returns>
    public static Type? GetDeviceType(string libraryItemName)
    {
        // Uses the same legacy-name normalisation as CreateDevice, so both methods agree on which
        // registration a given name resolves to.
        libraryItemName = UpdateLegacyItemName(libraryItemName);
        return _deviceTypes.TryGetValue(libraryItemName, out var type) ? type : null;
    }

    /// <summary>
    /// Gets all registered device names
    /// </summary>
    /// <returns>An enumerable of all device names</returns>
    public static IEnumerable<string> GetAllDeviceNames(bool includeDeprecated = false)
    {
        // With deprecated entries included, the descriptor table's key set is returned as it is.
        // Those keys are the same strings as each descriptor's LibraryItemName, because
        // AddDeviceDescriptor keys by that property.
        if (includeDeprecated)
            return _deviceDescriptors.Keys;

        // This query is deferred. The filter runs when the caller enumerates the result, not when
        // this method returns. Names are taken from the descriptors that were kept, so a
        // deprecated descriptor that was dropped during registration never appears in either
        // branch.
        return _deviceDescriptors.Values
            .Where(d => !d.IsDeprecated)
            .Select(d => d.LibraryItemName);
    }

    /// <summary>
    /// Returns false for a name that is not registered, so callers treat unknown names as current.
    /// </summary>
    private static bool IsDeprecated(string deviceName)
    {
        return _deviceDescriptors.TryGetValue(deviceName, out var descriptor) && descriptor.IsDeprecated;
    }

    /// <summary>
    /// Gets all devices in a specific namespace
    /// </summary>
    /// <param name="namespaceName">The namespace to filter by</param>
    /// <returns>A list of devices in the namespace</returns>
    public static List<Device> GetDevicesInNamespace(string namespaceName, bool includeDeprecated = false)
    {
        var devices = new List<Device>();

        foreach (var kvp in _deviceFactories)
        {
            var deviceName = kvp.Key;
            // Safe to index without TryGetValue only because AddDeviceDescriptor writes the
            // factory and type tables for the same key in the same call.
            var deviceType = _deviceTypes[deviceName];
            // Types with no namespace are skipped. The comparison is ordinal, so the namespace
            // must match in case and in full. A prefix such as a parent namespace gives no match.
            if (deviceType.Namespace != null && deviceType.Namespace.Equals(namespaceName, StringComparison.Ordinal))
            {
                // Deprecation is checked by name against the descriptor table, which uses the same
                // keys as the factory table being iterated.
                if (includeDeprecated || !IsDeprecated(deviceName))
                {
                    devices.Add(kvp.Value());
                }
            }
        }

        return devices;
    }

    /// <summary>
    /// Gets all child namespaces of a parent namespace
    /// </summary>
    /// <param name="namespaceName">The parent namespace</param>
    /// <returns>List of child namespace names</returns>
    public static List<string> GetChildNamespaces(string namespaceName)
    {
        var childNamespaces = new HashSet<string>();
        // The number of segments in the parent decides how many segments each child name keeps.
        var parentParts = namespaceName.Split('.');

        foreach (var type in _deviceTypes.Values)
        {
            var ns = type.Namespace;
            // Appending "." before the prefix test means only true descendants match. A sibling
            // that merely shares leading characters is rejected, and so is the parent namespace
            // itself. For example, with namespaceName "Renbevia.Data.Model", a type in
            // "Renbevia.Data.ModelX" fails the test.
            if (ns != null && ns.StartsWith(namespaceName + "."))
            {
                var parts = ns.Split('.');
                // With the dot-terminated prefix matched, the namespace has more segments than the
                // parent. This guard ensures Take below keeps one segment beyond the parent.
                if (parts.Length > parentParts.Length)
                {
                    // Keeps the parent's segments plus one. With parent "Renbevia.Data.Model" (3
                    // parts) and a type in "Renbevia.Data.Model.Electrical.Sources" (5 parts), the
                    // first 4 parts give "Renbevia.Data.Model.Electrical". A deeper namespace is
                    // cut back to that level, and the set removes duplicates.
                    var childNamespace = string.Join(".", parts.Take(parentParts.Length + 1));
                    childNamespaces.Add(childNamespace);
                }
            }
        }

        return childNamespaces.ToList();
    }

    /// <summary>
    /// Encapsulates metadata about a registered device type.
    /// </summary>
    internal sealed class DeviceDescriptor
    {
        /// <summary>
        /// All values are fixed at construction. The parameter list is copied into a new array
        /// before it is wrapped, so later changes to the caller's list do not show through
        /// Parameters.
        /// </summary>
        internal DeviceDescriptor(
            string libraryItemName,
            Type deviceType,
            bool isDeprecated,
            Func<Device> factory,
            IReadOnlyList<DeviceParameterDescriptor> parameterDescriptors)
        {
            this.LibraryItemName = libraryItemName;
            this.DeviceType = deviceType;
            this.IsDeprecated = isDeprecated;
            this.Factory = factory;
            this.Parameters = new ReadOnlyCollection<DeviceParameterDescriptor>(parameterDescriptors.ToArray());
        }

        internal string LibraryItemName { get; }
        internal Type DeviceType { get; }
        internal bool IsDeprecated { get; }
        /// <summary>
        /// Produces a device for this entry. CreateDevice and GetDevicesInNamespace reach it
        /// through the factory table rather than through the descriptor.
        /// </summary>
        internal Func<Device> Factory { get; }
        internal ReadOnlyCollection<DeviceParameterDescriptor> Parameters { get; }
    }

    /// <summary>
    /// Describes a single writable parameter exposed by a device type.
    /// </summary>
    internal sealed partial class DeviceParameterDescriptor
    {
        /// <summary>
        /// Takes a device instance and yields the ParameterBase object for this parameter. The
        /// field is fixed once set, because it is readonly.
        /// </summary>
        private readonly Func<Device, ParameterBase> Getter;
    }
}
