using org.mariuszgromada.math.mxparser;

namespace Renbevia.Data.Analysis
{
    /// <summary>
    /// Evaluates a formula to a number through the parameters' expression evaluator (SI suffixes
    /// such as "10k" or "100u" included), reusing one expression object across calls.
    /// </summary>
    public class Parser : IDisposable
    {
        private readonly Expression expression = new();

        /// <summary>
        /// OK with the value set; Error, value unchanged, when the formula is not a valid
        /// expression or gives no number.
        /// </summary>
        public Status EvaluateExpression(string formula, ref double value)
        {
            if (!ParameterHelper.TryGetModelValue(formula, out double result, expression) || double.IsNaN(result))
                return Status.Error;
            value = result;
            return Status.OK;
        }

        public void Dispose() { }
    }
}
