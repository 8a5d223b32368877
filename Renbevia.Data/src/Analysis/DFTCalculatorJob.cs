/*
 * Computes, for each selected signal, the magnitude spectrum at whole multiples of a fundamental
 * frequency over a time window, and produces one output signal per input. Run first checks the
 * settings and the signal list. It then turns each signal into matching time and value arrays
 * through TryPrepareSignalData, derives the time window from the settings mode, and calls the
 * native solver once per harmonic from 0 up to the harmonic count. Results are appended to
 * Signals, and _originalIndexes maps each spectrum back to the position of its source signal,
 * which GetIndexes exposes. Stop raises a flag that Run checks before each harmonic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Renbevia.Data.Analysis
{
	public class DFTCalculatorJob : Job
	{
		private DFTSettings _dftSettings;
		private List<Signal> _selectedSignals;
		/// <summary>
		/// Set by Stop and read at the start of each harmonic iteration in Run, so a stop takes
		/// effect between solver calls.
		/// </summary>
		private bool _stopDFT = false;
		/// <summary>
		/// Maps each produced spectrum to the index of its source in _selectedSignals; it is
		/// cleared at the start of every Run, so it describes only the latest run.
		/// </summary>
		private Dictionary<Signal, int> _originalIndexes = new Dictionary<Signal, int>();

		public DFTCalculatorJob() : base()
		{
			// Connects the base job's stop hook to Stop, so a caller can interrupt Run between
			// harmonics.
			StopCalculation = Stop;
			Name = "DFT";
		}
		public DFTCalculatorJob(DFTSettings dFTSettings, List<Signal> selectedSignals, IProgress<AnalysisProgress> progress = null) : this()
		{
			_dftSettings = dFTSettings;
			_selectedSignals = selectedSignals;
			AnalysisProgressInterface = progress;
		}

		/// <summary>
		/// Produces equal-length time and value arrays, or returns false with a message. When Y or
		/// X data carries a sampling time (Y's is preferred), times are built as t0 + i·step from
		/// FirstSampleTime, or 0 if that is unset, and explicit X samples are ignored. Otherwise
		/// explicit X and Y samples are paired. Example: step 0.001, FirstSampleTime 0.5 and 3
		/// samples give times 0.5, 0.501, 0.502.
		/// </summary>
		private static bool TryPrepareSignalData(Signal signal, out double[] xData, out double[] yData, out string errorMessage)
		{
			// The out parameters are set to empty arrays first because they must be assigned on
			// every return path.
			xData = Array.Empty<double>();
			yData = Array.Empty<double>();
			errorMessage = string.Empty;

			// A failed Y lookup, null Y data or empty Y data all fail here, so later code may
			// assume ySource has at least one element.
			if (signal.TryGetYReadOnlyData(out var ySource, out var samplingTime) != Status.OK
				|| ySource == null || ySource.Count == 0)
			{
				errorMessage = "Signal '" + signal.Name + "' has no data.";
				return false;
			}

			if (signal.TryGetXReadOnlyData(out var xSource, out var xSamplingTime) != Status.OK)
			{
				errorMessage = "Signal '" + signal.Name + "' has no data.";
				return false;
			}

			// Y's sampling time takes precedence; only when both are null are the explicit X
			// samples used.
			var timeStep = samplingTime ?? xSamplingTime;
			if (timeStep.HasValue)
			{
				// A zero or negative step would give times that never increase, so it is rejected.
				if (timeStep.Value <= 0)
				{
					errorMessage = "Signal '" + signal.Name + "' has invalid sampling time.";
					return false;
				}

				var t0 = signal.FirstSampleTime ?? 0;
				yData = new double[ySource.Count];
				for (var i = 0; i < ySource.Count; i++)
					yData[i] = ySource[i];

				xData = new double[yData.Length];
				for (var i = 0; i < xData.Length; i++)
					xData[i] = t0 + i * timeStep.Value;

				return true;
			}

			if (xSource == null || xSource.Count == 0)
			{
				errorMessage = "Signal '" + signal.Name + "' has no data.";
				return false;
			}

			// Mismatched lengths are cut to the shorter one, e.g. 100 X and 98 Y samples give 98
			// pairs.
			var count = Math.Min(xSource.Count, ySource.Count);
			if (count <= 0)
			{
				errorMessage = "Signal '" + signal.Name + "' has no data.";
				return false;
			}

			yData = new double[count];
			xData = new double[count];
			for (var i = 0; i < count; i++)
			{
				yData[i] = ySource[i];
				xData[i] = xSource[i];
			}

			return true;
		}

		/// <summary>
		/// Returns Status.Error at the first failing check or signal; spectra already added for
		/// earlier signals stay in Signals and in the index map. Returns OK on completion or on
		/// stop.
		/// </summary>
		public override unsafe Status Run()
		{
			StartTime = DateTime.Now;
			UpdateProgress(Status.Running);

			// Reset so that entries from a previous run do not remain in the map returned by
			// GetIndexes.
			if(_originalIndexes == null) _originalIndexes = new Dictionary<Signal, int>();
			else _originalIndexes.Clear();
			
			if (_dftSettings == null)
			{
				UpdateProgress(Status.Error, 1,
					new ErrorOrWarning()
					{
						Status = Status.Error,
						Code = ErrorOrWarningCode.DFTCalculationError,
						CompilationError = "_dftSettings is null."
					});
				return Status.Error;
			}

			// f0 is the fundamental; harmonic k is analysed at f0·k.
			var f0 = _dftSettings._stepFrequencyInHz;
			var nbHarmonics = _dftSettings._numberOfHarmonics;

			var minTime = 0.0;
			var maxTime = 0.0;

			// In TimeRange mode the window is fixed for all signals; in FrequencyStep mode it is
			// recomputed for each signal inside the loop.
			if (_dftSettings._dFTSettingsMode == DFTSettingsMode.TimeRange)
			{
				minTime = _dftSettings._minTimeInS;
				maxTime = _dftSettings._maxTimeInS;
				if (minTime >= maxTime)
				{
					UpdateProgress(Status.Error, 1,
						new ErrorOrWarning()
						{
							Status = Status.Error,
							Code = ErrorOrWarningCode.DFTMinMaxTimeError
						});
					return Status.Error;
				}
			}

			if (_selectedSignals == null || _selectedSignals.Count == 0)
			{
				UpdateProgress(Status.Error, 1,
					new ErrorOrWarning()
					{
						Status = Status.Error,
						Code = ErrorOrWarningCode.DFTCalculationError,
						CompilationError = "No signals selected for DFT calculation."
					});
				return Status.Error;
			}

			var calculatedHarmonics = 0;
			// Progress denominator: each signal needs nbHarmonics + 1 evaluations because k = 0 is
			// included, e.g. 2 signals with 5 harmonics give 12.
			var totalHarmonics = _selectedSignals.Count * (nbHarmonics + 1);

			using ISolverNativeBridge solverNative = TransientAnalysisJob.SolverNativeBridgePlatform(SolverType.TransientAnalysisType);
			// The solver bridge from the using declaration is disposed on every return from Run; a
			// null bridge aborts before any signal is processed.
			if (solverNative == null)
			{
				UpdateProgress(Status.Error, 1,
					new ErrorOrWarning()
					{
						Status = Status.Error,
						Code = ErrorOrWarningCode.DFTCalculationError,
						CompilationError = "Solver could not be initialized."
					});
				return Status.Error;
			}

			foreach (var signal in _selectedSignals)
			{
				if (signal == null)
				{
					UpdateProgress(Status.Error, 1,
						new ErrorOrWarning()
						{
							Status = Status.Error,
						Code = ErrorOrWarningCode.DFTCalculationError,
						CompilationError = "One of the selected signals is null."
					});
					return Status.Error;
				}

				// Index k holds the frequency and magnitude of harmonic k; on stop, slots not yet
				// computed stay 0.
				var xSpectrumData = new double[nbHarmonics + 1];
				var ySpectrumData = new double[nbHarmonics + 1];

				if (!TryPrepareSignalData(signal, out var xSignalData, out var ySignalData, out var signalError))
				{
					UpdateProgress(Status.Error, 1,
						new ErrorOrWarning()
						{
							Status = Status.Error,
							Code = ErrorOrWarningCode.DFTCalculationError,
							CompilationError = signalError
						});
					return Status.Error;
				}

				// At least two points are needed because the window bounds are compared with the
				// first and last time samples.
				var nbPoints = Math.Min(xSignalData.Length, ySignalData.Length);
				if (nbPoints < 2)
				{
					UpdateProgress(Status.Error, 1,
						new ErrorOrWarning()
						{
							Status = Status.Error,
							Code = ErrorOrWarningCode.DFTCalculationError,
							CompilationError = "Not enough points to compute DFT."
						});
					return Status.Error;
				}

				if (f0 <= 0)
				{
					UpdateProgress(Status.Error, 1,
						new ErrorOrWarning()
						{
							Status = Status.Error,
							Code = ErrorOrWarningCode.DFTIncorrectSettings,
							CompilationError = "Frequency of the fundamental is invalid."
						});
					return Status.Error;
				}

				// The FrequencyStep window ends at the last sample and spans
				// numberOfAnalysedPeriod fundamental periods, e.g. f0 = 50 Hz, 5 periods and a
				// last time of 0.3 s give [0.2, 0.3].
				if (_dftSettings._dFTSettingsMode == DFTSettingsMode.FrequencyStep)
				{
					maxTime = xSignalData[nbPoints - 1];
					var tRange = _dftSettings._numberOfAnalysedPeriod / f0;
					// The span is compared with the last time stamp; a window that would start
					// before the first sample is caught by the range check below.
					if (tRange <= maxTime)
					{
						minTime = maxTime - tRange;
					}
					else
					{
						UpdateProgress(Status.Error, 1,
							new ErrorOrWarning()
							{
								Status = Status.Error,
								Code = ErrorOrWarningCode.DFTIncorrectSettings,
								CompilationError = "Period of the fundamental is higher than the simulation time."
							});
						return Status.Error;
					}
				}
				else
				{
					// TimeRange mode checks only the window start against the signal end here;
					// full containment is checked next.
					var maxSignalTime = xSignalData[nbPoints - 1];
					if (minTime >= maxSignalTime)
					{
						UpdateProgress(Status.Error, 1,
							new ErrorOrWarning()
							{
								Status = Status.Error,
								Code = ErrorOrWarningCode.DFTMinTimeTooHigh
							});
						return Status.Error;
					}
				}

				var minSignalTime = xSignalData[0];
				var maxSignalTimeFinal = xSignalData[nbPoints - 1];
				// In both modes the window must lie within the sampled times, e.g. a window [0.5,
				// 2] on data spanning [0, 1] fails on its end.
				if (minTime < minSignalTime || maxTime > maxSignalTimeFinal)
				{
					UpdateProgress(Status.Error, 1,
						new ErrorOrWarning()
						{
							Status = Status.Error,
							Code = ErrorOrWarningCode.DFTCalculationError,
							CompilationError = "DFT time window is outside signal time range."
						});
					return Status.Error;
				}

				// k = 0 gives frequency 0, the DC component.
				for (var k = 0; k <= nbHarmonics; k++)
				{
					// On stop, the partial spectrum of the current signal is published with the
					// same bookkeeping as a normal completion, and the remaining signals are
					// skipped.
					if (_stopDFT)
					{
						var stoppedSignalDFT = new Signal(xLegend: "Frequency", xUnity: "Hz",
							name: "DFT(" + signal.Name + ")", unit: signal.Unit,
							ref xSpectrumData,
							ref ySpectrumData);
						Signals ??= [];
						Signals.Add(stoppedSignalDFT);
						_originalIndexes.Add(stoppedSignalDFT, _selectedSignals.IndexOf(signal));
						UpdateProgress(Status.Finished, 1);

						_updateResultJobs?.Invoke(this);

						EndTime = DateTime.Now;
						return Status.OK;
					}

					var frequency = f0 * k;

					Status status;
					double realValue;
					double imaginaryValue;
					// Pins both managed arrays so the native routine gets stable pointers;
					// nbPoints >= 2 guarantees that element 0 exists.
					fixed (double* xptr = &xSignalData[0])
					fixed (double* yptr = &ySignalData[0])
					{
						status = solverNative.NonUniformSampledDFT(xptr, yptr, nbPoints, frequency, minTime, maxTime, out realValue, out imaginaryValue);
					}

					// Only Status.Error aborts the run; any other status returned by the solver is
					// accepted.
					if (status == Status.Error)
					{
						UpdateProgress(Status.Error, 1,
							new ErrorOrWarning()
							{
								Status = Status.Error,
								Code = ErrorOrWarningCode.DFTCalculationError
							});
						return Status.Error;
					}

					var complexNumber = new Complex(realValue, imaginaryValue);
					xSpectrumData[k] = frequency;
					// Only the magnitude is kept, e.g. 3 + 4i gives 5; the phase is discarded.
					ySpectrumData[k] = complexNumber.Magnitude;
					calculatedHarmonics++;
					// The cast to double avoids integer division, e.g. 3 of 12 gives 0.25.
					UpdateProgress(Status.Running, (double)calculatedHarmonics / totalHarmonics);
				}

				var signalDFT = new Signal(xLegend: "Frequency", xUnity: "Hz",
					name: "DFT(" + signal.Name + ")", unit: signal.Unit,
					ref xSpectrumData,
					ref ySpectrumData);

				Signals ??= [];
				Signals.Add(signalDFT);
				// IndexOf finds the first occurrence, so a signal selected twice maps both of its
				// spectra to the same index.
				_originalIndexes.Add(signalDFT, _selectedSignals.IndexOf(signal));
			}

			EndTime = DateTime.Now;
			UpdateProgress(Status.Finished, 1);
			// The results callback runs only after Signals and the index map are complete.
			_updateResultJobs?.Invoke(this);
			return Status.OK;
		}


		/// <summary>
		/// Returns the live dictionary, not a copy, so the next Run clears it.
		/// </summary>
		public Dictionary<Signal, int> GetIndexes()
		{
			return _originalIndexes;
		}

		public override void Dispose()
		{

		}

		/// <summary>
		/// Only raises the flag; Run notices it before its next harmonic, so a solver call already
		/// in progress finishes first.
		/// </summary>
		public Status Stop()
		{
			_stopDFT = true;
			return Status.OK;
		}
	}
}
