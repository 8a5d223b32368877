/*
 * Holds one intermediate AC sweep point, a frequency and a magnitude, each set through SetProperty
 * so changes raise notification.
 */
using System.ComponentModel.DataAnnotations;

namespace Renbevia.Data;

public class ACSweepIntermediatePoint : EntityBase
{
    private DoubleParameter _frequency;
    private DoubleParameter _magnitude;

    public DoubleParameter Frequency
    {
        get => _frequency;
        set => SetProperty(ref _frequency, value);
    }

    public DoubleParameter Magnitude
    {
        get => _magnitude;
        set => SetProperty(ref _magnitude, value);
    }

    public ACSweepIntermediatePoint()
    {
        Frequency = "1k";
        Magnitude = "1";
    }

    /// <summary>
    /// Each string passes through the implicit conversion to DoubleParameter, as the defaults "1k"
    /// and "1" do.
    /// </summary>
    public ACSweepIntermediatePoint(string frequency, string magnitude)
    {
        Frequency = frequency;
        Magnitude = magnitude;
    }
}
