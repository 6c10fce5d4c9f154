/*
 * Holds an integer scheduler value and renders it as text, either raw or multiplied by five, with
 * the parameterless ToString using the multiplied form.
 */
using System;
using System.Data.SqlClient;
using Fenrinor.Infra;

using NHibernate;
using NHibernate.Proxy;
using NHibernate.Criterion;

namespace Fenrinor.Business.Connection
{
    public class MeterObjectSchedulerProperty
    {
        public int Value { get; set; }

        public MeterObjectSchedulerProperty() : this(0)
        {
        }

        public MeterObjectSchedulerProperty(int value)
        {
            Value = value;
        }

        /// <summary>
        /// Only MOSP_VALUE and MOSP_SECONDS produce text; any other parameter throws a plain
        /// Exception.
        /// </summary>
        public string ToString(UTEnums.ToStringParam param)
        {
            switch (param)
            {
                case UTEnums.ToStringParam.MOSP_VALUE:
                    return this.Value.ToString();
                case UTEnums.ToStringParam.MOSP_MINUTES:
                    throw (new Exception("ToString() function results in an error because parameter is not expected."));
                case UTEnums.ToStringParam.MOSP_SECONDS:
                    // Multiplies before converting, so a Value of 12 yields "60".
                    return (this.Value * 5).ToString();
                default:
                    throw (new Exception("ToString() function results in an error because parameter is not expected."));
            }
        }

        public override string ToString()
        {
            // String interpolation and other implicit conversions therefore show the multiplied
            // value, not Value itself.
            return (ToString(UTEnums.ToStringParam.MOSP_SECONDS));
        }
    }
}
