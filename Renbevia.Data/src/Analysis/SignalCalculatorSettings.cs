/*
 * Validates and holds the inputs SignalCalculatorJob needs: a name, formula text, and a map from
 * formula variable names to signals.
 */
using System;
using System.Collections.Generic;

namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// Settings for a signal calculation: a name, a formula and the signals it uses.
    /// </summary>
    public class SignalCalculatorSettings
    {
        public string Name { get; }
        public string Formula { get; }
        /// <summary>
        /// The job looks up signals in this dictionary by the names used in Formula.
        /// </summary>
        public Dictionary<string, Signal> Signals { get; }

        public SignalCalculatorSettings(string name, string formula, Dictionary<string, Signal> signals)
        {
            // Whitespace-only names and formulas are rejected. An empty dictionary is accepted,
            // and it is stored by reference, so later changes to it are visible to the job.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("The name cannot be empty.", nameof(name));
            if (string.IsNullOrWhiteSpace(formula))
                throw new ArgumentException("The formula cannot be empty.", nameof(formula));
            if (signals == null)
                throw new ArgumentNullException(nameof(signals));

            Name = name;
            Formula = formula;
            Signals = signals;
        }
    }
}
