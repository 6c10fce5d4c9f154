/*
 * Holds one simple meter value's code, unit and language, plus a display name looked up in the
 * meter object database each time Code is set. The lookup goes through the shared SQLite unit of
 * work and reads Language at that moment, so Language must be set before Code for the translated
 * name to apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.MeterDatabase;
using Shared.MeterDatabase.Entities;

namespace Shared.Business.Archives
{
    /// <summary>
    /// Class for MeterObjectArchive: to save the value of simple MOV, for example 1.8.0=2 kWh.
    /// </summary>
    public class MeterObjectArchiveSimpleMOV
    {
        #region Fields
        private String code;
        private String name = String.Empty;
        #endregion

        #region Constructors

        public MeterObjectArchiveSimpleMOV(String code, String unit)
        {
            // Writes the field rather than the Code property, so no lookup runs and Name stays
            // empty until Code is assigned.
            this.code = code;
            Unit = unit;

        }

        public MeterObjectArchiveSimpleMOV() : this(String.Empty, String.Empty) { }

        #endregion

        #region Properties

        /// <summary>
        /// Unit, for example "kWh".
        /// </summary>
        public String Unit { get; set; }

        /// <summary>
        /// For example 96.50.1.
        /// </summary>
        public String Code
        {
            get => code;
            set
            {
                code = value;
                // Runs on every assignment, even of the same value, querying the repository each
                // time.
                GetMeterObjectTranslatedNameByCode(code);
            }
        }
        public String Language { get; set; }
        /// <summary>
        /// Like "VORGABESTARTZEIT".
        /// </summary>
        public String Name => name;

        #endregion

        #region Methods
        private void GetMeterObjectTranslatedNameByCode(String meterObjectCode)
        {
            List<MeterObject> meterObjects = SQLiteUnitOfWork.Instance.MeterObjectRepository.GetByCode(meterObjectCode);
            switch (meterObjects.Count)
            {
                case 0:
                    name = "UnknownMeterObject";
                    return;
                case 1:
                    MeterObject meterObject = meterObjects[0];
                    name = meterObject.GetName(Language);
                    // If the name for Language is null or empty, the stored moName is used
                    // instead.
                    if (string.IsNullOrEmpty(name))
                    {
                        name = meterObject.moName;
                    }
                    return;
                default:
                    // With two or more matches the setter throws after code is already stored, and
                    // name keeps its previous value.
                    throw new Exception("Multiple MeterObjects found: " + code);
            }
        }
        #endregion
    }
}
