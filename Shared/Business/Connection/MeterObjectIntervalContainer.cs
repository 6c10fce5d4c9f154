/*
 * Describes an integer range whose lower and upper bounds can each be switched on or off and
 * marked inclusive or exclusive. The MinValue and MaxValue getters turn an exclusive bound into
 * the nearest included integer and fall back to int.MinValue or int.MaxValue for an unused bound.
 * The setters store the raw number. ToString renders the same included bounds as text.
 */
using System;
using Shared.Infra;
using Shared.Connection;

namespace Shared.Business.Connection
{
    public class MeterObjectIntervalContainer
    {
        private int minValue;
        private bool minInclusive;
        private bool minUsed;

        private int maxValue;
        private bool maxInclusive;
        private bool maxUsed;

        /// <summary>
        /// Both bounds start unused, so the default range covers every int value.
        /// </summary>
        public MeterObjectIntervalContainer()
            : this(0, false, false, 0, false, false)
        {

        }

        public MeterObjectIntervalContainer(int minVal, bool minInc, bool minUsed, int maxVal, bool maxInc, bool maxUsed)
        {
            this.minValue = minVal;
            this.minInclusive = minInc;
            this.minUsed = minUsed;
            this.maxValue = maxVal;
            this.maxInclusive = maxInc;
            this.maxUsed = maxUsed;
        }

        #region properties
        public int MinValue
        {
            get
            {
                // An exclusive minimum of 5 yields 6, and an unused minimum yields int.MinValue
                // whatever number is stored.
                return this.MinUsed ? (this.MinInclusive ? this.minValue : this.minValue + 1) : int.MinValue;
            }
            set
            {
                // Stores the raw bound, so the getter can read back a different number: set 5 with
                // MinUsed true and MinInclusive false, and MinValue returns 6.
                this.minValue = value;
            }

        }
        public int MaxValue
        {
            get
            {
                // An exclusive maximum of 10 yields 9, the largest value inside the range.
                return this.MaxUsed ? (this.MaxInclusive ? this.maxValue : this.maxValue - 1) : int.MaxValue;
            }
            set
            {
                this.maxValue = value;
            }

        }
        public bool MinUsed
        {
            get
            {
                return this.minUsed;
            }
            set
            {
                this.minUsed = value;
            }

        }
        public bool MinInclusive
        {
            get
            {
                return this.minInclusive;
            }
            set
            {
                this.minInclusive = value;
            }

        }
        public bool MaxUsed
        {
            get
            {
                return this.maxUsed;
            }
            set
            {
                this.maxUsed = value;
            }

        }
        public bool MaxInclusive
        {
            get
            {
                return this.maxInclusive;
            }
            set
            {
                this.maxInclusive = value;
            }

        }
        #endregion

        public override string ToString()
        {
            string minS = "";
            string maxS = "";


            // Applies the same adjustment as the getters, so an exclusive min 0 and an exclusive
            // max 10 print "1 - 9".
            if (this.MaxUsed)
            {
                if (this.MaxInclusive)
                {
                    maxS = this.maxValue.ToString();
                }
                else
                {
                    maxS = (this.maxValue - 1).ToString();
                }
            }
            else
            {
                maxS = "∞";
            }

            if (this.MinUsed)
            {
                if (this.MinInclusive)
                {
                    minS = this.minValue.ToString();
                }
                else
                {
                    minS = (this.minValue + 1).ToString();
                }
            }
            else
            {
                // An unused bound prints as "∞" on either side, so a fully open range prints "∞ -
                // ∞".
                minS = "∞";
            }

            return String.Format("{0} - {1}", minS, maxS);
        }
    }
}
