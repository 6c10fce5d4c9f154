/*
 * Evaluates arithmetic text with NCalc after turning decimal commas into points, and can round
 * double results into a string.
 */
using System;
using NCalc;

namespace Fenrinor.Infra.NCalcWrapper
{
    public class ExpressionEvaluator
    {
        public static object Evaluate(string expression)
        {
            try
            {
                // Every comma becomes a point, so "1,5*2" parses as 1.5*2; any failure is rethrown
                // as EvaluationException with the cause inside.
                var e = new Expression(expression.Replace(",", "."));
                return e.Evaluate();
            }
            catch(Exception exc)
            {
                throw new EvaluationException("Could not evaluate expression", exc);
            }            
        }

        public static object Evaluate(string stringToEvaluate, int nrOfDecimals)
        {
            object result = Evaluate(stringToEvaluate);

            if (result is double)
            {
                // Only double results are rounded (midpoint to even) and returned as text, e.g.
                // 3.14159 with 2 decimals gives "3.14"; other result types pass through unchanged.
                result = System.Math.Round((double)result, nrOfDecimals).ToString();
            }

            return result;
        }
    }
}
