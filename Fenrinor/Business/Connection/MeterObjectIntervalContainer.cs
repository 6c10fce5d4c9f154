/*
 * Stores an integer range whose lower and upper bounds can each be unused, inclusive or exclusive.
 * The raw bounds are kept as given, and the getters and ToString convert them to inclusive limits.
 * An unused bound maps to the extreme of Int32.
 */
using System;

namespace Fenrinor.Business.Connection
{
    public class MeterObjectIntervalContainer
    {
        /// <summary>
        /// These raw values mean something only together with their Used and Inclusive flags.
        /// </summary>
        private int _minValue;
        private bool _minInclusive;
        private bool _minUsed;
        private int _maxValue;
        private bool _maxInclusive;
        private bool _maxUsed;

        /// <summary>
        /// With both bounds unused, MinValue and MaxValue cover the whole Int32 range.
        /// </summary>
        public MeterObjectIntervalContainer()
            : this(0, false, false, 0, false, false)
        { }

        public MeterObjectIntervalContainer(Int32 minVal, Boolean minInc, Boolean minUsed, Int32 maxVal, Boolean maxInc, Boolean maxUsed)
        {
            _minValue = minVal;
            _minInclusive = minInc;
            _minUsed = minUsed;

            _maxValue = maxVal;
            _maxInclusive = maxInc;
            _maxUsed = maxUsed;
        }

        /// <summary>
        /// Returns the smallest allowed value. For example, an exclusive minimum of 5 gives 6, and
        /// an unused minimum gives Int32.MinValue.
        /// </summary>
        public Int32 MinValue
        {
            get
            {
                if (MinUsed)
                {
                    return MinInclusive ? _minValue : (_minValue + 1);
                }
                return Int32.MinValue;
            }
            // The setter stores the raw bound, so the getter may return value + 1 if the bound is
            // exclusive.
            set
            {
                _minValue = value;
            }
        }

        /// <summary>
        /// Returns the largest allowed value. For example, an exclusive maximum of 10 gives 9, and
        /// an unused maximum gives Int32.MaxValue.
        /// </summary>
        public Int32 MaxValue
        {
            get
            {
                if (MaxUsed)
                {
                    return MaxInclusive ? _maxValue : (_maxValue - 1);
                }
                return Int32.MaxValue;
            }
            set
            {
                _maxValue = value;
            }
        }

        public Boolean MinUsed
        {
            get
            {
                return _minUsed;
            }
            set
            {
                _minUsed = value;
            }
        }

        public Boolean MinInclusive
        {
            get
            {
                return _minInclusive;
            }
            set
            {
                _minInclusive = value;
            }
        }

        public Boolean MaxUsed
        {
            get
            {
                return _maxUsed;
            }
            set
            {
                _maxUsed = value;
            }
        }

        public Boolean MaxInclusive
        {
            get
            {
                return _maxInclusive;
            }
            set
            {
                _maxInclusive = value;
            }
        }

        /// <summary>
        /// Uses the same inclusive conversion as the getters. Both unused bounds print as "∞" with
        /// no sign, so an exclusive minimum of 0 and no maximum gives "1 - ∞".
        /// </summary>
        public override string ToString()
        {
            String strMinValue = "";
            String strMaxValue = "";

            if (MaxUsed)
            {
                strMaxValue = (MaxInclusive) ? _maxValue.ToString() : (_maxValue - 1).ToString();
            }
            else
            {
                strMaxValue = "∞";
            }

            if (MinUsed)
            {
                strMinValue = MinInclusive ? _minValue.ToString() : (_minValue + 1).ToString();
            }
            else
            {
                strMinValue = "∞";
            }

            return string.Format("{0} - {1}", strMinValue, strMaxValue);
        }
    }
}
