/*
 * Builds MeterObjectValue instances from the SQLite meter database for a meter object code and
 * meter type name, and keeps the first one built per pair as a template for later clones.
 * CreateMeterObjectValue looks up the object row and picks a value class from its type. It then
 * fills rights, either from fixed defaults when rights management is off or from the
 * per-meter-type allowance table with passwords resolved through GetMeterTypePassword. After that
 * it copies enumerations, intervals, Uniprog flags and descriptive fields. Two process-wide
 * instances exist, one per rights mode, each with its own custom passwords, cache, language and
 * template store.
 */
using Shared.Connection;
using Shared.Infra;
using Shared.MeterDatabase;
using Shared.MeterDatabase.Entities;
using Shared.MeterDatabase.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using static Shared.Infra.UTEnums;

namespace Shared.Business.Connection
{
    public delegate void MeterFunctionTreeBuild(MeterFunctionTree tree);

    public class MeterObjectValueFactory
    {
        /// <summary>
        /// Stores or replaces the custom password under the given name, and a null or empty name is
        /// ignored. These values take precedence in GetMeterTypePassword(MeterObjectPassword)
        /// unless they are null or whitespace.
        /// </summary>
        public void AddCustomPassword(string customPasswordName, string customPassword)
        {
            if (string.IsNullOrEmpty(customPasswordName)) return;
            if (CustomPasswords.ContainsKey(customPasswordName))
            {
                CustomPasswords.Remove(customPasswordName);
            }

            CustomPasswords.Add(customPasswordName, customPassword);
        }

        /// <summary>
        /// Afterwards, password lookups fall back to the database values only.
        /// </summary>
        public void ClearCustomPasswords()
        {
            CustomPasswords.Clear();
        }

        /// <summary>
        /// Removes the named custom password if present; null, empty or unknown names do nothing.
        /// </summary>
        public void RemoveCustomPassword(string customPasswordName)
        {
            if (!string.IsNullOrEmpty(customPasswordName))
            {
                if (CustomPasswords.ContainsKey(customPasswordName))
                {
                    CustomPasswords.Remove(customPasswordName);
                }
            }
        }

