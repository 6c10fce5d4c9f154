/*
 * Stores the header data of one archive section: raw and parsed timestamps, status register, log
 * interval, field count, summer time text and the simple MOV values. The class only keeps what
 * callers assign, and no setter parses, validates or keeps one field in step with another.
 */
using System;
using System.Collections.Generic;

namespace Shared.Business.Archives
{
    public class MeterObjectArchiveHeader
    {
        #region privateFields
        /// <summary>
        /// Raw timestamp text, set apart from TimeStamp; assigning one never fills the other, so
        /// callers set both when both are needed.
        /// </summary>
        private String timeStampNoFormat;
        private String statusRegister;
        private DateTime timeStamp;
        private int logInterval;
        /// <summary>
        /// Nothing in this class keeps this count equal to SimpleMOVList.Count.
        /// </summary>
        private int numberOfFields;
        //List of Simple MOVs.
        private List<MeterObjectArchiveSimpleMOV> simpleMOVList;
        private String summerTime;

        #endregion
        public MeterObjectArchiveHeader()
        {
            // Starts with an empty list so values can be added without a null check, though the
            // setter can still replace the list or set it to null.
            simpleMOVList = new List<MeterObjectArchiveSimpleMOV>();
        }

        #region properties
        /// <summary>
        /// List of Simple MOVs.
        /// </summary>
        public List<MeterObjectArchiveSimpleMOV> SimpleMOVList
        {
            get { return simpleMOVList; }
            set { simpleMOVList = value; }
        }

        public String TimeStampNoFormat
        {
            get
            {
                return timeStampNoFormat;
            }
            set
            {
                timeStampNoFormat = value;
            }
        }
        /// <summary>
        /// Amount of VDEWs.
        /// </summary>
        public int NumberOfFields
        {
            get
            {
                return numberOfFields;
            }
            set
            {
                numberOfFields = value;
            }
        }

        /// <summary>
        /// LogInterval in Minutes.
        /// </summary>
        public int LogInterval
        {
            get
            {
                return logInterval;
            }
            set
            {
                logInterval = value;
            }
        }
        /// <summary>
        /// Yet converted LDSI to the computers timeformat.
        /// </summary>
        public DateTime TimeStamp
        {
            get
            {
                return timeStamp;
            }
            set
            {
                timeStamp = value;
            }
        }
        /// <summary>
        /// Statusregister
        /// </summary>
        public String StatusRegister
        {
            get
            {
                return statusRegister;
            }
            set
            {
                statusRegister = value;
            }
        }
        /// <summary>
        /// Kept as text exactly as assigned; no conversion to a flag or offset happens here.
        /// </summary>
        public String SummerTime
        {
            get
            {
                return summerTime;
            }
            set
            {
                summerTime = value;
            }
        }
        #endregion

    }
}
