/*
 * Resamples tabulated loss curves onto one shared current axis for the thermal computation. The
 * two public Prepare overloads turn IV_T tables (non-switching) or EI_VT tables (switching) into
 * sorted point lists. The private Prepare then takes the curve with the most points as the
 * reference axis. If any curve has negative currents, it widens that axis with those currents,
 * zero, mirrored currents and a point just below zero. Resample then linearly interpolates each
 * curve on the final axis.
 */
using System.Collections.Generic;
using System.Linq;
using Renbevia.Data.Thermal;

namespace Renbevia.Data.Analysis;

/// <summary>
/// Prepares the loss curves used by the thermal computation.
/// All curves are resampled once on a common current axis, so that no record query or lambda function has to be evaluated before each thermal computation.
/// </summary>
internal static class ThermalLossSolverData
{
    /// <summary>
    /// IV_T curves get voltage 0, and switching is false, so curves with no negative currents are
    /// mirrored as odd functions.
    /// </summary>
    internal static IReadOnlyList<PreparedThermalLossCurve> Prepare(
        IEnumerable<IV_T> curves
    ) =>
        Prepare(
            curves.Select(curve => new SourceCurve(curve.Temperature, 0, GetSortedDistinctPoints(curve.IVRaw))),
            false
        );

    /// <summary>
    /// With switching true, a curve with no negative currents keeps 0 at negative axis currents
    /// instead of being mirrored.
    /// </summary>
    internal static IReadOnlyList<PreparedThermalLossCurve> Prepare(
        IEnumerable<EI_VT> curves
    ) =>
        Prepare(
            curves.Select(curve => new SourceCurve(curve.Temperature, curve.Voltage, GetSortedDistinctPoints(curve.EIRaw))),
            true
        );

    private static IReadOnlyList<PreparedThermalLossCurve> Prepare(
        IEnumerable<SourceCurve> curves,
        bool switching
    )
    {
        // Materialized once, so the caller's Select projection is not run again by each query
        // below.
        List<SourceCurve> source = [.. curves];
        if (source.Count == 0)
            return [];

        // The reference curve is the one with the most points; ties go to the wider current span.
        // For example, with two 5-point curves spanning 10 A and 20 A, the second is chosen.
        SourceCurve reference = source
            .OrderByDescending(curve => curve.Points.Count)
            .ThenByDescending(curve => curve.Points.Count <= 1 ? 0 : curve.Points[^1].Current - curve.Points[0].Current)
            .First();

        // If every curve is empty, the axis is a single 0, and each curve gets one value.
        double[] referenceAxis = reference.Points.Count == 0
            ? [0]
            : [.. reference.Points.Select(point => point.Current)];

        if (source.Any(curve => curve.HasNegativeCurrents))
        {
            // The SortedSet removes duplicates and keeps currents in ascending order; 0 is always
            // on the axis.
            SortedSet<double> referenceCurrents = [.. referenceAxis, 0];

            foreach (SourceCurve curve in source)
            {
                foreach (LossPoint point in curve.Points.Where(point => point.Current < 0))
                    referenceCurrents.Add(point.Current);

                // Mirrored currents let Resample's odd extension hit this curve's own points
                // exactly.
                if (!switching && !curve.HasNegativeCurrents)
                {
                    foreach (LossPoint point in curve.Points)
                        referenceCurrents.Add(-point.Current);
                }
            }

            if (source.Any(curve => !curve.HasNegativeCurrents))
            {
                // The smallest negative double puts a sample just left of 0, where a curve with no
                // negative currents gives its mirrored value (non-switching) or 0 (switching).
                referenceCurrents.Add(-double.Epsilon);

                // If nothing positive is left (Max is the added 0), add the largest positive
                // measured current, or else max(1, -Min). For example, if the axis runs from -5 to
                // 0 and no point is positive, 5 is added.
                if (referenceCurrents.Max == 0)
                {
                    double positiveMax = source
                        .SelectMany(curve => curve.Points)
                        .Where(point => point.Current > 0)
                        .Select(point => point.Current)
                        .DefaultIfEmpty(System.Math.Max(1, -referenceCurrents.Min))
                        .Max();
                    referenceCurrents.Add(positiveMax);
                }
            }

            referenceAxis = [.. referenceCurrents];
        }

        // Each prepared curve gets its own copy of the axis array, so no curve shares an array
        // with another.
        return [.. source.Select(curve => new PreparedThermalLossCurve(
            curve.Temperature,
            curve.Voltage,
            (double[])referenceAxis.Clone(),
            Resample(curve, referenceAxis, switching)
        ))];
    }

    /// <summary>
    /// Needs at least one row and two columns (current, value). Rows are sorted by current, and for
    /// a repeated current the first row kept by the stable sort wins.
    /// </summary>
    private static List<LossPoint> GetSortedDistinctPoints(double[,] raw)
    {
        if (raw.GetLength(0) == 0 || raw.GetLength(1) < 2)
            return [];

        return [.. Enumerable.Range(0, raw.GetLength(0))
            .Select(row => new LossPoint(raw[row, 0], raw[row, 1]))
            .OrderBy(point => point.Current)
            .DistinctBy(point => point.Current)];
    }

    private static double[] Resample(
        SourceCurve curve,
        double[] currents,
        bool switching
    )
    {
        List<LossPoint> points = curve.Points;
        double[] resampled = new double[currents.Length];

        for (int index = 0; index < currents.Length; index++)
        {
            double current = currents[index];
            double sign = 1;
            // A negative axis current on a curve with no negative currents is skipped (stays 0)
            // when switching; otherwise the code evaluates at |current| and negates the result.
            if (current < 0 && !curve.HasNegativeCurrents)
            {
                if (switching)
                    continue;
                current = System.Math.Abs(current);
                sign = -1;
            }

            // A curve with one point is treated as a constant (sign applied), and an empty curve
            // gives 0.
            if (points.Count < 2)
            {
                resampled[index] = points.Count == 0 ? 0 : sign * points[0].Value;
                continue;
            }

            // The binary search ends with adjacent indices around current. Currents outside the
            // data end on the first or last segment, so values there are linear extrapolations.
            int lower = 0;
            int upper = points.Count - 1;
            while (upper - lower > 1)
            {
                int middle = lower + (upper - lower) / 2;
                if (points[middle].Current < current)
                    lower = middle;
                else
                    upper = middle;
            }

            LossPoint left = points[lower];
            LossPoint right = points[upper];
            // Exact matches return the stored value. Otherwise the result is linear interpolation:
            // between (2, 10) and (4, 20), current 3 gives 15, and -3 mirrored gives -15.
            resampled[index] = sign * (current == left.Current
                ? left.Value
                : current == right.Current
                    ? right.Value
                    : left.Value + (right.Value - left.Value) * (current - left.Current) / (right.Current - left.Current));
        }

        return resampled;
    }

    private readonly record struct LossPoint(double Current, double Value);

    private sealed record SourceCurve(double Temperature, double Voltage, List<LossPoint> Points)
    {
        /// <summary>
        /// Computed once, when the record is built.
        /// </summary>
        internal bool HasNegativeCurrents { get; } = Points.Any(point => point.Current < 0);
    }
}

/// <summary>
/// Loss curve resampled on the common current axis shared by all prepared curves.
/// </summary>
internal sealed record PreparedThermalLossCurve(
    double Temperature,
    double Voltage,
    double[] Currents,
    double[] Values
);
