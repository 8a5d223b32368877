using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace Renbevia.Data;

/// <summary>
/// One axis of a multi-dimensional parameter sweep. One of the
/// two addressing forms is used:
///   1. Device != null, ParameterName set          -> sweep a device parameter
///   2. Device == null, ParameterName set          -> sweep a circuit-level variable
/// </summary>
public class ParameterSweepTarget : EntityBase
{
    /// <summary>
    /// Device is not persisted directly; JsonDeviceId holds its identity and must be resolved back
    /// to a Device after loading.
    /// </summary>
    private Device _device;
    private string _parameterName;
    private DoubleParameter _from;
    private DoubleParameter _to;
    private IntParameter _numberOfPoints;

    [NotMapped]
    [JsonIgnore]
    public Device Device
    {
        get => _device;
        set => SetProperty(ref _device, value);
    }

    public string ParameterName
    {
        get => _parameterName;
        set => SetProperty(ref _parameterName, value);
    }

    public DoubleParameter From
    {
        get => _from;
        set => SetProperty(ref _from, value);
    }

    public DoubleParameter To
    {
        get => _to;
        set => SetProperty(ref _to, value);
    }

    public IntParameter NumberOfPoints
    {
        get => _numberOfPoints;
        set => SetProperty(ref _numberOfPoints, value);
    }

    /// <summary>
    /// Persisted state for <see cref="Device"/> for the JSON columns.
    /// </summary>
    [NotMapped]
    [JsonIgnore]
    internal string JsonDeviceId { get; set; }

    /// <summary>
    /// True when this axis sweeps a circuit-level variable instead of a
    /// device parameter.
    /// </summary>
    [NotMapped]
    [JsonIgnore]
    public bool IsCircuitVariable => Device == null;

    /// <summary>
    /// Default axis sweeps 1 to 11 over 10 points.
    /// </summary>
    public ParameterSweepTarget()
    {
        From = "1";
        To = "11";
        NumberOfPoints = "10";
    }

    /// <summary>
    /// Fully qualified parameter path for display, e.g. "R1.r".
    /// Useful for plot legends and log messages.
    /// </summary>
    public string ParameterPath() =>
        Device != null
            ? $"{Device.Name}.{ParameterName}"
            : (ParameterName ?? string.Empty);
}
