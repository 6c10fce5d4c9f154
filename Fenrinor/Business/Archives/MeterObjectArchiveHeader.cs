/*
 * Carries the metadata of one archive section: a timestamp as raw text and as a DateTime, a status
 * register, a log interval, a field count, a summer-time string and a list of simple meter object
 * values. Every member is independent storage. NumberOfFields is not derived from the length of
 * SimpleMOVList or checked against it.
 */
namespace Fenrinor.Business.Archives
{
    using System;
    using System.Collections.Generic;

    public class MeterObjectArchiveHeader
    {
        /// <summary>
        /// Raw timestamp text is kept beside TimeStamp. The class does no parsing, so the two match
        /// only if the caller sets both.
        /// </summary>
        private string timeStampNoFormat;

        private string statusRegister;

        private DateTime timeStamp;

        private int logInterval;

        private int numberOfFields;

        private List<MeterObjectArchiveSimpleMOV> simpleMOVList;

        private string summerTime;

        public MeterObjectArchiveHeader() 
        {
            // The list starts empty rather than null, so entries can be added at once. The setter
            // can still replace it, with null as well.
            this.simpleMOVList = new List<MeterObjectArchiveSimpleMOV>();
        }

        public List<MeterObjectArchiveSimpleMOV> SimpleMOVList
        {
            get
            {
                return this.simpleMOVList;
            }

            set
            {
                this.simpleMOVList = value;
            }
        }

        public string TimeStampNoFormat
        {
            get
            {
                return this.timeStampNoFormat;
            }

            set
            {
                this.timeStampNoFormat = value;
            }
        }

        public int NumberOfFields
        {
            get { return this.numberOfFields; }
            set { this.numberOfFields = value; }
        }

        public int LogInterval
        {
            get { return this.logInterval; }
            set { this.logInterval = value; }
        }

        public DateTime TimeStamp
        {
            get { return this.timeStamp; }
            set { this.timeStamp = value; }
        }

        public string StatusRegister
        {
            get { return this.statusRegister; }
            set { this.statusRegister = value; }
        }

        public string SummerTime
        {
            get { return this.summerTime; }
            set { this.summerTime = value; }
        }
    }
}
