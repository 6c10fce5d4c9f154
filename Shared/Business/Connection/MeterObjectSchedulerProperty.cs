/*
 * Holds one integer setting and turns it into text, either unchanged or multiplied by five, with
 * the parameterless ToString using the multiplied form.
 */
using Shared.Infra;
using System;

namespace Shared.Business.Connection
{
    public class MeterObjectSchedulerProperty
    {
        public int Value { get; set; }

        /// <summary>
        /// Chains to the int constructor so that Value starts at zero.
        /// </summary>
        public MeterObjectSchedulerProperty() : this(0)
        {
        }

        public MeterObjectSchedulerProperty(int value)
        {
            Value = value;
        }

        /// <summary>
        /// Only INTERVAL_PERCENTAGE and INTERVAL_TIME produce text, while TEXT and any other value
        /// throw.
        /// </summary>
        public string ToString(UTEnums.ToStringParam param)
        {
            switch (param)
            {
                case UTEnums.ToStringParam.INTERVAL_PERCENTAGE:
                    return Value.ToString();
                case UTEnums.ToStringParam.TEXT:
                    throw new Exception("ToString() function results in an error because parameter is not expected.");
                case UTEnums.ToStringParam.INTERVAL_TIME:
                    // For example, a Value of 3 gives "15".
                    return $"{Value * 5}";
                default:
                    throw new Exception("ToString() function results in an error because parameter is not expected.");
            }
        }

        public override string ToString()
        {
            return ToString(UTEnums.ToStringParam.INTERVAL_TIME);
        }
    }
}
