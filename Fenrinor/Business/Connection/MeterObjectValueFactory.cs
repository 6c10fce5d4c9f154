/*
 * Builds MeterObjectValue instances from meter database records, attaching the actions a user
 * group may perform, the passwords those actions need, and the value's enumerations, intervals,
 * format and programming info. There are two shared instances: one enforces user group rights, and
 * the other is created with rights management disabled, which gives every value read, write and
 * execute. Each instance holds its own NHibernate sessions for the meter and user group databases.
 * CreateMeterObjectValue drives the work: it looks up the meter object by code, picks a value
 * class, fills rights through UserGroupHasRights and GetMeterTypePassword, copies the remaining
 * metadata and keeps a clone as a template keyed by code, meter type and group. Passwords come
 * from custom overrides first, then the user group's per-meter-type values, then the stored
 * default.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;








using Fenrinor.MeterDatabase;
using Fenrinor.MeterDatabase.Business;
using Fenrinor.UserGroupDatabase;
using Fenrinor.UserGroupDatabase.Business;
using Fenrinor.Infra;
using static Fenrinor.Infra.UTEnums;
using Fenrinor.GenericDatabase.Data;
using NHibernate;
using NHibernate.Linq;
using Fenrinor.Business.Connection;
using System.Linq;
using System.Windows.Forms;

namespace Fenrinor.Business.Connection {
	public class MeterObjectValueFactory {

        /// <summary>
        /// Holds the two shared factories; the runtime creates both together the first time either
        /// Instance or InstanceWithoutRightsManagement is read, not when the outer class is first
        /// touched.
        /// </summary>
        private class Nested
        {
            // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit
            static Nested()
            {
                MeterObjectValueFactory = new MeterObjectValueFactory(false);
                MeterObjectValueFactoryWithoutRightsManagement = new MeterObjectValueFactory(true);
            }

            internal static readonly MeterObjectValueFactory MeterObjectValueFactory;
            internal static readonly MeterObjectValueFactory MeterObjectValueFactoryWithoutRightsManagement;
        }


        /// <summary>
        /// Private, so only Nested builds instances; each instance obtains session handles for both
        /// databases once and keeps them for every later named query.
        /// </summary>
        private MeterObjectValueFactory(bool disableRightsManagement)
        {
            DisableRightsManagement = disableRightsManagement;
            nhibernateMeterDatabaseSession =  GenericDatabase.Data.NHibernateSessionManager.Instance.GetSessionFrom("MeterDatabase");
            nhibernateUserGroupSession =  GenericDatabase.Data.NHibernateSessionManager.Instance.GetSessionFrom("UserGroupDatabase");
        }

        static MeterObjectValueFactory()
        {
        }

        private NHibernate.ISession nhibernateMeterDatabaseSession;
        private NHibernate.ISession nhibernateUserGroupSession;
		/// <summary>
		/// Language used for the names, descriptions, enumeration text and categories of created
		/// values; only values built from a single found meter object also receive it through
		/// mov.Language.
		/// </summary>
		private string language = "en-US";
        /// <summary>
        /// Null until a caller sets Cache; this same instance is handed to every value created from
        /// a found meter object, not copied.
        /// </summary>
        private MeterObjectValueCache cache;
        private bool disableRightsManagement;
        /// <summary>
        /// Values keyed by meter object code, meter type and user group name, reused when a clone is requested. This is separate
        /// from the Cache property, which is only handed on to each value.
        /// </summary>
        private MeterObjectValueCache movTemplates = new MeterObjectValueCache();
        /// <summary>
        /// Overrides keyed by password name; GetMeterTypePassword checks these before the user
        /// group and the stored default.
        /// </summary>
        private Dictionary<string, string> customPasswords = new Dictionary<string, string>();

        public Dictionary<string, string> CustomPasswords
        {
            get
            {
                return this.customPasswords;
            }
        }

        /// <summary>
        /// Replaces any existing value under the same name; a null or empty name is ignored. A null
        /// or empty value is stored but has no effect, because GetMeterTypePassword then falls
        /// through to the next source.
        /// </summary>
        public void AddCustomPassword(string customPasswordName, string customPassword)
        {
            if (!String.IsNullOrEmpty(customPasswordName))
            {
                if (this.customPasswords.ContainsKey(customPasswordName))
                {
                    this.customPasswords.Remove(customPasswordName);
                }

                this.customPasswords.Add(customPasswordName, customPassword);
            }
        }

        public void ClearCustomPasswords()
        {
            this.customPasswords.Clear();
        }

        /// <summary>
        /// Unknown, null or empty names are ignored without error.
        /// </summary>
        public void RemoveCustomPassword(string customPasswordName)
        {
            if (!String.IsNullOrEmpty(customPasswordName) && this.customPasswords.ContainsKey(customPasswordName))
            {
                this.customPasswords.Remove(customPasswordName);
            }
        }


        //disables Rights Management - should be used when opening txt connections
        //When using Database connections dont use this.
		public bool DisableRightsManagement {
            // Read on each CreateMeterObjectValue call, so changing it through the setter alters
            // how either shared instance builds values from then on.
            get {
                return this.disableRightsManagement;
            }
            set
            {
                this.disableRightsManagement = value;
            }
		}

		public string Language {
			set {
				language = value;
			}
			get {
				return language;
			}
		}

        /// <summary>
        /// Setting a new cache affects only values created afterwards; earlier values keep the
        /// instance they were given.
        /// </summary>
        public MeterObjectValueCache Cache
        {
            get
            {
                return this.cache;
            }
            set
            {
                this.cache = value;
            }
        }

        /// <summary>
        /// Rights-enforcing shared factory; each property always returns its own single instance.
        /// </summary>
        public static MeterObjectValueFactory Instance
        {
            get
            {
               return Nested.MeterObjectValueFactory;
            }
        }

        public static MeterObjectValueFactory InstanceWithoutRightsManagement
        {
            get
            {
                return Nested.MeterObjectValueFactoryWithoutRightsManagement;
            }
        }

        /// <summary>
        /// Both flags are false, so this never returns a template clone and always builds from the
        /// database, though the result is still stored as a template if none exists for its key.
        /// </summary>
        public MeterObjectValue CreateMeterObjectValue(string code, string meterType, string userGroupName) {
            return CreateMeterObjectValue(code, meterType, userGroupName, false, false);
        }

        public MeterObjectValue CreateMeterObjectValue(string code, string meterType, string userGroupName, bool forceUnknown, bool gimmeAClone)
        {
            // Example: code A1, meter type M1 and group G1 give A1|M1|G1; a null group name
            // formats as empty, giving A1|M1|.
            string templateKey = String.Format("{0}|{1}|{2}", code, meterType, userGroupName);
            // A template is reused only when a clone is asked for and the unknown type is not
            // forced; otherwise the value is rebuilt from the database.
            if (this.movTemplates.ContainsKey(templateKey) && !forceUnknown && gimmeAClone)
            {
                return (MeterObjectValue)movTemplates[templateKey].Clone();
            }

            MeterObjectValue mov;
            Fenrinor.MeterDatabase.Business.MeterObject mo;
            Fenrinor.UserGroupDatabase.Business.UserGroup userGroup = null;

            // The group is needed only to resolve passwords in the rights branch below; it stays
            // null when rights are disabled or when the name does not match exactly one group.
            if (!DisableRightsManagement)
            {
                userGroup = GetUserGroup(userGroupName);
            }
            try {
                // get MeterObject :
				IMeterObjectDao moDao = new MeterDatabaseDaoFactory("MeterDatabase").GetMeterObjectDao();
                // Runs the by-code named query on this instance's meter database session.
                NHibernate.IQuery q = nhibernateMeterDatabaseSession.GetNamedQuery("getMeterObjectByCode");
                q.SetString("moCode", code);
                IList<MeterObject> mos = moDao.GetByQuery(q);
				// Zero matches yield an unknown value around an empty meter object, one match
				// yields a typed value, and several matches throw.
				switch ( mos.Count ) {
					case 0:
						mo = new Fenrinor.MeterDatabase.Business.MeterObject();
                        mov = new MeterObjectUnknownValue();
                        break;
					
					case 1:
						mo = mos[0];
                        // forceUnknown still uses the real meter object, so rights, format and the
                        // other metadata below come from the database; only the value class is the
                        // unknown one.
                        if (forceUnknown)
                        {
                            mov = new MeterObjectUnknownValue();
                        }
                        else
                        {
                            // The stored object type string is converted to MoTypes and mapped to
                            // one value class per type; readout and logger types also receive the
                            // meter type and group name.
                            switch ((MoTypes)StringToEnum(typeof(MoTypes), mo.ObjectType)) {
                            case MoTypes.BDATE:
                                mov = new MeterObjectDateValue(true, DisableRightsManagement);
                                break;
                            case MoTypes.BTIM:
                                mov = new MeterObjectTimeValue(true, DisableRightsManagement);
                                break;
                            case MoTypes.BYTE:
                                mov = new MeterObjectBitFieldValue();
                                break;
                            case MoTypes.INT:
                                mov = new MeterObjectIntegerValue();
                                break;
                            case MoTypes.LTIM:
                                mov = new MeterObjectTimeValue();
                                break;
                            case MoTypes.MDAT:
                                mov = new MeterObjectDateValue();
                                break;
                            case MoTypes.MFP:
                                mov = new MeterObjectFixedPointValue();
                                break;
                            case MoTypes.MTIM:
                                mov = new MeterObjectDateTimeValue();
                                break;
                            case MoTypes.READOUT:
                                mov = new MeterObjectDataReadout(meterType, userGroupName);
                                break;
                            case MoTypes.LHIST:
                                mov = new MeterObjectLoggerHistoricalValue(meterType, userGroupName);
                                break;
                            case MoTypes.LINTV:
                                mov = new MeterObjectLoggerIntervalValue(meterType, userGroupName);
                                break;
                            case MoTypes.STR:
                                mov = new MeterObjectStringValue();
                                break;
                            case MoTypes.SCHED:
                                mov = new MeterObjectSchedulerValue();
                                break;
                            case MoTypes.PWD:
                                mov = new MeterObjectPasswordValue();
                                break;
                            case MoTypes.LMETR:
                                mov = new MeterObjectLoggerMetrologicalValue(meterType, userGroupName);
                                break;
                            case MoTypes.LOPER:
                                mov = new MeterObjectLoggerOperationalValue(meterType, userGroupName);
                                break;
                            default:
                                // Unlisted types throw; the surrounding catch rethrows the
                                // exception, so the caller receives it and no template is stored.
                                throw new Exception(String.Format("The meterObject.ObjectType \"{0}\" is not supported", mo.ObjectType));
                            }
                        }

                        // Shared cache and language are assigned only in the one-match case; the
                        // zero-match unknown value is not given them here.
                        mov.Cache = this.cache;
                        mov.Language = language;
						break;
					default:
						throw new Exception(String.Format("Multiple MeterObjects found: {0}", code));
  				}

            } catch (Exception e) {
                throw e;
            }

            // Without rights management every value gets exactly READ, WRITE and EXECUTE, so the
            // null check near the end never discards it. Password entries here hold the password
            // name, not a resolved password, unlike the rights branch.
            if (DisableRightsManagement)
            {
                mov.ActionsList.Clear();
                mov.ActionsList.Add(new MeterObjectActions(MoActions.READ, MoAccessTypes.READ, ""));
                mov.ActionsList.Add(new MeterObjectActions(MoActions.WRITE, MoAccessTypes.WRITE, ""));
                mov.ActionsList.Add(new MeterObjectActions(MoActions.EXECUTE, MoAccessTypes.WRITE, ""));                
                // Action rows with a password overwrite the default at the index equal to the
                // enum's numeric value, which relies on that value matching the order in which
                // READ, WRITE and EXECUTE were added above. Rows without a password, or with other
                // action names, leave the defaults.
                for (int j = 0; j < mo.MeterActions.Count; j++)
                {
                    switch ((MoActions)StringToEnum(typeof(MoActions), mo.MeterActions[j].MeterActionType.Name))
                    {
                        case MoActions.READ:
                            if (mo.MeterActions[j].MeterObjectPassword != null)
                            {
                                mov.ActionsList[(int)MoActions.READ] = new MeterObjectActions(MoActions.READ, MoAccessTypes.READ, mo.MeterActions[j].MeterObjectPassword.PasswordName);
                            }
                            break;
                        case MoActions.WRITE:
                            if (mo.MeterActions[j].MeterObjectPassword != null)
                            {
                                mov.ActionsList[(int)MoActions.WRITE] = new MeterObjectActions(MoActions.WRITE, MoAccessTypes.WRITE, mo.MeterActions[j].MeterObjectPassword.PasswordName);
                            }
                            break;
                        case MoActions.EXECUTE:
                            if (mo.MeterActions[j].MeterObjectPassword != null)
                            {
                                mov.ActionsList[(int)MoActions.EXECUTE] = new MeterObjectActions(MoActions.EXECUTE, MoAccessTypes.WRITE, mo.MeterActions[j].MeterObjectPassword.PasswordName);
                            }
                            break;
                    }
                }
            }
            else
            {
                // With rights enforced, each action row adds a right only when the group holds it;
                // the password is resolved from custom overrides, then the group's per-meter-type
                // value, then the object's default, and is empty when the row has no password.
                // Each UserGroupHasRights call runs its own database queries.
                for (int i = 0; i < mo.MeterActions.Count; i++)
                {
                    switch ((MoActions)StringToEnum(typeof(MoActions), mo.MeterActions[i].MeterActionType.Name))
                    {
                        case MoActions.READ:
                            if (UserGroupHasRights(userGroupName, meterType, mo.Code.ToString(), MoActions.READ))
                            {
                                string password = GetMeterTypePassword(userGroup, meterType, mo.MeterActions[i].MeterObjectPassword);
                                mov.AddRights(new MeterObjectActions(MoActions.READ, (MoAccessTypes)StringToEnum(typeof(MoAccessTypes), mo.MeterActions[i].MeterActionType.AccessType), password));
                            }
                            break;
                        case MoActions.WRITE:
                            if (UserGroupHasRights(userGroupName, meterType, mo.Code.ToString(), MoActions.WRITE))
                            {
                                string password = GetMeterTypePassword(userGroup, meterType, mo.MeterActions[i].MeterObjectPassword);
                                mov.AddRights(new MeterObjectActions(MoActions.WRITE, (MoAccessTypes)StringToEnum(typeof(MoAccessTypes), mo.MeterActions[i].MeterActionType.AccessType), password));
                            }
                            break;
                        case MoActions.EXECUTE:
                            // EXECUTE is granted on the group's write flag; UserGroupHasRights
                            // accepts only READ and WRITE.
                            if (UserGroupHasRights(userGroupName, meterType, mo.Code.ToString(), MoActions.WRITE))
                            {
                                string password = GetMeterTypePassword(userGroup, meterType, mo.MeterActions[i].MeterObjectPassword);
                                mov.AddRights(new MeterObjectActions(MoActions.EXECUTE, (MoAccessTypes)StringToEnum(typeof(MoAccessTypes), mo.MeterActions[i].MeterActionType.AccessType), password));
                            }
                            break;
                        default:
                            // An action name that maps to any other MoActions value throws, ending
                            // the whole creation.
                            throw new ArgumentException(String.Format("An unsupported AccessType was found: {0}", mo.MeterActions[i].MeterActionType.AccessType));
                    }
                }
            }
            
            //GetEnumeration
            if (mo.TypeEnumeration != null)
            {
                // Enumeration maps value names to text in this factory's language;
                // EnumerationsPerLanguage maps each language to name and text. For example, value
                // ON with en-US On and de-DE Ein gives [en-US][ON]=On and [de-DE][ON]=Ein.
                mov.Enumeration = new Dictionary<string, string>();
                mov.EnumerationsPerLanguage = new Dictionary<string, Dictionary<string, string>>();
                foreach (TypeEnumerationValue enumValue in mo.TypeEnumeration.TypeEnumerationValues)
                {
                    // Add throws ArgumentException if two enumeration values share a name, while
                    // the per-language dictionaries below just overwrite.
                    mov.Enumeration.Add(enumValue.Name, enumValue.GetDescription(this.language));

                    foreach (KeyValuePair<string, string> enumValTranslations in enumValue.GetDescriptionsForAllLanguages())
                    {
                        if (mov.EnumerationsPerLanguage.ContainsKey(enumValTranslations.Key))
                        {
                            if (mov.EnumerationsPerLanguage[enumValTranslations.Key].ContainsKey(enumValue.Name))
                            {
                                mov.EnumerationsPerLanguage[enumValTranslations.Key][enumValue.Name] = enumValTranslations.Value;
                            }
                            else
                            {
                                mov.EnumerationsPerLanguage[enumValTranslations.Key].Add(enumValue.Name, enumValTranslations.Value);
                            }
                        }
                        else
                        {
                            mov.EnumerationsPerLanguage.Add(enumValTranslations.Key, new Dictionary<string, string> { { enumValue.Name, enumValTranslations.Value } });
                        }
                    }
                }                
            }
            if (mo.MeterObjectIntervals != null)
            {
                mov.Intervals = new List<MeterObjectIntervalContainer>();
                foreach (MeterObjectInterval moint in mo.MeterObjectIntervals)
                {
                    // The inclusive and used flags are stored as numbers, where any value above
                    // zero counts as true.
                    mov.Intervals.Add(new MeterObjectIntervalContainer(moint.Min, moint.MinIncl > 0, moint.MinUsed > 0, moint.Max, moint.MaxIncl > 0, moint.MaxUsed > 0));
                }
            }
            // Picks the last Uniprog entry whose meter type description equals meterType; with no
            // match UniprogInfo is left unset. The UniprogInfo constructor throws if the stored
            // flags conflict.
            if (mo.UniprogMeterObjects.Count != 0)
            {
                int uniprogMOIndex = -1;
                if (mo.UniprogMeterObjects.Count > 0)
                {
                    for (int i = 0; i < mo.UniprogMeterObjects.Count; i++)
                    {
                        if (mo.UniprogMeterObjects[i].MeterType.DefaultDescription == meterType)
                        {
                            uniprogMOIndex = i;
                        }
                    }
                }

                if (uniprogMOIndex != -1)
                {
                    UniprogInfo ui = new UniprogInfo(mo.UniprogMeterObjects[uniprogMOIndex].ParamCode, mo.UniprogMeterObjects[uniprogMOIndex].Programmable, mo.UniprogMeterObjects[uniprogMOIndex].PreconditionCheck, mo.UniprogMeterObjects[uniprogMOIndex].WriteOnce, mo.UniprogMeterObjects[uniprogMOIndex].Report, mo.UniprogMeterObjects[uniprogMOIndex].Priority);

                    mov.UniprogInfo = ui;
                }
            }

            if (!DisableRightsManagement)
            {
                // Category is filled only when rights are enforced, and is null when the object
                // has no category.
                mov.Category = mo.MeterObjectCategory != null ? mo.MeterObjectCategory.GetDescription(this.language) : null;
            }

            mov.Code = mo.Code;
            mov.Description = mo.GetDescription(Language);
            mov.VarType = mo.ObjectType;
            
            mov.Factor = mo.Factor1k;
            mov.Name = mo.GetName(Language);
            mov.Unit = mo.Unit;
            mov.ObjectType = mo.ObjectType.ToString();
			
            // Format is set before ParseFormat so parsing works on the meter-type-specific format
            // when one exists.
            mov.Format = this.getMeterObjectFormat(meterType, mo);
            mov.ParseFormat();
            mov.SecondaryFormat = mo.SecondaryFormat;
            mov.SecondaryUnit = mo.SecondaryUnit;
            mov.FormulaPrimToSec = mo.FormulaPrimaryToSecondary;
            mov.FormulaSecToPrim = mo.FormulaSecondaryToPrimary;

            // A value with no granted actions is returned as null and is not stored as a template.
            if (mov.ActionsList.Count == 0)
            {
                mov = null;
            }
            //dont cache "unknown read outs" This is too much overhead, when we do create an unknown readout its because we dont know the meter type or the readout doesnt exist wihtin this meter
            if (mov != null && !forceUnknown && !movTemplates.ContainsKey(templateKey))
            {
                // A clone is stored so the caller's instance is not the template; the first
                // template for a key is kept and never refreshed here.
                movTemplates.Add(templateKey, (MeterObjectValue)mov.Clone());
            }
			return mov;
		}

		/// <summary>
		/// True only when the group's access row for this meter object has the flag for the action
		/// equal to 1; a missing group gives false, and the last matching row wins.
		/// </summary>
		private bool UserGroupHasRights( string userGroupname, string meterType, string meterObject, MoActions action ) {
            bool hasRights = false;//aanname
			try {
                GetMeterType(meterType);
                Fenrinor.UserGroupDatabase.Business.UserGroup userGroup = GetUserGroup(userGroupname);
                Fenrinor.MeterDatabase.Business.MeterObject mo = GetMeterObject(meterObject);

                if (userGroup != null)
                {
                    foreach (UserGroup_has_AccessToMeterObject ahmo in userGroup.UserGroup_has_AccessToMeterObjects)
                    {
                        if (ahmo.MoCode == mo.Code)
                        {
                            if (action == MoActions.READ)
                            {
                                hasRights = ahmo.Ug2MoRead == 1;
                            }
                            else if (action == MoActions.WRITE)
                            {
                                hasRights = ahmo.Ug2MoWrite == 1;
                            }
                            else
                            {
                                // Any exception, this one included, is rewrapped below as a plain
                                // Exception whose message is the full original text and whose
                                // inner exception is the original's inner exception.
                                throw new ArgumentException("Invalid action specified.", action.ToString());
                            }
                        }
                    }
                }
			}
			catch ( Exception ex ) {
				// database exception
				throw new Exception(ex.ToString(), ex.InnerException);
			} 
			return hasRights;
		}

        /// <summary>
        /// Returns null unless the name matches exactly one group, so duplicates are treated like
        /// no match.
        /// </summary>
        private UserGroup GetUserGroup(string userGroupName)
        {
            UserGroup ug = null;
            try
            {
                // get UserGroup :
                IUserGroupDao ugDao = new UserGroupDatabaseDaoFactory("UserGroupDatabase").GetUserGroupDao();
                NHibernate.IQuery q = nhibernateUserGroupSession.GetNamedQuery("GetUserGroupByUserGroupName");
                q.SetString("userGroupName", userGroupName);
                IList<UserGroup> mtds = ugDao.GetByQuery(q);
                if (mtds.Count == 1)
                {
                    ug = mtds[0];
                }
            }
            catch (Exception ex)
            {
                // database exception
                throw new Exception(ex.ToString(), ex.InnerException);
            }
            return ug;
        }

        /// <summary>
        /// Same exactly-one rule as GetUserGroup, run on the meter database session.
        /// </summary>
        private MeterObject GetMeterObject(string moCode)
        {
            MeterObject mo = null;
            try
            {
                // get MeterObject :
                IMeterObjectDao moDao = new MeterDatabaseDaoFactory("MeterDatabase").GetMeterObjectDao();
                NHibernate.IQuery q = nhibernateMeterDatabaseSession.GetNamedQuery("getMeterObjectByCode");
                q.SetString("moCode", moCode);
                IList<MeterObject> mos = moDao.GetByQuery(q);
                if (mos.Count == 1)
                {
                    mo = mos[0];
                }
            }
            catch (Exception ex)
            {
                // database exception
                throw new Exception(ex.ToString(), ex.InnerException);
            }
            return mo;
        }

        /// <summary>
        /// Same exactly-one rule, matching on the meter type's default description.
        /// </summary>
        private MeterType GetMeterType(string meterType)
        {
            MeterType mt = null;
            try
            {
                // get MeterType :
                IMeterTypeDao mDao = new MeterDatabaseDaoFactory("MeterDatabase").GetMeterTypeDao();
                NHibernate.IQuery q = nhibernateMeterDatabaseSession.GetNamedQuery("getMeterTypeByDefaultDescription");
                q.SetString("meterType", meterType);
                IList<MeterType> mtds = mDao.GetByQuery(q);
                if (mtds.Count == 1)
                {
                    mt = mtds[0];
                }
            }
            catch (Exception ex)
            {
                // database exception
                throw new Exception(ex.ToString(), ex.InnerException);
            }
            return mt;
        }
        
        //format is...default= MeterObject.format, unless meterType is in MeterObject.MoUnusualFormats, 
        //then use that MoUnusualFormat.unusualFormat.....
        private string getMeterObjectFormat(string meterType, MeterObject meterObject)
        {
            string moFormat = meterObject.Format;
            //no unusual format found, return default.
            foreach (MeterObjectUnusualFormat mouf in meterObject.MeterObjectUnusualFormats)
            {
                // The first unusual format for this meter type wins; with none, the object's
                // default format is returned.
                if (mouf.MeterType.DefaultDescription == meterType)
                {
                    moFormat = mouf.UnusualFormat;
                    break;
                }
            }
            return moFormat;
        }

        /// <summary>
        /// Returns the group's password value from the first row matching both password name and
        /// meter type description, or an empty string when none matches.
        /// </summary>
        private string GetUserGroupPassword(UserGroup userGroup, string meterType, string PasswordName)
        {
            string value = string.Empty;
            try
            {
                foreach (UserGroup_has_MeterType ug_has_mt in userGroup.UserGroup_has_MeterTypes)
                {
                    if (ug_has_mt.PasswordName == PasswordName && ug_has_mt.MeterTypeDefaultDescription == meterType)
                    {
                        value = ug_has_mt.PasswordValue;
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                // database exception
                throw ex;
            }
            return value;
        }

        /// <summary>
        /// Throws ArgumentException when the name does not resolve to exactly one group.
        /// </summary>
        public SortedList<string, string> GetPasswordNameDescriptions(string userGroupName, string language)
        {
            UserGroup ug = GetUserGroup(userGroupName);
            if (ug == null)
            {
                throw new ArgumentException(String.Format("Failed to retrieve the password translation for usergroup {0} because the userGroupName argument is invalid.", userGroupName));
            }

            return this.GetPasswordNameDescriptions(ug, language);
        }

        /// <summary>
        /// Maps each password name used by the group's meter type rows to its translated name in
        /// the given language, sorted by password name. SortedList.Add throws if one password has
        /// two descriptions in that language or is returned twice.
        /// </summary>
        public SortedList<string, string> GetPasswordNameDescriptions(UserGroup userGroup, string language)
        {
            SortedList<string, string> pwdLanguageDescrTuple = new SortedList<string, string>();
            StringCollection cols = new StringCollection();

            foreach (UserGroup_has_MeterType ug_has_mt in userGroup.UserGroup_has_MeterTypes)
            {
                cols.Add(ug_has_mt.PasswordName);
            }
            
            IMeterObjectPasswordDao pwdDao = new MeterDatabaseDaoFactory("MeterDatabase").GetMeterObjectPasswordDao();
            IQuery q = pwdDao.GetNamedQuery("getVariableMeterObjectPasswordOnPasswordNames");
            // All names go into one query; names repeated across meter types are passed as they
            // are.
            q.SetParameterList("pwdNames", cols);

            IList<MeterObjectPassword> moPwds = pwdDao.GetByQuery(q);
            foreach (MeterObjectPassword pwd in moPwds)
            {
                foreach (MeterObjectPasswordDescription pwdDescr in pwd.PasswordDescriptions)
                {
                    if (pwdDescr.Language == language)
                    {
                        pwdLanguageDescrTuple.Add(pwd.PasswordName, pwdDescr.PasswordName);
                    }
                }
            }
            return pwdLanguageDescrTuple;
        }

        /// <summary>
        /// A name that does not match exactly one stored password yields an empty string.
        /// </summary>
        public string GetMeterTypePassword(UserGroup userGroup, string MeterType, string PasswordName)
        {
            MeterObjectPassword mop = GetMeterObjectPassword(userGroup, PasswordName);
            return GetMeterTypePassword(userGroup, MeterType, mop);
        }

        private MeterObjectPassword GetMeterObjectPassword(UserGroup userGroup, string PasswordName)
        {
            IMeterObjectPasswordDao pwdDao = new MeterDatabaseDaoFactory("MeterDatabase").GetMeterObjectPasswordDao();
            IQuery q = pwdDao.GetNamedQuery("getMeterObjectPasswordByPasswordName");
            q.SetString("pwdName", PasswordName);
            IList<MeterObjectPassword> passwordList = pwdDao.GetByQuery(q);
            // Zero or several matches both give null, which GetMeterTypePassword turns into an
            // empty password.
            if (passwordList.Count != 1) return null;

            return passwordList[0];
        }

        /// <summary>
        /// Precedence is custom override, then the group's value for this meter type, then the
        /// stored default; each step is tried only while the value is still null or empty. Example:
        /// a custom entry of empty string for P1 falls through, and if the group has a value for P1
        /// on M1, that value is returned.
        /// </summary>
        public string GetMeterTypePassword(UserGroup userGroup, string MeterType, MeterObjectPassword mop)
        {
            if (mop == null) return string.Empty;
            
            string value = string.Empty;
            string passwordName = mop.PasswordName;

            if (this.CustomPasswords.ContainsKey(passwordName))
            {
                value = this.CustomPasswords[passwordName];
            }

            if (String.IsNullOrEmpty(value))
            {
                value = GetUserGroupPassword(userGroup, MeterType, passwordName);
            }

            if (String.IsNullOrEmpty(value))
            {
                value = mop.Password;
            }

            return value;
        }
    }
}
