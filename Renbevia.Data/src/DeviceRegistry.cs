using System.Collections.Concurrent;
using Renbevia.Helper;

namespace Renbevia.Data;

/// <summary>
/// Registry for device runtime metadata and serializable parameter snapshots.
/// </summary>
public static partial class DeviceRegistry
{
    /// <summary>
    /// Returns a cached, read-only snapshot of registered parameter descriptors for a device type.
    /// </summary>
    /// <param name="deviceType">Device type to inspect.</param>
    /// <returns>
    /// A read-only snapshot containing every parameter descriptor authored for
    /// <paramref name="deviceType"/>'s registered metadata, or an empty snapshot when no descriptors are
    /// registered.
    /// </returns>
    internal static IReadOnlyList<DeviceParameterDescriptor> GetParameterDescriptors(Type deviceType)
    {
        if (deviceType == null) throw new ArgumentNullException(nameof(deviceType));

        // An unregistered type yields the shared empty list rather than null or an exception.
        return _deviceDescriptorsByType.TryGetValue(deviceType, out var descriptor)
            ? descriptor.Parameters
            : EmptyParameterDescriptors;
    }

    /// <summary>
    /// Returns the resolved parameter descriptors for the supplied device instance.
    /// </summary>
    /// <param name="device">Device instance inspected for a concrete runtime type.</param>
    /// <returns>
    /// A cached read-only snapshot of descriptors for the instance's actual runtime type.
    /// </returns>
    internal static IReadOnlyList<DeviceParameterDescriptor> GetParameterDescriptors(Device device)
    {
        if (device == null) throw new ArgumentNullException(nameof(device));
        // Uses the runtime type, so a derived device gets its own registered descriptors, not its
        // base type's.
        return GetParameterDescriptors(device.GetType());
    }

    internal static Dictionary<string, ParameterBase> BuildNamedParameterDictionary(Device device)
    {
        if (device == null) throw new ArgumentNullException(nameof(device));

        var descriptors = GetParameterDescriptors(device);
        // Returning early avoids sizing a dictionary for zero descriptors; names are compared
        // ordinally, so lookups are case-sensitive.
        if (descriptors.Count == 0) return new Dictionary<string, ParameterBase>(StringComparer.Ordinal);

        var result = new Dictionary<string, ParameterBase>(descriptors.Count, StringComparer.Ordinal);
        foreach (var descriptor in descriptors)
        {
            var parameter = descriptor.GetValue(device);
            // Null values are skipped, so a name appears only when its parameter has a value;
            // assigning by index means a repeated descriptor name keeps the last non-null value
            // instead of throwing.
            if (parameter != null) result[descriptor.Name] = parameter;
        }

        return result;
    }

    public static IReadOnlyDictionary<string, ParameterBase> GetNamedParameters(Device device)
    {
        var values = BuildNamedParameterDictionary(device);
        // An empty result returns the shared EmptyNamedParameters instance, so callers get the
        // same object for every device with no values and must not rely on identity.
        return values.Count == 0 ? EmptyNamedParameters : new System.Collections.ObjectModel.ReadOnlyDictionary<string, ParameterBase>(values);
    }
}
