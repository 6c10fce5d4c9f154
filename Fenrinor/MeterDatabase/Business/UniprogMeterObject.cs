/*
 * Holds one parameter entry that links a MeterObject and a MeterType, with flags for programming,
 * precondition checks, reporting and single writes, plus a priority. Setting MeterObject adds this
 * entry to that object's UniprogMeterObjects collection unless the entry is flagged as a copy or
 * is already there. As a result, constructing an entry with a meter object links both sides.
 */
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.MeterDatabase.Business
{
    public class UniprogMeterObject: SimpleDomainObject<int>
    {
        private bool programmable, preconditionCheck;
        private string paramCode;
        private MeterObject meterObject;
        private bool report;
        private bool writeOnce;
        private int priority;
        private MeterType meterType;

        /// <summary>
        /// When true, assigning MeterObject does not register this entry in the object's
        /// collection; only the nine-argument constructor can set it to true.
        /// </summary>
        private bool isCopy;

        /// <summary>
        /// Defaults are programmable true, no precondition check, an empty parameter code and no
        /// meter object or type; through the five-argument constructor, Report and WriteOnce are
        /// false and priority is -1.
        /// </summary>
        public UniprogMeterObject() : this(true, false, "", null, null) { }
        public UniprogMeterObject(bool programmable, bool preconditionCheck, string paramCode, MeterObject meterObject, MeterType meterType)
        {
            this.programmable = programmable;
            this.preconditionCheck = preconditionCheck;
            this.paramCode = paramCode;
            this.MeterObject = meterObject;
            Report = false;
            WriteOnce = false;
            priority = -1;
            this.meterType = meterType;
        }

        /// <summary>
        /// isCopy keeps its default false here, so a non-null meterObject is always registered in
        /// its collection unless it is already present.
        /// </summary>
        public UniprogMeterObject(string paramCode, MeterObject meterObject, bool programmable, bool precondition, bool report, bool writeOnce, int priority, MeterType meterType)
        {
            this.paramCode = paramCode;
            this.MeterObject = meterObject;
            this.programmable = programmable;
            this.preconditionCheck = precondition;
            this.Report = report;
            this.WriteOnce = writeOnce;
            this.priority = priority;
            this.meterType = meterType;
        }

        public UniprogMeterObject(string paramCode, MeterObject meterObject, bool programmable, bool precondition, bool report, bool writeOnce, int priority, MeterType meterType, bool isCopy)
        {
            this.paramCode = paramCode;
            // Set before MeterObject so that a copy passed with a meter object is not added to
            // that object's collection.
            this.isCopy = isCopy;
            this.MeterObject = meterObject;
            this.programmable = programmable;
            this.preconditionCheck = precondition;
            this.Report = report;
            this.WriteOnce = writeOnce;
            this.priority = priority;
            this.meterType = meterType;
        }

        // Properties

        public virtual int Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        public virtual bool WriteOnce
        {
            get { return writeOnce; }
            set { writeOnce = value; }
        }

        public virtual bool Report
        {
            get { return report; }
            set { report = value; }
        }

        public virtual bool Programmable
        {
            get { return programmable; }
            set { programmable = value; }
        }

        public virtual bool PreconditionCheck
        {
            get { return preconditionCheck; }
            set { preconditionCheck = value; }
        }

        public virtual string ParamCode
        {
            get { return paramCode; }
            set { paramCode = value; }
        }

        public virtual MeterObject MeterObject
        {
            get { return meterObject; }
            set
            {
                meterObject = value;
                // For example, a new entry given a meter object whose collection lacks it, with
                // isCopy false, is appended; assigning the same entry again is skipped by
                // Contains.
                if (meterObject != null && !meterObject.UniprogMeterObjects.Contains(this) && !isCopy)
                {
                    meterObject.UniprogMeterObjects.Add(this);
                    isCopy = false;
                }
            }
        }

        /// <summary>
        /// Unlike MeterObject, setting MeterType only stores the reference and adds nothing to the
        /// type.
        /// </summary>
        public virtual MeterType MeterType
        {
            get
            { return meterType; }
            set
            {  meterType = value; }
        }
    }
}
