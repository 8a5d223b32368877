
using System;
using System.Globalization;
using System.Linq;

namespace Renbevia.Data.Model.Electrical.Motors;

/// <summary>
/// Updates the inductance tables of motor modules between the legacy 1D format and the pseudo-2D Ld(Id, Iq), Lq(Id, Iq) format.
/// </summary>
internal static class MotorInductanceTableHelper
{
	/// <summary>
	/// Switches the module inductance tables according to the 2D option.
	/// </summary>
	/// <param name="use2DTable">When true, the pseudo-2D Iq * Id tables are used.</param>
	/// <param name="ld">Legacy 1D Ld(Id) table.</param>
	/// <param name="lq">Legacy 1D Lq(Iq) table.</param>
	/// <param name="ld2D">Pseudo-2D Ld(Id, Iq) table.</param>
	/// <param name="lq2D">Pseudo-2D Lq(Id, Iq) table.</param>
	/// <param name="id">d-axis current vector in A.</param>
	/// <param name="iq">q-axis current vector in A.</param>
	public static void Update(BoolParameter use2DTable,
		DoubleMatrixParameter ld, DoubleMatrixParameter lq,
		DoubleMatrixParameter ld2D, DoubleMatrixParameter lq2D,
		DoubleArrayParameter id, DoubleArrayParameter iq)
	{
		var use2D = use2DTable.Get();

		// Exactly one format is editable at a time: the 1D tables when the option is off, the axes
		// and 2D tables when it is on.
		ld.Editable = !use2D;
		lq.Editable = !use2D;
		id.Editable = use2D;
		iq.Editable = use2D;
		ld2D.Editable = use2D;
		lq2D.Editable = use2D;

		if (use2D)
		{
			// The TryParseValue result is ignored, so iqValues is used whether or not parsing
			// succeeded; the lengths below assume it is non-null.
			iq.TryParseValue(out var iqValues);
			id.TryParseValue(out var idValues);

			// An empty axis still yields one column (and line 48 one row), so the table never has
			// zero size; its header then reads Iq@0.
			var columnCount = Math.Max(1, iqValues.Length);
			var rowCount = Math.Max(1, idValues.Length);
			var columnLabels = Enumerable.Range(0, columnCount).Select(index => $"Iq@{FormatAxisValue(iqValues, index)}").ToArray();
			var rowLabels = Enumerable.Range(0, rowCount).Select(index => $"Id@{FormatAxisValue(idValues, index)}").ToArray();

			ConfigureTwoDimensionalTable(ld2D, columnCount, rowCount, columnLabels, rowLabels);
			ConfigureTwoDimensionalTable(lq2D, columnCount, rowCount, columnLabels, rowLabels);
		}
		else
		{
			ConfigureOneDimensionalTable(ld, "Id", "Ld");
			ConfigureOneDimensionalTable(lq, "Iq", "Lq");
		}
	}

	/// <summary>
	/// Configures a table so that its column and row counts always match the current Id * Iq axes.
	/// </summary>
	private static void ConfigureTwoDimensionalTable(DoubleMatrixParameter table, int columnCount, int rowCount,
		string[] columnLabels, string[] rowLabels)
	{
		table.AllowCurveCapture = false;
		table.MatrixEditorMinWidth = 420;
		table.MatrixEditorColumnWidth = 160;
		table.ShowChartInMatrixEditor = false;
		// Columns follow Iq and rows follow Id, so both 2D tables share the same shape and labels.
		table.FixedColumnCount = columnCount;
		table.FixedRowCount = rowCount;
		table.ColumnLabels = columnLabels;
		table.RowLabels = rowLabels;
	}

	/// <summary>
	/// Configures the single-dimension table so the matrix editor can use the preview chart.
	/// </summary>
	private static void ConfigureOneDimensionalTable(DoubleMatrixParameter table, string currentAxis, string inductanceName)
	{
		table.AllowCurveCapture = false;
		table.MatrixEditorMinWidth = 420;
		table.MatrixEditorColumnWidth = 160;
		table.ShowChartInMatrixEditor = true;
		// The 1D format is a two-column current/inductance list with any number of unlabeled rows.
		table.FixedColumnCount = 2;
		table.ColumnLabels = [currentAxis, inductanceName];
		table.RowLabels = [];
	}

	/// <summary>
	/// Formats one current-axis sample for a table header.
	/// </summary>
	private static string FormatAxisValue(double[] values, int index)
	{
		// Indices past the parsed values fall back to 0, which covers the single placeholder row
		// or column an empty axis produces.
		return (values.Length > index ? values[index] : 0d).ToString(CultureInfo.InvariantCulture);
	}
}
