using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace Renbevia.Data;

/// <summary>
/// One cell in the OR-of-AND binning grid. Identifies one device (by UID)
/// whose own variables form the AND-tuple. The actual list of axes that
/// participate in this scope is owned by the parent <see cref="ParameterSweepBin"/>.
/// </summary>
public class ParameterSweepScopeFilter : EntityBase
{
    /// <summary>
    /// Guid.Empty is the default until a device is assigned.
    /// </summary>
    private Guid _deviceId;
    /// <summary>
    /// Starts empty rather than null so the "empty matches any occurrence" rule applies to new
    /// filters.
    /// </summary>
    private string _scopeName = string.Empty;

    /// <summary>
    /// Device UID. A filter matches a variable only when the device at this
    /// UID appears in the variable's lineage — i.e. its containing scope
    /// chain includes this device.
    /// </summary>
    public Guid DeviceId
    {
        get => _deviceId;
        set => SetProperty(ref _deviceId, value);
    }

    /// <summary>
    /// Sub-circuit instance name disambiguating which scope in the chain
    /// to match. When set, the filter only fires for variables whose
    /// (DeviceId, ScopeName) pair appears in their lineage. When empty,
    /// any occurrence of DeviceId in the chain matches.
    /// </summary>
    public string ScopeName
    {
        get => _scopeName;
        set => SetProperty(ref _scopeName, value);
    }
}
