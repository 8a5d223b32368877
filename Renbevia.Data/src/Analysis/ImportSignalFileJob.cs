/*
 * Imports a CSV file into Signals as a job whose progress is split into two halves, one for
 * reading and one for building signals. Run reads the header, then reads every row into one list
 * of doubles per column, parsing with the invariant culture. It then turns those lists into Signal
 * objects by the chosen layout: in OneColumn, column 0 is the shared time axis for every other
 * column; in MultiColumn, columns come in value/time pairs. Stop, wired to StopCalculation, sets a
 * flag that Run polls between rows and signals. Every failure inside Run ends through
 * ReportCsvError with Status.Error.
 */
using System.Globalization;

namespace Renbevia.Data.Analysis
{
    public class ImportSignalFileJob : Job
    {
        readonly CSVFormat _fileType;
        /// <summary>
        /// Set by Stop; Run checks it once per row and once per built signal, so a stop takes
        /// effect at the next such check.
        /// </summary>
        bool _stopProcess = false;
        readonly string _importFilePath = string.Empty;

        /// <summary>
        /// Leaves the path empty and the format at the enum's default value.
        /// </summary>
        public ImportSignalFileJob() { }

        public ImportSignalFileJob(string importFilePath, CSVFormat csvFormat = CSVFormat.OneColumn, IProgress<AnalysisProgress>? progress = null)
        {
            AnalysisProgressInterface = progress;
            _fileType = csvFormat;
            _importFilePath = importFilePath;
            // Only the file name, without its folder, becomes the job's Name.
            Name = Path.GetFileName(importFilePath);
        }