        /// <summary>
        /// Password name to value overrides consulted when rights are built with rights management
        /// on; the property has no setter, but callers can still edit the dictionary itself.
        /// </summary>
        public Dictionary<string/* passwordName */, string /* passwordValue */> CustomPasswords { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Set at construction for the two shared instances and settable later; it is read on every
        /// CreateMeterObjectValue call, and when true each built value gets fixed Read/Write/Reset
        /// rights and no Category or Function.
        /// </summary>
        public bool DisableRightsManagement { get; set; } = false;
        /// <summary>
        /// Handed to each value built from exactly one database row; values for codes with no row
        /// do not receive it.
        /// </summary>
        public MeterObjectValueCache Cache { get; set; }

        /// <summary>
        /// Culture name matched against trimmed description language columns and given to each
        /// value built from a known row.
        /// </summary>
        public string Language { get; set; } = "en-US";

        /// <summary>
        /// Template values keyed "code|meterType"; only the first value built for a key is stored,
        /// and it is read only when a clone is requested.
        /// </summary>
        private readonly MeterObjectValueCache _movTemplates = new MeterObjectValueCache();
        /// <summary>
        /// Holder whose static constructor creates both shared factories together the first time
        /// either Instance or InstanceWithoutRightsManagement is read.
        /// </summary>
        private class Nested
        {
            internal static readonly MeterObjectValueFactory MeterObjectValueFactory;
            internal static readonly MeterObjectValueFactory MeterObjectValueFactoryWithoutRightsManagement;

            static Nested()
            {
                MeterObjectValueFactory = new MeterObjectValueFactory(false);
                MeterObjectValueFactoryWithoutRightsManagement = new MeterObjectValueFactory(true);
            }
        }
        
        /// <summary>
        /// Private, so the only instances are the two created in Nested.
        /// </summary>
        private MeterObjectValueFactory(bool disableRightsManagement)
        {
            DisableRightsManagement = disableRightsManagement;
        }

        static MeterObjectValueFactory()
        {
        }

        /// <summary>
        /// Shared factory with rights management on, so rights come from the meter-type allowance
        /// table.
        /// </summary>
        public static MeterObjectValueFactory Instance
        {
            get { return Nested.MeterObjectValueFactory; }
        }
        /// <summary>
        /// Shared factory with rights management off, so every value gets the three default
        /// actions.
        /// </summary>
        public static MeterObjectValueFactory InstanceWithoutRightsManagement
        {
            get { return Nested.MeterObjectValueFactoryWithoutRightsManagement; }
        }

        /// <summary>
        /// Calls the main overload with forceUnknown and gimmeAClone false, so it always builds a
        /// new value, though the first one per key still becomes the template.
        /// </summary>
        public MeterObjectValue CreateMeterObjectValue(string code, string meterType)
        {
            return CreateMeterObjectValue(code, meterType, false, false);
        }

        /// <summary>
        /// forceUnknown makes a known row produce an unknown-type value that still carries the
        /// row's metadata, and it skips the template store. gimmeAClone lets an existing template
        /// be cloned instead of querying the database. Throws when several rows share the code or
        /// the row's type has no value class. Returns null when no action ends up in ActionsList.
        /// </summary>
        public MeterObjectValue CreateMeterObjectValue(string meterObjectCode, string meterTypeName, bool forceUnknown, bool gimmeAClone)
        {
            // For code "A" and meter type "B" the key is "A|B".
            string templateKey = String.Format("{0}|{1}", meterObjectCode, meterTypeName);
            // A template is used only when a clone is asked for and forceUnknown is false; this
            // path does not read the database or the custom passwords again.
            if (_movTemplates.ContainsKey(templateKey) && !forceUnknown && gimmeAClone) return (MeterObjectValue) _movTemplates[templateKey].Clone();
            
            MeterObjectValue mov;
            MeterObject meterObject;
            List<MeterObject> meterObjects = SQLiteUnitOfWork.Instance.MeterObjectRepository.GetByCode(meterObjectCode);
            // Zero rows yield an unknown value over an empty MeterObject, and several rows are an
            // error.
            switch (meterObjects.Count)
            {
                case 0:
                    meterObject = new MeterObject();
                    // Cache and Language are not set on this value, unlike in the single-row case.
                    mov = new MeterObjectUnknownValue();
                    break;
                case 1:
                    meterObject = meterObjects[0];

                    if (forceUnknown)
                    {
                        mov = new MeterObjectUnknownValue();
                    }
                    else
                    {
                        // Maps the row's moType string to a value class; a type with no case here
                        // throws.
                        switch ((MoTypes) UTEnums.StringToEnum(typeof(MoTypes), meterObject.moType))
                        {
                            case MoTypes.Boolean:
                                mov = new MeterObjectDateValue(true, DisableRightsManagement);
                                break;
                            case MoTypes.EnumDate:
                                mov = new MeterObjectTimeValue(true, DisableRightsManagement);
                                break;
                            case MoTypes.BitField:
                                mov = new MeterObjectBitFieldValue();
                                break;
                            case MoTypes.Integer:
                                mov = new MeterObjectIntegerValue();
                                break;
                            case MoTypes.Time:
                                mov = new MeterObjectTimeValue();
                                break;
                            case MoTypes.Date:
                                mov = new MeterObjectDateValue();
                                break;
                            case MoTypes.FixedPoint:
                                mov = new MeterObjectFixedPointValue();
                                break;
                            case MoTypes.DateTime:
                                mov = new MeterObjectDateTimeValue();
                                break;
                            case MoTypes.DataReadout:
                                mov = new MeterObjectDataReadout(meterTypeName);
                                break;
                            case MoTypes.LoggerHistorical:
                                mov = new MeterObjectLoggerHistoricalValue(meterTypeName);
                                break;
                            case MoTypes.LoggerInterval:
                                mov = new MeterObjectLoggerIntervalValue(meterTypeName);
                                break;
                            case MoTypes.String:
                                mov = new MeterObjectStringValue();
                                break;
                            case MoTypes.Scheduler:
                                mov = new MeterObjectSchedulerValue();
                                break;
                            case MoTypes.Password:
                                mov = new MeterObjectPasswordValue();
                                break;
                            case MoTypes.LoggerMetrological:
                                mov = new MeterObjectLoggerMetrologicalValue(meterTypeName);
                                break;
                            case MoTypes.LoggerOperational:
                                mov = new MeterObjectLoggerOperationalValue(meterTypeName);
                                break;
                            default:
                                throw new Exception("The meterObject.ObjectType \"" + meterObject.moType + "\" is not supported");
                        }
                    }
                    
                    // Set after the class is chosen, so both typed and forced-unknown values from
                    // a known row carry the factory's cache and language.
                    mov.Cache = Cache;
                    mov.Language = Language;
                    break;
                default:
                    throw new Exception("Multiple MeterObjects found: " + meterObjectCode);
            }
            
            // Fixed rights: index 0 is Read with the Null access type, 1 is Write and 2 is Reset,
            // both with Basic access, and all start with empty passwords. The loop below relies on
            // these indices and only swaps in the row's stored decrypted password. Custom
            // passwords are not consulted here, and action names other than the three are skipped.
            // Because three entries are always present, this mode never returns null for lack of
            // actions.
            if (DisableRightsManagement)
            {
                mov.ActionsList.Clear();
                mov.ActionsList.Add(new MeterObjectActions(MoActions.Read, MoAccessTypes.Null, string.Empty));
                mov.ActionsList.Add(new MeterObjectActions(MoActions.Write, MoAccessTypes.Basic, string.Empty));
                mov.ActionsList.Add(new MeterObjectActions(MoActions.Reset, MoAccessTypes.Basic, string.Empty));

                for (var i = 0; i < meterObject.MeterAction.Count; i++)
                {
                    var ac = meterObject.MeterAction.ElementAt(i);
                    var action = (MoActions) UTEnums.StringToEnum(typeof (MoActions), ac.mat.matName);
                    switch (action)
                    {
                        case MoActions.Read:
                            if (ac.mop != null)
                            {
                                mov.ActionsList[0] = new MeterObjectActions(MoActions.Read, MoAccessTypes.Null, ac.mop.mopPasswordDecrypted);
                            }
                            break;
                        case MoActions.Write:
                            if (ac.mop != null)
                            {
                                mov.ActionsList[1] = new MeterObjectActions(MoActions.Write, MoAccessTypes.Basic, ac.mop.mopPasswordDecrypted);
                            }
                            break;
                        case MoActions.Reset:
                            if (ac.mop != null)
                            {
                                mov.ActionsList[2] = new MeterObjectActions(MoActions.Reset, MoAccessTypes.Basic, ac.mop.mopPasswordDecrypted);
                            }
                            break;
                    }
                }
            }
            else
            {
                // Rights are added only for actions whose meter-type link row exists and allows
                // them. The access type comes from the action's matAccessType and the password
                // from GetMeterTypePassword, so custom passwords win. An action name other than
                // Read, Write or Reset throws, and if no right is added an empty ActionsList makes
                // the method return null.
                for (var i = 0; i < meterObject.MeterAction.Count; i++)
                {
                    // Get meter type to find the right rights for the meter object
                    var meterTypeData = SQLiteUnitOfWork.Instance.MeterType_has_MeterObjectRepository.GetAll().FirstOrDefault(x => x.mo.moCode == meterObjectCode && x.mt.mtDescription == meterTypeName);
                    var ac = meterObject.MeterAction.ElementAt(i);

                    switch ((MoActions) UTEnums.StringToEnum(typeof (MoActions), ac.mat.matName))
                    {
                        case MoActions.Read:
                            // Example: a link row with ReadAllowed true and WriteAllowed false
                            // gives a Read right but no Write right; a missing link row denies
                            // every action.
                            if ((meterTypeData != null) && (meterTypeData.ReadAllowed))
                            {
                                var password = GetMeterTypePassword(ac.mop);
                                mov.AddRights(new MeterObjectActions(MoActions.Read, (MoAccessTypes) UTEnums.StringToEnum(typeof (MoAccessTypes), ac.mat.matAccessType), password));
                            }
                            break;
                        case MoActions.Write:
                            if ((meterTypeData != null) && (meterTypeData.WriteAllowed))
                            {
                                var password = GetMeterTypePassword(ac.mop);
                                mov.AddRights(new MeterObjectActions(MoActions.Write, (MoAccessTypes) UTEnums.StringToEnum(typeof (MoAccessTypes), ac.mat.matAccessType), password));
                            }
                            break;
                        case MoActions.Reset:
                            if ((meterTypeData != null) && (meterTypeData.ResetAllowed))
                            {
                                var password = GetMeterTypePassword(ac.mop);
                                mov.AddRights(new MeterObjectActions(MoActions.Reset, (MoAccessTypes) UTEnums.StringToEnum(typeof (MoAccessTypes), ac.mat.matAccessType), password));
                            }
                            break;
                        default:
                            throw new ArgumentException("An unsupported AccessType was found: " + meterObject.MeterAction.ElementAt(i).mat.matAccessType);
                    }
                }
            }
            
            // Enumeration maps each value name to its description in Language, falling back to the
            // name itself, and Dictionary.Add throws if two enumeration values share a name.
            // EnumerationsPerLanguage maps language to value name to description, and a later
            // description for the same pair overwrites the earlier one.
            if (meterObject.te != null)
            {
                mov.Enumeration = new Dictionary<string, string>();

                mov.EnumerationsPerLanguage = new Dictionary<string, Dictionary<string, string>>();
                foreach (var te in meterObject.te.TypeEnumerationValue)
                {
                    // The stored language is trimmed before comparison here, while
                    // GetDescriptionsForAllLanguages keys by the untrimmed value.
                    var value =
                        te.TypeEnumerationValueDescription.FirstOrDefault(
                            t => t.tevdLanguage.Trim() == Language)?.tevdName ?? te.tevName;
                    mov.Enumeration.Add(te.tevName, value);

                    foreach (var kvp in GetDescriptionsForAllLanguages(te))
                    {
                        if (mov.EnumerationsPerLanguage.ContainsKey(kvp.Key))
                        {
                            if (mov.EnumerationsPerLanguage[kvp.Key].ContainsKey(te.tevName))
                                mov.EnumerationsPerLanguage[kvp.Key][te.tevName] = kvp.Value;
                            else
                                mov.EnumerationsPerLanguage[kvp.Key].Add(te.tevName, kvp.Value);
                        }
                        else
                            mov.EnumerationsPerLanguage.Add(kvp.Key, new Dictionary<string, string> { { te.tevName, kvp.Value } });
                    }
                }
            }

            // Missing bounds become 0, and the Incl/Used flags are true only when stored as 1;
            // e.g. moiMin null with moiMinUsed 0 gives min 0, not used.
            if (meterObject.MeterObjectInterval != null)
            {
                mov.Intervals = new List<MeterObjectIntervalContainer>();
                foreach (var interval in meterObject.MeterObjectInterval)
                {
                    mov.Intervals.Add(new MeterObjectIntervalContainer((int) (interval.moiMin ?? 0), interval.moiMinIncl == 1, interval.moiMinUsed == 1,
                        (int) (interval.moiMax ?? 0), interval.moiMaxIncl == 1, interval.moiMaxUsed == 1));
                }
            }

            // Takes the last Uniprog row whose meter type matches meterTypeName, because the loop
            // does not stop at a match, and with no match UniprogInfo is left unset. A null
            // priority becomes 0, and the UniprogInfo constructor throws when the row sets
            // conflicting flags.
            if (meterObject.UniprogMeterObject.Count != 0)
            {
                var umoIndex = -1;
                if (meterObject.UniprogMeterObject.Count > 0)
                {
                    for (var umoIdx = 0; umoIdx < meterObject.UniprogMeterObject.Count; umoIdx++)
                    {
                        if (meterObject.UniprogMeterObject.ElementAt(umoIdx).mt.mtDescription == meterTypeName) umoIndex = umoIdx;
                    }
                }

                if (umoIndex != -1)
                {
                    var paramCode = meterObject.UniprogMeterObject.ElementAt(umoIndex).umoParamCode;
                    var programmable = meterObject.UniprogMeterObject.ElementAt(umoIndex).umoProgrammable == 1;
                    var preconditionCheck = meterObject.UniprogMeterObject.ElementAt(umoIndex).umoPreconditionCheck == 1;
                    var writeOnce = meterObject.UniprogMeterObject.ElementAt(umoIndex).umoWriteOnce == 1;
                    var report = meterObject.UniprogMeterObject.ElementAt(umoIndex).umoReport == 1;
                    var priority = (int) (meterObject.UniprogMeterObject.ElementAt(umoIndex).umoPriority ?? 0);

                    var uniprogInfo = new UniprogInfo(paramCode, programmable, preconditionCheck, writeOnce, report, priority);

                    mov.UniprogInfo = uniprogInfo;
                }
            }

            // Category and Function are filled only with rights management on, using the factory's
            // Language.
            if (!DisableRightsManagement)
            {
                mov.Category = meterObject.moc?.GetDescription(Language);
                mov.Function = meterObject.mf?.GetDescription(Language);
            }
            // These fields are copied even for unknown values; for a code with no row they come
            // from a fresh MeterObject, and VarType and ObjectType both receive moType.
            mov.Code = meterObject.moCode;
            mov.Description = meterObject.GetDescription(Language);
            mov.VarType = meterObject.moType;
            mov.Factor = meterObject.moFactor;
            mov.Name = meterObject.GetName(Language);
            mov.Unit = meterObject.moUnit;
            mov.ObjectType = meterObject.moType;
            // The meter-type-specific format is assigned before ParseFormat is called on the
            // value.
            mov.Format = GetMeterObjectFormat(meterTypeName, meterObject);
            mov.ParseFormat();
            mov.SecondaryFormat = meterObject.moSecFormat;
            mov.SecondaryUnit = meterObject.moSecUnit;
            mov.FormulaPrimToSec = meterObject.moFormulaPrimToSec;
            mov.FormulaSecToPrim = meterObject.moFormulaSecToPrim;

            // An empty rights list discards the value, so nothing is cached for it, and
            // forced-unknown values are returned without caching.
            if (mov.ActionsList.Count == 0)
                mov = null;
            if (mov == null || forceUnknown) return mov;
            // Instances are cached per code and meter type, and the first one for a pair is kept.
            if (!_movTemplates.ContainsKey(templateKey))
            {
                // The instance stored here is also the one returned, so changes the caller makes
                // to this first value are present in the template that later clones come from.
                _movTemplates.Add(templateKey, mov);
            }

            return mov;
        }

        /// <summary>
        /// Maps each language to the description name for one enumeration value; when a language
        /// appears twice the later row wins, and keys are the stored language strings without
        /// trimming.
        /// </summary>
        private Dictionary<string, string> GetDescriptionsForAllLanguages(TypeEnumerationValue value)
        {
            var result = new Dictionary<string, string>();

            foreach (var t in value.TypeEnumerationValueDescription)
            {
                if (result.ContainsKey(t.tevdLanguage))
                    result[t.tevdLanguage] = t.tevdName;
                else
                    result.Add(t.tevdLanguage, t.tevdName);
            }

            return result;
        }

        /// <summary>
        /// Returns the row only when exactly one matches the code, otherwise null. Any exception is
        /// rethrown with the original's full text as its message and the original's inner exception
        /// as its inner exception.
        /// </summary>
        private MeterObject GetMeterObject(string moCode)
        {
            MeterObject meterObject = null;
            try
            {
                var meterObjects = SQLiteUnitOfWork.Instance.MeterObjectRepository.GetByCode(moCode);
                if (meterObjects.Count == 1)
                {
                    meterObject = meterObjects[0];
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString(), ex.InnerException);
            }
            return meterObject;
        }

        /// <summary>
        /// Uses the first unusual format registered for this meter type description, otherwise the
        /// object's default moFormat.
        /// </summary>
        private string GetMeterObjectFormat(string meterType, MeterObject meterObject)
        {
            var format = meterObject.moFormat;
            foreach (var mouf in meterObject.MeterObjectUnusualFormat)
            {
                if (mouf.mt.mtDescription != meterType) continue;
                format = mouf.moufFormat;
                break;
            }
            return format;
        }
        
        /// <summary>
        /// Maps each password name to its description in the given language, sorted by password
        /// name. Stored languages are trimmed before comparison, names with no description in that
        /// language are left out, and SortedList.Add throws if a password has two descriptions in
        /// it.
        /// </summary>
        public SortedList<string, string> GetPasswordNameDescriptions(User user, string language)
        {
            var result = new SortedList<string, string>();
            var passwordNames = SQLiteUnitOfWork.Instance.MeterObjectPasswordRepository.GetAll();
            foreach (var passwordName in passwordNames)
            {
                foreach (var passwordNameDescription in passwordName.MeterObjectPasswordDescription)
                {
                    if (passwordNameDescription.mopdLanguage.Trim() == language) result.Add(passwordName.mopPasswordName, passwordNameDescription.mopdPasswordName);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets Password Value from Password Object. First searches in CustomPasswords, than in Database
        /// </summary>
        /// <param name="meterObjectPassword"></param>
        /// <returns></returns>
        public string GetMeterTypePassword(MeterObjectPassword meterObjectPassword)
        {
            // A null password object gives an empty string. A custom value that is null, empty or
            // whitespace falls back to the database value; e.g. a custom "  " still yields
            // mopPasswordDecrypted.
            if (meterObjectPassword == null) return string.Empty;
            var result = string.Empty;
            if (CustomPasswords.ContainsKey(meterObjectPassword.mopPasswordName))
            {
                result = CustomPasswords[meterObjectPassword.mopPasswordName];
            }
            if (string.IsNullOrWhiteSpace(result))
            {
                result = meterObjectPassword.mopPasswordDecrypted;
            }

            return result;
        }

        /// <summary>
        /// Only for usage, if there is no Password Object available.
        /// Does not know about available CustomPasswords.
        /// </summary>
        /// <param name="passwordName"></param>
        /// <returns></returns>
        public string GetMeterTypePassword(string passwordName)
        {
            // Exactly one row with this name resolves through the object overload, including its
            // custom-password lookup; zero or several rows return null.
            var passwords = SQLiteUnitOfWork.Instance.MeterObjectPasswordRepository.GetAll().Where(p => p.mopPasswordName == passwordName).ToList();
            if (passwords.Count == 1)
            {
                return GetMeterTypePassword(passwords.FirstOrDefault());
            }

            return null;
        }
    }
}
