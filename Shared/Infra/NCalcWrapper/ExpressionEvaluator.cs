using System;
using NCalc;

namespace Shared.Infra.NCalcWrapper
{
    /// <summary>
    /// NCalc evaluator.
    /// </summary>
    public class ExpressionEvaluator
    {
        /// <summary>
        /// Evaluates the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        /// <exception cref="EvaluationException">If exception was thrown during evaluation</exception>
        public static object Evaluate(string expression)
        {
            try
            {
                var e = new Expression(expression.Replace(",", "."));
                return e.Evaluate();
            }
            catch (Exception ex)
            {
                throw new EvaluationException("Could not evaluate expression", ex);
            }
        }

        /// <summary>
        /// Evaluates the specified string to evaluate.
        /// </summary>
        /// <param name="stringToEvaluate">The string to evaluate.</param>
        /// <param name="nrOfDecimals">The nr of decimals.</param>
        /// <returns>evaluated result</returns>
        public static object Evaluate(string stringToEvaluate, int nrOfDecimals)
        {
            object o = Evaluate(stringToEvaluate);
            // Only double results are rounded and are then returned as a string in the current
            // culture; other result types are returned as they are.
            if (o is double)
            {
                o = Math.Round((double)o, nrOfDecimals).ToString();
            }

            return o;
        }
    }
}
