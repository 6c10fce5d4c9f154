/*
 * A MeterObjectInterval stores six integers for a MeterObject: MinUsed, Min and MinIncl, and
 * MaxUsed, Max and MaxIncl. The class only holds and exposes these values. It does no range checks
 * or comparisons, so nothing stops Min from being greater than Max. Setting MeterObject also adds
 * this interval to that object's MeterObjectIntervals list if it is not already there.
 */
using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business
{
    public class MeterObjectInterval : SimpleDomainObject<int>
    {
        #region Private fields

        private MeterObject meterObject;

        #endregion

        public MeterObjectInterval()
            : this(null, 0, 0, 0, 0, 0, 0)
        {
        }

        /// <summary>
        /// The arguments map in order to MinUsed, Min, MinIncl, MaxUsed, Max and MaxIncl. The
        /// MeterObject is stored without adding this interval to its list, and the parameterless
        /// constructor passes zero for all six.
        /// </summary>
        public MeterObjectInterval(MeterObject meterobject, int minused, int min, int minincl, int maxused, int max, int maxincl)
        {
            this.meterObject = meterobject;
            minUsed = minused;
            this.min = min;
            minIncl = minincl;
            maxUsed = maxused;
            this.max = max;
            maxIncl = maxincl;
        }

        private int minUsed;
        private int min;
        private int minIncl;
        private int maxUsed;
        private int max;
        private int maxIncl;

        public virtual int MinUsed
        {
            get { return minUsed; }

            set { minUsed = value; }
        }

        public virtual int Min
        {
            get { return min; }

            set { min = value; }
        }

        public virtual int MinIncl
        {
            get { return minIncl; }

            set { minIncl = value; }
        }

        public virtual int MaxUsed
        {
            get { return maxUsed; }

            set { maxUsed = value; }
        }

        public virtual int Max
        {
            get { return max; }

            set { max = value; }
        }

        public virtual int MaxIncl
        {
            get { return maxIncl; }

            set { maxIncl = value; }
        }

        public virtual MeterObject MeterObject
        {
            get { return meterObject; }

            set
            {
                meterObject = value;

                // This keeps the owner's list in step when the link is made from this side; a null
                // value only clears the reference.
                if ((meterObject != null) && (!meterObject.MeterObjectIntervals.Contains(this)))
                    meterObject.MeterObjectIntervals.Add(this);
            }
        }
    }
}
