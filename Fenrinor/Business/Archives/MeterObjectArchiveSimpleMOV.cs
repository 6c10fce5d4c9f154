/*
 * Describes a meter object value by code and unit, and resolves a display name from the meter
 * database whenever Code is assigned. The setter runs a named query through an NHibernate session,
 * then takes the name for Language and falls back to the object's own name. The lookup happens at
 * assignment, so Language must be set before Code. Changing Language later does not refresh Name.
 */
namespace Fenrinor.Business.Archives
{
    using Fenrinor.GenericDatabase.Data;
    using Fenrinor.MeterDatabase;
    using Fenrinor.MeterDatabase.Business;
    using NHibernate;
    using System;
    using System.Collections.Generic;

    public class MeterObjectArchiveSimpleMOV
    {
        private string code;

        private string name = string.Empty;

        public MeterObjectArchiveSimpleMOV(string code, string unit)
        {
            // This assigns the field directly, so no lookup runs and Name stays empty until Code
            // is set through the property.
            this.code = code;
            this.Unit = unit;
        }

        public MeterObjectArchiveSimpleMOV() : this(string.Empty,  string.Empty) { }

        public string Unit { get; set; }

        public string Code
        {
            get
            {
                return this.code;
            }

            set
            {
                this.code = value;
                // Runs a database query on every assignment, even when the code is unchanged.
                GetMeterObjectTranslatedNameByCode( this.code );
            }
        }

        public string Language { get; set; }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        private void GetMeterObjectTranslatedNameByCode(string meterObjectCode)
        {
            ISession session = NHibernateSessionManager.Instance.GetSessionFrom("MeterDatabase");
            IMeterObjectDao moDao = new MeterDatabaseDaoFactory("MeterDatabase").GetMeterObjectDao();
            IQuery query = session.GetNamedQuery("getMeterObjectByCode");
            query.SetString("moCode", meterObjectCode);
            // Fetches every meter object matching the code. The count of matches picks the branch
            // below.
            IList<MeterObject> objs = moDao.GetByQuery(query);

            switch (objs.Count)
            {
                case 0: // Not found!
                    // A missing code yields a fixed placeholder name instead of an error.
                    this.name = "UnknownMeterObject";
                    break;
                case 1: // Found!
                    MeterObject mo = objs[0];
                    this.name = mo.GetName(this.Language);

                    // If the name for Language comes back null or empty, the untranslated name is
                    // used instead.
                    if (String.IsNullOrEmpty(this.name))
                    {
                        this.name = mo.Name;   
                    }
                    break;
                default: // More than one!
                    // More than one match throws. The code field already holds the new value,
                    // while name keeps its previous one.
                    throw new Exception(string.Format("Multiple MeterObjects found: {0}", this.code));
            }
        }
    }
}
