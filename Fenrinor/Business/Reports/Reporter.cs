/*
 * Collects the data of one meter session into a RepMeterFile report and writes it to disk through
 * UTSerializer. Callers fill the report step by step. SetUser, SetConnectionSettings,
 * SetMeterSettings, SetCache and SetErrorCodes each copy one part of the session into the shared
 * MeterFile, and Save serializes it and announces the outcome through OnSaveReport. SetCache
 * routes each cached meter object value, by its type string, to a handler that appends it to the
 * programming-mode list, the data readout, the scheduler list or the archive list.
 * SetConnectionSettings, SetCache and SetErrorCodes append, so calling them twice without Clear
 * duplicates entries, while SetMeterSettings replaces the meter and its object definitions.
 */
using Shared.Business.Connection;
using Shared.Business.Reports;
using Shared.Infra;
using Fenrinor.Business.UserSession;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Shared.Business.Archives;
using Shared.MeterDatabase.Collections;
using Shared.MeterDatabase.Entities;
using Fenrinor.Business.MeterSession;

namespace Fenrinor.Business.Reports
{
    /// <summary>
    /// Holds one report at a time in MeterFile, and nothing resets it between Set calls, so an
    /// instance keeps adding to the same report until Clear or Load starts over.
    /// </summary>
    public class Reporter
    {
        #region Constructors
        /// <summary>
        /// Starting with an empty RepMeterFile lets the Set methods write into MeterFile right
        /// away, without a prior Clear or Load.
        /// </summary>
        public Reporter()
        {
            Clear();
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Building and saving the report never read this; its value only reaches handlers through
        /// the event arguments raised by Save.
        /// </summary>
        public string XslTransform { get; set; }
        
        /// <summary>
        /// Clear and Load replace this as a whole, so a reference a caller kept to the old report
        /// no longer reflects later Set calls.
        /// </summary>
        public RepMeterFile MeterFile { get; private set; }
        #endregion Properties

        #region Events
        /// <summary>
        /// Every Save call raises this once, whether serialization succeeded or not, so handlers
        /// are the only place where a failed save becomes visible.
        /// </summary>
        public event Saved OnSaveReport;

        /// <summary>
        /// Does nothing when no handler is attached. The current XslTransform is read when the
        /// event is raised and handed to handlers together with both paths.
        /// </summary>
        private void OnSaved(bool success, string errorMessage, string pathToFile, string pathToSaveFile)
        {
            if (OnSaveReport != null)
                OnSaveReport(this, new ReporterEventArgs(success, errorMessage, pathToFile, pathToSaveFile, this.XslTransform));
        }

        #endregion Events
        
        #region Methods
       
        /// <summary>
        /// Only pathToFile is written; pathToSaveFile goes to the event untouched. No exception
        /// escapes: any serialization error becomes a failed event whose message is the full
        /// exception text, stack trace included.
        /// </summary>
        public void Save (string pathToFile, string pathToSaveFile)
        {
            try
            {
                UTSerializer.Save(pathToFile, MeterFile);
                // Success is reported only after UTSerializer.Save returns without throwing.
                OnSaved(true, string.Empty, pathToFile, pathToSaveFile);
            }
            catch (Exception e)
            {
                OnSaved(false, e.ToString(), pathToFile, pathToSaveFile);
            }
        }
        /// <summary>
        /// Discards everything built so far and replaces it with the deserialized report. The cast
        /// throws InvalidCastException if the file yields an object of another type, and unlike
        /// Save, this method catches no exceptions.
        /// </summary>
        public void Load(string path)
        {
            MeterFile = (RepMeterFile)UTSerializer.Load(path, typeof(RepMeterFile));
        }

        /// <summary>
        /// Throws away every collected section: user, connection stack, meter data, values and
        /// error codes.
        /// </summary>
        public void Clear()
        {
            MeterFile = new RepMeterFile();
        }
        /// <summary>
        /// A null session is ignored and the previous user name stays. Only the name is copied,
        /// nothing else about the user.
        /// </summary>
        public void SetUser (UserLogin userSession)
        {
            if (userSession != null)
            {
                MeterFile.User.UserName = userSession.User.userName;
            }
        }

        /// <summary>
        /// Requires a selected connection stack and throws InvalidDataException, before touching
        /// the report, if there is none.
        /// </summary>
        public void SetConnectionSettings(UserConnectionSettings userConnSettings)
        {
            if (userConnSettings.SelectedConnectionStack != null)
            {
                MeterFile.ConnectionStack.StackName = userConnSettings.SelectedConnectionStack.csName;

                // ToList makes a new list, so sorting it does not reorder the collection owned by
                // the settings object.
                List<Shared.MeterDatabase.Entities.ConnectionLayer> orderedLayerList = userConnSettings.SelectedConnectionStack.ConnectionLayer.ToList();
                // Ascending clIndex puts the layers in stack order; for example, indexes 2, 0, 1
                // come out as 0, 1, 2. List.Sort is not stable, so layers sharing an index may
                // appear in either order.
                orderedLayerList.Sort(delegate(Shared.MeterDatabase.Entities.ConnectionLayer layer, Shared.MeterDatabase.Entities.ConnectionLayer connectionLayer)
                {
                    return layer.clIndex.CompareTo(connectionLayer.clIndex);
                });

                // Layers are appended to whatever LayerList already holds, while StackName is
                // overwritten, so a second call lists the layers twice under the newer name.
                foreach (Shared.MeterDatabase.Entities.ConnectionLayer layer in orderedLayerList)
                {
                    RepConnectionLayer repLayer = new RepConnectionLayer(layer.clType);
                    if (layer.ConnectionProperty.Count > 0)
                    {
                        foreach (Shared.MeterDatabase.Entities.ConnectionProperty prop in layer.ConnectionProperty)
                        {
                            // Key/value pairs keep the order of the layer's property collection.
                            RepConnectionProperty repConnProp = new RepConnectionProperty (prop.cpKey, prop.cpValue);
                            repLayer.PropertyList.Add(repConnProp);
                        }
                    }
                    MeterFile.ConnectionStack.LayerList.Add(repLayer);
                } 
	        }
            else
                throw new InvalidDataException("Selected connection stack is null.");
        }

        /// <summary>
        /// Does nothing for a null session. The meter data and object definitions are replaced, not
        /// appended, so calling this again reflects only the latest session state.
        /// </summary>
        public void SetMeterSettings(MeterSession.MeterSession meterSession, string language)
        {
            if (meterSession == null) return;
            // The session object itself serves as the lock, so code that locks the same object
            // cannot change the session while its fields are copied.
            lock (meterSession)
            {
                RepMeter repMeterSettings = new RepMeter();
                repMeterSettings.IdentificationLine = ISO1155.StringReadable(meterSession.IdentificationLine);
                repMeterSettings.ManufactererId = meterSession.ManufacturerCode;
                // Without a selected meter type, the object code and value are stored as empty
                // strings, and the early return below leaves the definitions list empty.
                repMeterSettings.MeterObjectCode = meterSession.SelectedMeterType != null ? meterSession.SelectedMeterType.mtMeterObjectCode : String.Empty;
                repMeterSettings.MeterObjectValue = meterSession.SelectedMeterType != null ? meterSession.SelectedMeterType.mtMeterObjectValue : String.Empty;
                repMeterSettings.SerialNumber = meterSession.SerialNumber;
                repMeterSettings.Speed = meterSession.Speed;
                repMeterSettings.TypeDescription = meterSession.MeterTypeDescription;
                repMeterSettings.TypeId = meterSession.TypeCode;

                MeterFile.RepMeter = repMeterSettings;

                // Clearing before the refill keeps repeated calls from accumulating definitions.
                MeterFile.MeterObjectDefinitions.Clear();

                // If no selected meter type is found exit.
                if (meterSession.SelectedMeterType == null)
                    return;

                // Find selected MeterObject codes
                String meterTypeDescription = meterSession.SelectedMeterType.Description;
                List<string> selectedMeterObjects = new List<string>();

                // Item2 of the returned tuple is a set of stored strings, each holding several
                // codes separated by semicolons.
                var foundParameters = GlobalSettings.UTUserSettings.GetMeterSelectedParameterProperty(meterTypeDescription);
                foreach (string parameters in foundParameters.Item2)
                {
                    // For example, "1.8.0;2.8.0" adds the two codes "1.8.0" and "2.8.0", and an
                    // empty stored string adds one empty code.
                    selectedMeterObjects.AddRange(parameters.Split(';'));
                }

                // Add all meter object defs with selected flags
                foreach (MeterType_has_MeterObject mtMo in meterSession.SelectedMeterType.MeterType_has_MeterObject)
                {
                    // Links without a meter object are skipped, so there can be fewer definitions
                    // than links.
                    if (mtMo.mo != null)
                    {
                        MeterObject mo = mtMo.mo;
                        RepMeterObjectDefinition repMoDef = new RepMeterObjectDefinition();

                        repMoDef.Code = mo.moCode;
                        repMoDef.Description = mo.GetDescription(language);
                        // Invariant culture keeps a period as the decimal separator whatever the
                        // machine's locale, so a factor of 0.1 is written as "0.1".
                        repMoDef.Factor = mo.moFactor.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        repMoDef.Format = mo.moFormat;
                        repMoDef.Name = mo.GetName(language);
                        repMoDef.Type = mo.moType;
                        repMoDef.Unit = mo.moUnit;
                        repMoDef.Category = mo.moc != null ? mo.moc.GetDescription(language) : "";
                        repMoDef.Function = mo.mf != null ? mo.mf.GetDescription(language) : "";
                        // Contains is an exact, case-sensitive match of the code against the
                        // user's selection.
                        repMoDef.UserSelected = selectedMeterObjects.Contains(mo.moCode);

                        MeterFile.MeterObjectDefinitions.Add(repMoDef);
                    }
                }
            }

        }

        /// <summary>
        /// A null cache is ignored. Values are converted in the cache's enumeration order, and if
        /// one has an unsupported type, the exception stops the loop with the earlier values
        /// already added to the report.
        /// </summary>
        public void SetCache(MeterObjectValueCache cache)
        {
            if (cache != null)
            {
                foreach (MeterObjectValue mov in cache.Values)
                {
                    ParseMeterObjectValue(mov);
                }
            }
        }

        /// <summary>
        /// Appends one entry per code, with caption and description in the given language.
        /// Enumerating a null collection throws, so errorCodes must not be null.
        /// </summary>
        public void SetErrorCodes(ErrorCodeCollection errorCodes, string language)
        {
            foreach (Shared.MeterDatabase.Entities.ErrorCode sysErrorCode in errorCodes)
            {
                RepErrorCode errorCode = new RepErrorCode();
                errorCode.Caption = sysErrorCode.GetCaption(language);
                errorCode.Description = sysErrorCode.GetDescription(language);
                errorCode.ErrorId = sysErrorCode.ecErrorId;
                MeterFile.ErrorCodes.Add(errorCode);
            }
        }
        #endregion Methods

        #region private
        /// <summary>
        /// Converts the value's ObjectType string to a MoTypes value and dispatches on it. Data
        /// readout, the four logger archives and scheduler 0 have dedicated handlers that cast the
        /// value to its subclass, so a type string that does not match the object's class throws
        /// InvalidCastException. Every other listed type, including unknown and event mode, goes
        /// into the programming-mode list.
        /// </summary>
        private void ParseMeterObjectValue(MeterObjectValue mov)
        {
            switch ((Shared.Infra.UTEnums.MoTypes)UTEnums.StringToEnum(typeof(Shared.Infra.UTEnums.MoTypes), mov.ObjectType))
            {
                case Shared.Infra.UTEnums.MoTypes.DATAREADOUT:
                    ParseDataReadOutMeterObjectValue((MeterObjectDataReadout)mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.IDENTIFICATION:
                    
                    this.ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.LCDDISPLAY:
                case Shared.Infra.UTEnums.MoTypes.AUTHENTICATION:
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.DATE:
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.TIME:
                    
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.ARCHIVE_LOGHISTORICAL:
                    ParseLoggerHistoricalArchive((MeterObjectLoggerHistoricalValue)mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.ARCHIVE_LOGINTERVAL:
                    ParseLoggerIntervalArchive((MeterObjectLoggerIntervalValue)mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.ARCHIVE_LOGMETROLOGICAL:
                    ParseLoggerMetrologicalArchive((MeterObjectLoggerMetrologicalValue)mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.ARCHIVE_LOGOPERATIONAL:
                    ParseLoggerOperationalArchive((MeterObjectLoggerOperationalValue)mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.CHANGE_LCDDISPLA:
                    
                    this.ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.CHANGE_AUTHENTICATION:
                    
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.CHANGE_TIME:
                    
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.SCHEDULER_0:
                    ParseSchedulerObject((MeterObjectSchedulerValue)mov);
                    break;
                case Shared.Infra.UTEnums.MoTypes.EVENT_MODE:
                case Shared.Infra.UTEnums.MoTypes.UNKNOWN_MOTYPE:
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                // Any enum value not listed above throws here, leaving in the report only the
                // values processed before it.
                default:
                    throw new ArgumentException("Error parsing MeterObjectValue for reporting");
            }
        }

        /// <summary>
        /// An errored scheduler keeps only its code, plus the ToReport text as its error message.
        /// Otherwise the four N values are copied and no error message is set.
        /// </summary>
        private void ParseSchedulerObject(MeterObjectSchedulerValue mov)
        {
            RepScheduler repScheduler = new RepScheduler();
            repScheduler.Code = mov.Code;
            if (mov.State == UTEnums.MeterObjectValueStates.ERRORED)
            {
                repScheduler.ErrorMessage = mov.ToReport();
            }
            else
            {
                repScheduler.N0 = mov.N0.Value;
                repScheduler.N1 = mov.N1.Value;
                repScheduler.N2 = mov.N2.Value;
                repScheduler.N3 = mov.N3.Value;
            }
            MeterFile.Schedulers.Add(repScheduler);
        }

        /// <summary>
        /// Stores the value in the programming-mode list, with its read time and its text split
        /// into value and access date.
        /// </summary>
        private void ParseProgrammingModeMeterObjectValue(MeterObjectValue mov)
        {
            MeterFile.ProgrammingMode.Add(CopyMeterObjectValueDataToReport(mov));
        }

        /// <summary>
        /// The header fields are overwritten on each call. With several data readouts, the header
        /// describes the last one, while the values of all of them accumulate.
        /// </summary>
        private void ParseDataReadOutMeterObjectValue(MeterObjectDataReadout dataReadout)
        {
            // These formats use the current culture, and in a custom format ':' stands for that
            // culture's time separator, so the time text can differ between machines.
            MeterFile.DataReadOut.Time = dataReadout.ReadBeginTime.ToString("HH:mm:ss");
            MeterFile.DataReadOut.Date = dataReadout.ReadBeginTime.ToString("yy-MM-dd");
            // ReadTime is the read duration in seconds with invariant formatting; a read that ends
            // 2.5 seconds after it began gives "2.5".
            MeterFile.DataReadOut.ReadTime = (dataReadout.ReadEndTime.Subtract(dataReadout.ReadBeginTime).TotalSeconds).ToString(System.Globalization.CultureInfo.InvariantCulture);

            foreach (MeterObjectValue mov in dataReadout.DataReadoutMeterObjectValues)
            {
                MeterFile.DataReadOut.MeterObjectValues.Add(CopyMeterObjectValueToDataReadoutReport(mov));
            }
        }

        /// <summary>
        /// Works like CopyMeterObjectValueDataToReport but leaves out the time, date and read
        /// duration fields.
        /// </summary>
        private static RepArchiveDataReadoutMeterObjectValue CopyMeterObjectValueToDataReadoutReport(MeterObjectValue mov)
        {
            RepArchiveDataReadoutMeterObjectValue movToReport = new RepArchiveDataReadoutMeterObjectValue();
            movToReport.Code = mov.Code;

            // For example, "(1000,2)(01-02-03 04:05:06)" gives Value "1000,2" and AccessDate
            // "01-02-03 04:05:06", while plain text yields a single part.
            var movValues = SplitValues(mov.ToReport());

            var hasValue = movValues.Count >= 1;
            var hasAccessTime = movValues.Count >= 2;
            if (hasValue)
            {
                movToReport.Value = movValues[0];
                if (hasAccessTime)
                {
                    movToReport.AccessDate = movValues[1];
                }
            }
            else
            {
                movToReport.Value = mov.ToReport();
            }

            return movToReport;
        }

        /// <summary>
        /// Builds a programming-mode entry: the code, the read start time and date, the read
        /// duration in seconds, and the value text split into value and optional access date.
        /// </summary>
        private static RepMeterObjectValue CopyMeterObjectValueDataToReport(MeterObjectValue mov)
        {
            RepMeterObjectValue copiedMot = new RepMeterObjectValue();
            copiedMot.Code = mov.Code;
            copiedMot.Time = mov.ReadBeginTime.ToString("HH:mm:ss");
            copiedMot.Date = mov.ReadBeginTime.ToString("yy-MM-dd");
            copiedMot.ReadTime = mov.ReadEndTime.Subtract(mov.ReadBeginTime).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);

            var movValues = SplitValues(mov.ToReport());

            var hasValue = movValues.Count >= 1;
            var hasAccessTime = movValues.Count >= 2;
            if (hasValue)
            {
                copiedMot.Value = movValues[0];
                if (hasAccessTime)
                {
                    copiedMot.AccessDate = movValues[1];
                }
            }
            else
            {
                copiedMot.Value = mov.ToReport();
            }

            return copiedMot;
        }

        /// <summary>
        /// Split text containing date and time, it containing. ex: (1000,2) (15-05-25 10:45:25). otherwise it will remove brackets.
        /// </summary>
        /// <param name="text">Text to split.</param>
        /// <returns>List containing split string.</returns>
        private static List<string> SplitValues(string text)
        {
            // Both branches add at least one entry, so callers always get back one or two items.
            List<string> splittedValues = new List<string>();
            // date time
            var datetimeRegEx = @"\d{2}[-\./\s]\d{2}[-\./\s]\d{2}\s\d{2}[-\./\s\:]\d{2}[-\./\s\:]\d{2}";
            //value and date time
            var regexPattern = @"^.+\(" + datetimeRegEx + @"\)$";


            // This test requires at least one character before a bracketed date-time at the very
            // end of the text. Each date part is two digits separated by '-', '.', '/' or
            // whitespace, and the time parts may also use ':'.
            if (Regex.IsMatch(text, regexPattern))
            {
                // The brackets around the value are optional here, so any text that passes the
                // check above also matches this pattern.
                var splitPattern = new Regex(@"^\(?(?<value>.+?)\)? *?\((?<datetime>" + datetimeRegEx + @")\)$");
                // The ^ and $ anchors allow at most one match, so the loop below only reads that
                // match's two groups.
                MatchCollection matches = splitPattern.Matches(text);

                string datetime = string.Empty;
                string value = string.Empty;

                foreach (Match match in matches)
                {
                    if (match.Groups["datetime"] != null)
                        datetime = match.Groups["datetime"].Value;
                    // The lazy value group, with its optional brackets, strips one pair of
                    // brackets around the value, so both "7 (01-02-03 04:05:06)" and "(7)(01-02-03
                    // 04:05:06)" give "7".
                    if (match.Groups["value"] != null)
                        value = match.Groups["value"].Value;
                }
                splittedValues.Add(value);
                splittedValues.Add(datetime);
            }
            else
            {
                // Without a trailing date-time, only one surrounding pair of brackets is removed:
                // "(42)" gives "42" and "()" gives an empty string. Text shorter than two
                // characters is kept as it is.
                if (text.Length >= 2 && text[0] == '(' && text[text.Length-1] == ')')
                {
                    // remove brackets
                    text = text.Substring(1, text.Length - 2);
                }
                splittedValues.Add(text);
            }
            return splittedValues;
        }

        /// <summary>
        /// Copies the historical logger with its read duration in seconds and one report section
        /// per archive section.
        /// </summary>
        private void ParseLoggerHistoricalArchive(MeterObjectLoggerHistoricalValue histLogger)
        {
            RepHistoricalLogger histArchive = new RepHistoricalLogger();
            histArchive.MeterObjectCode = histLogger.Code;
            String readTime = histLogger.ReadEndTime.Subtract(histLogger.ReadBeginTime).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
            histArchive.ReadTime = readTime;

            // All four logger kinds copy their sections the same way through ParseArchiveSection.
            // Only the interval logger also records a start date and time.
            // A logger whose last read failed has no archive; it is reported without sections.
            if (histLogger.Archive != null)
            foreach (MeterObjectArchiveSection section in histLogger.Archive.Sections)
            {
                RepArchiveSection repSection = ParseArchiveSection(section);
                histArchive.Sections.Add(repSection);
            }
            MeterFile.Archives.Add(histArchive);
        }

        /// <summary>
        /// Besides the sections, records when the read began: StartDate as day.month.four-digit
        /// year with literal dots, and StartTime as hours, minutes and seconds.
        /// </summary>
        private void ParseLoggerIntervalArchive(MeterObjectLoggerIntervalValue intLogger)
        {
            RepIntervalLogger repIntLogger = new RepIntervalLogger();
            repIntLogger.MeterObjectCode = intLogger.Code;
            repIntLogger.ReadTime = intLogger.ReadEndTime.Subtract(intLogger.ReadBeginTime).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // .Date drops the time part before formatting, which does not change the dd.MM.yyyy
            // text.
            repIntLogger.StartDate = intLogger.ReadBeginTime.Date.ToString("dd.MM.yyyy");
            repIntLogger.StartTime = intLogger.ReadBeginTime.ToString("HH:mm:ss");

            if (intLogger.Archive != null)
            foreach (MeterObjectArchiveSection section in intLogger.Archive.Sections)
            {
                RepArchiveSection repSection = ParseArchiveSection(section);
                repIntLogger.Sections.Add(repSection);
            }
            MeterFile.Archives.Add(repIntLogger);
        }

        /// <summary>
        /// Follows the historical logger's conversion but produces a metrological report entry.
        /// </summary>
        private void ParseLoggerMetrologicalArchive(MeterObjectLoggerMetrologicalValue metroLogger)
        {
            RepMetrologicalLogger repMetroLogger = new RepMetrologicalLogger();
            repMetroLogger.MeterObjectCode = metroLogger.Code;
            
            String readTime = metroLogger.ReadEndTime.Subtract(metroLogger.ReadBeginTime).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
            repMetroLogger.ReadTime = readTime;

            if (metroLogger.Archive != null)
            foreach (MeterObjectArchiveSection section in metroLogger.Archive.Sections)
            {
                RepArchiveSection repSection = ParseArchiveSection(section);
                repMetroLogger.Sections.Add(repSection);
            }
            MeterFile.Archives.Add(repMetroLogger);
        }

        /// <summary>
        /// Follows the same conversion to produce an operational report entry. Every archive kind
        /// shares MeterFile.Archives, in the order its values were processed.
        /// </summary>
        private void ParseLoggerOperationalArchive(MeterObjectLoggerOperationalValue logger)
        {
            RepOperationalLogger repOperLogger = new RepOperationalLogger();
            repOperLogger.MeterObjectCode = logger.Code;
            
            String readTime = logger.ReadEndTime.Subtract(logger.ReadBeginTime).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
            repOperLogger.ReadTime = readTime;

            if (logger.Archive != null)
            foreach (MeterObjectArchiveSection section in logger.Archive.Sections)
            {
                RepArchiveSection repSection = ParseArchiveSection(section);
                repOperLogger.Sections.Add(repSection);
            }
            MeterFile.Archives.Add(repOperLogger);
        }

        /// <summary>
        /// The four logger handlers share this. Rows keep their order, and each row gets its time
        /// stamp and VDEW value copied after its cells are converted.
        /// </summary>
        private static RepArchiveSection ParseArchiveSection(MeterObjectArchiveSection section)
        {
            RepArchiveSection repSection = new RepArchiveSection();
            repSection.Header = ParseArchiveHeader(section.Header);

            foreach (MeterObjectArchiveRow row in section.Rows)
            {
                RepArchiveRow repRow = ParseArchiveRow(row);
                repRow.TimeStamp = row.TimeStamp;
                repRow.VDEW = row.VDEW;
                repSection.Rows.Add(repRow);
            }
            return repSection;
        }

        /// <summary>
        /// Numeric header fields are written with invariant culture. The time stamp is formatted as
        /// two-digit year, month and day plus time, and TimeStampNoFormat keeps the raw form
        /// alongside it.
        /// </summary>
        private static RepArchiveHeader ParseArchiveHeader(MeterObjectArchiveHeader header)
        {
            RepArchiveHeader repHeader = new RepArchiveHeader();
            repHeader.LogInterval = header.LogInterval.ToString(System.Globalization.CultureInfo.InvariantCulture);
            repHeader.NrOfFields = header.NumberOfFields.ToString(System.Globalization.CultureInfo.InvariantCulture);
            repHeader.StatusRegister = header.StatusRegister;
            // Here too, ':' follows the current culture's time separator.
            repHeader.TimeStamp = header.TimeStamp.ToString("yy-MM-dd HH:mm:ss");
            repHeader.TimeStampNoFormat = header.TimeStampNoFormat;

            // The column descriptions, each with code, unit and name, keep the header's order.
            foreach (MeterObjectArchiveSimpleMOV simpleMOV in header.SimpleMOVList)
            {
                RepArchiveSimpleMOV repSimpleMOV = new RepArchiveSimpleMOV();
                repSimpleMOV.Code = simpleMOV.Code;
                repSimpleMOV.Unit = simpleMOV.Unit;
                repSimpleMOV.Name = simpleMOV.Name;
                repHeader.SimpleMeterObjectValueList.Add(repSimpleMOV);
            }
            return repHeader;
        }

        /// <summary>
        /// Produces one report cell per source cell, in the same order. The access text comes from
        /// the cell's meter object value, formatted with ToStringParam.ACCESS.
        /// </summary>
        private static RepArchiveRow ParseArchiveRow(MeterObjectArchiveRow row)
        {
            RepArchiveRow repRow = new RepArchiveRow();
            foreach (MeterObjectArchiveRowCell cell in row.Cells)
            {
                // The as cast yields null when the cell holds no MeterObjectValue, and the access
                // text is then empty rather than an error.
                var mov = cell.CellMeterObjectValue as MeterObjectValue;
                var access = mov == null ? String.Empty : mov.ToString(UTEnums.ToStringParam.ACCESS);

                RepArchiveCell repCell = new RepArchiveCell(cell.CellValue, access);
                repRow.Cells.Add(repCell);
            }
            return repRow;
        }
        #endregion private
    }
}