        public override Status Run()
        {
            
            // The demo check comes before StartTime and the Running update, so a refused import
            // reports only the error.
            if (License.IsDemoModeActive)
            {
                var demoErr = new ErrorOrWarning { Status = Status.Error, Code = ErrorOrWarningCode.DemoModeCsvImportNotAvailable };
                UpdateProgress(Status.Error, 1d, demoErr);
                return Status.Error;
            }

            StartTime = DateTime.Now;
            UpdateProgress(Status.Running, 0d);
            // Routes StopCalculation to Stop, so a stop request sets _stopProcess.
            StopCalculation = Stop;
            // Cleared on every run so a second Run does not append to the previous result.
            Signals = [];

            try
            {
                using var csvReader = new Renbevia.Data.Helper.CsvReader(_importFilePath);

                if (!csvReader.TryReadHeader(out var header, out var headerError))
                    return ReportCsvError(headerError);

                int signalNumber = header.Length;
                // Pairs need an even column count; for example, 5 headers cannot split into
                // value/time pairs and fail before any row is read.
                if (_fileType == CSVFormat.MultiColumn && signalNumber % 2 != 0)
                {
                    EndTime = DateTime.Now;
                    UpdateProgress(Status.Error, 1d, new ErrorOrWarning { Status = Status.Error, Code = ErrorOrWarningCode.ImportCSVWrongFormat });
                    return Status.Error;
                }

                var signals = new List<double>[signalNumber];

                // An initial capacity of 512 values per column only reduces list regrowth.
                for (int i = 0; i < signalNumber; i++)
                    signals[i] = new(512);

                int rowNumber = 0;
                while (true)
                {
                    // False with an empty error means end of file; false with a message means a
                    // malformed row.
                    if (!csvReader.TryReadRow(out var row, out var rowError))
                    {
                        if (string.IsNullOrEmpty(rowError))
                            break;

                        return ReportCsvError(rowError);
                    }

                    if (_stopProcess)
                        return StopProcess();

                    if (_fileType == CSVFormat.MultiColumn)
                    {
                        // With 4 columns, pair 0 reads columns 0 (value) and 1 (time) and pair 1
                        // reads columns 2 and 3; error texts count columns from 1.
                        for (int i = 0; i < signalNumber / 2; i++)
                        {
                            int valueColumnIndex = 2 * i;
                            int timeColumnIndex = valueColumnIndex + 1;

                            string valueText = row[valueColumnIndex];
                            string timeText = row[timeColumnIndex];

                            bool hasValueCell = !string.IsNullOrWhiteSpace(valueText);
                            bool hasTimeCell = !string.IsNullOrWhiteSpace(timeText);

                            // A fully blank pair is skipped, so different pairs may hold different
                            // numbers of values, while the value and time lists of one pair always
                            // stay equal in length.
                            if (!hasValueCell && !hasTimeCell)
                                continue;

                            if (!hasValueCell || !hasTimeCell)
                                return ReportCsvError($"Incomplete signal pair at line {csvReader.LineNumber}, columns {valueColumnIndex + 1}-{timeColumnIndex + 1}. Both time and value must be blank or both numeric.");

                            // The invariant culture with AllowThousands reads '.' as the decimal
                            // point and ',' as the group separator, so "1,234.5" gives 1234.5
                            // whatever the machine's culture.
                            if (!double.TryParse(valueText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double signalValue))
                                return ReportCsvError($"Value '{valueText}' at line {csvReader.LineNumber}, column {valueColumnIndex + 1} cannot be parsed as a number.");

                            if (!double.TryParse(timeText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double timeValue))
                                return ReportCsvError($"Value '{timeText}' at line {csvReader.LineNumber}, column {timeColumnIndex + 1} cannot be parsed as a number.");

                            signals[valueColumnIndex].Add(signalValue);
                            signals[timeColumnIndex].Add(timeValue);
                        }
                    }
                    else
                    {
                        // In OneColumn every cell must be a number; a blank cell fails the import.
                        for (int i = 0; i < signalNumber; ++i)
                        {
                            string valueText = row[i];
                            if (!double.TryParse(valueText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double value))
                                return ReportCsvError($"Value '{valueText}' at line {csvReader.LineNumber}, column {i + 1} cannot be parsed as a number.");

                            signals[i].Add(value);
                        }
                    }

                    // The update is sent only when progress grows by more than 0.001, which limits
                    // the reading phase to at most about 500 updates.
                    double processProgress = 0.5 * csvReader.GetReadProgress(); // Pre-calculation contributes 50% to progress

                    if (processProgress - AnalysisProgress.Progress > 0.001)
                        UpdateProgress(Status.Running, processProgress);

                    ++rowNumber;
                }

                // A file with a header but no rows is an error rather than an empty success.
                if (rowNumber == 0)
                    return ReportCsvError("CSV file does not contain any data rows.");

                double[][] signalsInArrays = new double[signalNumber][];
                for (int i = 0; i < signalNumber; i++)
                    signalsInArrays[i] = signals[i].ToArray();

                // Column 0 is the x axis of every signal, so n columns give n-1 signals; with only
                // one column no signal is made, yet the job still finishes.
                if (_fileType == CSVFormat.OneColumn)
                {
                    for (int i = 1; i < signalNumber; i++)
                    {
                        double[] values = signalsInArrays[0];
                        double[] valuesY = signalsInArrays[i];

                        // Primary and Primary Y are not getting imported
                        Signals.Add(new Signal(header[0], "s", header[i], "?", ref values, ref valuesY));

                        // With 5 columns, i=1 gives 0.625 and i=4 gives 1.0.
                        double importProgress = 0.5d + 0.5d * i / (signalNumber - 1); // "Import" contributes 50% to progress

                        if (importProgress - AnalysisProgress.Progress > 0.001)
                            UpdateProgress(Status.Running, importProgress);

                        if (_stopProcess)
                            return StopProcess();
                    }
                }
                else if (_fileType == CSVFormat.MultiColumn)
                {
                    // Time column 2i+1 becomes the x data and value column 2i the y data, with
                    // names taken from the same header cells.
                    for (int i = 0; i < signalNumber / 2; i++)
                    {
                        double[] values = signalsInArrays[2 * i + 1];
                        double[] valuesY = signalsInArrays[2 * i];

                        Signals.Add(new Signal(header[2 * i + 1], "s", header[2 * i], "?", ref values, ref valuesY));

                        // i starts at 0, so with 2 pairs the steps are 0.5 and 0.75; the final 1.0
                        // comes from the Finished update after the loop.
                        double importProgress = 0.5d + 0.5d * i / (signalNumber / 2); // "Import" contributes 50% to progress

                        if (importProgress - AnalysisProgress.Progress > 0.001)
                            UpdateProgress(Status.Running, importProgress);

                        if (_stopProcess)
                            return StopProcess();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown while opening or reading the file are reported as the same
                // ImportCSVError, carrying the exception message.
                return ReportCsvError(ex.Message);
            }

            EndTime = DateTime.Now;
            UpdateProgress(Status.Finished, 1d);

            // Result consumers are notified only after a complete import; an error or a stop
            // returns earlier without this call.
            _updateResultJobs?.Invoke(this);
            return Status.OK;
        }

        Status ReportCsvError(string message)
        {
            EndTime = DateTime.Now;
            UpdateProgress(Status.Error, 1d, new ErrorOrWarning { Status = Status.Error, Code = ErrorOrWarningCode.ImportCSVError, ParameterExpression = message });
            return Status.Error;
        }

        /// <summary>
        /// A stop counts as a normal finish with status OK and Finished, and any signals already
        /// added stay in Signals.
        /// </summary>
        Status StopProcess()
        {
            EndTime = DateTime.Now;
            UpdateProgress(Status.Finished, 1d);
            return Status.OK;
        }

        /// <summary>
        /// Only empties Signals; the reader was already disposed by its using declaration in Run.
        /// </summary>
        public override void Dispose()
        {
            Signals.Clear();
        }

        /// <summary>
        /// Only raises the flag; Run's return value reports the outcome.
        /// </summary>
        public Status Stop()
        {
            _stopProcess = true;
            return Status.OK;
        }
    }
}
