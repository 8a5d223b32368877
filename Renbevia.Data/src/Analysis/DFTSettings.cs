/*
 * Holds DFT parameters in one of two modes, chosen by the constructor. The frequency-step
 * constructor derives a time range of one period. The time-range constructor derives the
 * fundamental as 1/(max − min) with one period, e.g. 0 to 0.02 s gives 50 Hz.
 */
using System.Numerics;

namespace Renbevia.Data.Analysis
{
	public class DFTSettings
	{
		public readonly DFTSettingsMode _dFTSettingsMode;
		public double _stepFrequencyInHz;
		public double _minTimeInS;
		public double _maxTimeInS;
		public int _numberOfAnalysedPeriod;
		public int _numberOfHarmonics;
		public DFTSettings(double stepFrequencyInHz, int numberOfAnalysedPeriod, int numberOfHarmonics)
		{
			_dFTSettingsMode = DFTSettingsMode.FrequencyStep;
			_stepFrequencyInHz = stepFrequencyInHz;
			_numberOfAnalysedPeriod = numberOfAnalysedPeriod;
			_numberOfHarmonics = numberOfHarmonics;
			_minTimeInS = 0;
			_maxTimeInS = 1/stepFrequencyInHz;
		}

		public DFTSettings(double minTimeInS, double maxTimeInS,  int numberOfHarmonics)
		{
			_dFTSettingsMode = DFTSettingsMode.TimeRange;
			_minTimeInS = minTimeInS;
			_maxTimeInS = maxTimeInS;
			_numberOfHarmonics = numberOfHarmonics;
			_stepFrequencyInHz = 1/(maxTimeInS-minTimeInS);
			_numberOfAnalysedPeriod = 1;
		}
	}
}
