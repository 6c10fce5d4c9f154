/*
 * Builds a RepMeterFile report model from a user session, connection settings, a meter session,
 * error codes and a cache of read meter object values, and serializes it to or from a file. The
 * Set methods all write into the same MeterFile and Save writes whatever it holds, so they have to
 * run before Save; Clear and Load replace the whole model. SetCache sends each cached value, by
 * its object type, to a parser that copies it into programming-mode entries, the data read-out
 * block, scheduler entries or logger archives. Value strings ending in a bracketed timestamp are
 * split into value and access date. Save reports failures through OnSaveReport, while the other
 * methods let exceptions propagate.
 */
using System;
using Fenrinor.Infra;
using Serializer = Fenrinor.Infra.UTSerializer;
using DataModel = Fenrinor.Business.Reports.DataModel;
using Fenrinor.UserDatabase.Collections;
using Fenrinor.UserDatabase.Business;
using Fenrinor.MeterDatabase.Business;
using Fenrinor.Business.Reports.DataModel;
using Fenrinor.Business.Archives;
using Fenrinor.Business.MeterSession.Business;
using System.Collections.Generic;
using Connection = Fenrinor.Business.Connection;
using Fenrinor.Business.Connection;
using Fenrinor.MeterDatabase.Collections;
using System.Text.RegularExpressions;
using Fenrinor.Business.UserSession;
using System.Globalization;
using Fenrinor.Business.MeterSession;

namespace Fenrinor.Business.Reports
{
    #region Event args
    public delegate void Saved(object sender, ReporterEventArgs e);

    public class ReporterEventArgs : EventArgs
    {
        /// <summary>
        /// Copied from the reporter's XslTransform when the event is raised, so handlers see the
        /// value it had at that moment.
        /// </summary>
        public string XslTransform { get; }

        public string PathToFile { get; }

        public bool Success { get; }

        public string ErrorMessage { get; }

        public ReporterEventArgs(bool success, string errMessage, string pathToFile, string xslTransform)
        {
            Success = success;
            ErrorMessage = errMessage;
            PathToFile = pathToFile;
            XslTransform = xslTransform;
        }
    }

    #endregion Event args

    public class Reporter
    {
        #region Events

        public event Saved OnSaveReport;
        #endregion Events

        #region Event handlers

        /// <summary>
        /// Raises nothing when no handler is attached; each event carries the reporter's current
        /// XslTransform alongside the save outcome.
        /// </summary>
        private void OnSaved(bool success, string errMessage, string pathToFile)
        {
            OnSaveReport?.Invoke(this, new ReporterEventArgs(success, errMessage, pathToFile, XslTransform));
        }

        #endregion Event handlers

        #region Properties

        /// <summary>
        /// The reporter does not use this itself; it only passes it along in every save event.
        /// </summary>
        public string XslTransform { get; set; }

        /// <summary>
        /// Set by the constructor through Clear, and replaced by Load with the deserialized object.
        /// </summary>
        public RepMeterFile MeterFile { get; private set; }

        #endregion Properties

        #region Constructors

        public Reporter()
        {
            Clear();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Serializes the current MeterFile to the path; any exception is caught and reported as a
        /// failed save with the full exception text, so callers have to listen to OnSaveReport to
        /// learn of failures.
        /// </summary>
        public void Save(string path)
        {
            try
            {
                Fenrinor.Infra.UTSerializer.Save(path, MeterFile);
                OnSaved(true, string.Empty, path);
            }
            catch (Exception ex)
            {
                OnSaved(false, ex.ToString(), path);
            }
        }

        /// <summary>
        /// Unlike Save, exceptions from the serializer and an InvalidCastException from the cast
        /// reach the caller; if either happens, the assignment is skipped and the previous model
        /// stays.
        /// </summary>
        public void Load(string path)
        {
            MeterFile = (RepMeterFile)Serializer.Load(path, typeof(RepMeterFile));
        }

        /// <summary>
        /// Discards everything gathered so far; without it, the appending Set methods (connection
        /// layers, error codes, cache values) keep adding to earlier data.
        /// </summary>
        public void Clear()
        {
            MeterFile = new RepMeterFile();
        }

        /// <summary>
        /// A null session is ignored and leaves any earlier user name and group in place.
        /// </summary>
        public void SetUser(UserLogin userSession)
        {
            if (userSession != null)
            {
                MeterFile.RepUser.UserName = userSession.User;
                MeterFile.RepUser.UserGroup = userSession.UserGroupName;
            }
        }

        /// <summary>
        /// userConnSettings itself must not be null; only a missing LastSavedConnectionStack is
        /// reported, as InvalidDataException. Layers are appended to LayerList, so calling this
        /// twice without Clear lists them twice.
        /// </summary>
        public void SetConnectionSettings(UserConnectionSettings userConnSettings)
        {
            if (userConnSettings.LastSavedConnectionStack != null)
            {
                MeterFile.RepConnectionStack.StackName = userConnSettings.LastSavedConnectionStack.Name;

                ConnectionLayerCollection connLayers =
                    new ConnectionLayerCollection(userConnSettings.LastSavedConnectionStack.Layers);

                // Layers are written in the order of the keys returned by Sort, which fixes their
                // order in the report.
                foreach (ConnectionLayer layer in connLayers.Sort().Keys)
                {
                    RepConnectionLayer repConnLayer = new RepConnectionLayer(layer.LayerType);

                    // A layer without properties is still added, just with an empty property list
                    // from this loop.
                    if (layer.Properties.Count > 0)
                    {
                        foreach (ConnectionProperty prop in layer.Properties)
                        {
                            RepConnectionProperty repConnProp = new RepConnectionProperty(prop.Key, prop.Value);
                            repConnLayer.PropertyList.Add(repConnProp);
                        }
                    }

                    MeterFile.RepConnectionStack.LayerList.Add(repConnLayer);
                }
            }
            else
            {
                throw new System.IO.InvalidDataException("Last saved connection stack is null.");
            }
        }

        /// <summary>
        /// Replaces RepMeter and rebuilds the object definition list, so repeated calls overwrite
        /// rather than accumulate; a null session changes nothing. The language picks the
        /// translations of names and descriptions.
        /// </summary>
        public void SetMeterSettings(MeterSession.MeterSession meterSession, string language)
        {
            if (meterSession != null)
            {
                // The session stays locked for the whole copy, so other code that locks the same
                // session object cannot change it between reads of its fields.
                lock (meterSession)
                {
                    // Without a meter type, the object code and expected value become empty
                    // strings and no definitions are added below.
                    RepMeter m = new RepMeter()
                    {
                        IdentificationLine = ISO1155.StringReadable(meterSession.IdentificationLine),
                        ManufactererId = meterSession.ManufacturerCode,
                        MeterObjectCode =
                        (meterSession.ObjMeterType != null) ? meterSession.ObjMeterType.MeterObjectCode : string.Empty,
                        MeterObjectValue =
                        (meterSession.ObjMeterType != null) ? meterSession.ObjMeterType.ExpectedMeterObjectValue : string.Empty,
                        SerialNumber = meterSession.SerialNumber,
                        Speed = meterSession.Speed,
                        TypeDescription = meterSession.MeterType,
                        TypeId = meterSession.TypeCode
                    };

                    MeterFile.RepMeter = m;
                    MeterFile.MeterObjectDefinitionsList.Clear();

                    if (meterSession.ObjMeterType != null)
                    {
                        foreach (MeterType_has_MeterObject obj in meterSession.ObjMeterType.MeterType_has_MeterObjects)
                        {
                            // Links without a MeterObject are skipped rather than reported.
                            if (obj.MeterObject != null)
                            {
                                MeterObject meterObj = obj.MeterObject;
                                // Factor1k is formatted with the invariant culture so its text
                                // does not depend on the thread culture; a missing category or
                                // function becomes an empty string.
                                RepMeterObjectDefinition repObj = new RepMeterObjectDefinition()
                                {
                                    Code = meterObj.Code,
                                    Description = meterObj.GetDescription(language),
                                    Factor = meterObj.Factor1k.ToString(CultureInfo.InvariantCulture),
                                    Format = meterObj.Format,
                                    Name = meterObj.GetName(language),
                                    Type = meterObj.ObjectType,
                                    Unit = meterObj.Unit,
                                    Category = (meterObj.MeterObjectCategory != null) ? meterObj.MeterObjectCategory.GetDescription(language) : "",
                                    Function = (meterObj.MeterFunction != null) ? meterObj.MeterFunction.GetDescription(language) : ""
                                };

                                MeterFile.MeterObjectDefinitionsList.Add(repObj);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends each cached value through ParseMeterObjectValue. An unsupported object type, or
        /// a value whose class does not match its type, stops the loop with an exception and leaves
        /// the values already parsed in MeterFile.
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
        /// Appends one entry per code with caption and description in the given language;
        /// errorCodes must not be null, and earlier entries are kept.
        /// </summary>
        public void SetErrorCodes(ErrorCodeCollection errorCodes, string language)
        {
            foreach (MeterDatabase.Business.ErrorCode errorCode in errorCodes)
            {
                RepErrorCode code = new RepErrorCode()
                {
                    ErrorId = errorCode.ErrorId,
                    Caption = errorCode.GetCaptionTranslation(language),
                    Description = errorCode.GetDescriptionTranslation(language)
                };

                MeterFile.ErrorCodes.Add(code);
            }
        }

        private void ParseMeterObjectValue(MeterObjectValue mov)
        {
            // The ObjectType string is mapped to MoTypes to choose the target. AccessControl fills
            // the data read-out block, Scheduler adds a scheduler entry, the four logger types add
            // archives, and every other listed type adds a programming-mode entry. The casts
            // expect the runtime class to match the type string and throw InvalidCastException
            // otherwise.
            switch ((UTEnums.MoTypes)Infra.UTEnums.StringToEnum(typeof(Infra.UTEnums.MoTypes), mov.ObjectType))
            {
                case UTEnums.MoTypes.AccessControl:
                    ParseDataReadOutMeterObjectValue((MeterObjectDataReadout)mov);
                    break;
                case UTEnums.MoTypes.AlarmControl:
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case UTEnums.MoTypes.Billing:
                case UTEnums.MoTypes.Calendar:
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case UTEnums.MoTypes.Comm:
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case UTEnums.MoTypes.Control:
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case UTEnums.MoTypes.HistoricalLogger:
                    ParseLoggerHistoricalArchive((MeterObjectLoggerHistoricalValue)mov);
                    break;
                case UTEnums.MoTypes.IntervalLogger:
                    ParseLoggerIntervalArchive((MeterObjectLoggerIntervalValue)mov);
                    break;
                case UTEnums.MoTypes.MetrologicalLogger:
                    ParseLoggerMetrologicalArchive((MeterObjectLoggerMetrologicalValue)mov);
                    break;
                case UTEnums.MoTypes.OperationalLogger:
                    ParseLoggerOperationalArchive((MeterObjectLoggerOperationalValue)mov);
                    break;
                case UTEnums.MoTypes.Misc:
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case UTEnums.MoTypes.PaymentMode:
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case UTEnums.MoTypes.ReverseRunningMode:
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                case UTEnums.MoTypes.Scheduler:
                    ParseSchedulerObject((MeterObjectSchedulerValue)mov);
                    break;
                case UTEnums.MoTypes.AccessProfile:
                case UTEnums.MoTypes.Profile:
                    ParseProgrammingModeMeterObjectValue(mov);
                    break;
                // Any MoTypes value not listed above, even a valid one, ends here.
                default:
                    throw new ArgumentException("Error parsing MeterObjectValue for reporting");
            }
        }

        /// <summary>
        /// A value in the Error state stores only its report text as the error message, otherwise
        /// the four N values are copied; the scheduler entry is added in both cases.
        /// </summary>
        private void ParseSchedulerObject(MeterObjectSchedulerValue mov)
        {
            RepScheduler scheduler = new RepScheduler() { Code = mov.Code };

            if (mov.State == UTEnums.MeterObjectValueStates.Error)
            {
                scheduler.ErrorMessage = mov.ToReport();
            }
            else
            {
                scheduler.N0 = mov.N0.Value;
                scheduler.N1 = mov.N1.Value;
                scheduler.N2 = mov.N2.Value;
                scheduler.N3 = mov.N3.Value;
            }

            MeterFile.Schedulers.Add(scheduler);
        }

        private void ParseProgrammingModeMeterObjectValue(MeterObjectValue mov)
        {
            MeterFile.ProgrammingMode.Add(CopyMeterObjectValueDataToReport(mov));
        }

        /// <summary>
        /// Overwrites the single DataReadOut header with this read-out's start time, start date and
        /// duration, then appends its contained values. A second AccessControl value would replace
        /// the header but add to the list.
        /// </summary>
        private void ParseDataReadOutMeterObjectValue(MeterObjectDataReadout dataReadout)
        {
            MeterFile.DataReadOut.Time = dataReadout.ReadBeginTime.ToString("HH:mm:ss");
            MeterFile.DataReadOut.Date = dataReadout.ReadBeginTime.ToString("yy-MM-dd");
            // Duration in seconds: a begin of 10:00:00 and an end of 10:00:02.5 give "2.5", with a
            // dot because of the invariant culture.
            MeterFile.DataReadOut.ReadTime = dataReadout.ReadEndTime.Subtract(dataReadout.ReadBeginTime).TotalSeconds.ToString(CultureInfo.InvariantCulture);

            foreach (MeterObjectValue mov in dataReadout.DataReadoutMeterObjectValues)
            {
                MeterFile.DataReadOut.MeterObjectValues.Add(CopyMeterObjectValueToDataReadoutReport(mov));
            }
        }

        /// <summary>
        /// The report text goes through SplitValues; the first part becomes Value and a second
        /// part, when present, AccessDate, so "(12.5*kWh)(TS)" gives Value 12.5*kWh and AccessDate
        /// TS.
        /// </summary>
        private static RepArchiveDataReadoutMeterObjectValue CopyMeterObjectValueToDataReadoutReport(MeterObjectValue mov)
        {
            RepArchiveDataReadoutMeterObjectValue repMeterObjValue = new RepArchiveDataReadoutMeterObjectValue()
            {
                Code = mov.Code
            };

            List<string> splitValues = SplitValues(mov.ToReport());

            bool haveValue = splitValues.Count >= 1;
            bool haveDate = splitValues.Count >= 2;

            if (haveValue)
            {
                repMeterObjValue.Value = splitValues[0];
                if (haveDate)
                {
                    repMeterObjValue.AccessDate = splitValues[1];
                }
            }
            else
            {
                repMeterObjValue.Value = mov.ToReport();
            }

            return repMeterObjValue;
        }

        /// <summary>
        /// Same value and access-date split as the data read-out copy, plus the read start time and
        /// date and the read duration in seconds, for programming-mode entries.
        /// </summary>
        private static RepMeterObjectValue CopyMeterObjectValueDataToReport(MeterObjectValue mov)
        {
            RepMeterObjectValue repMeterObjValue = new RepMeterObjectValue()
            {
                Code = mov.Code,
                Time = mov.ReadBeginTime.ToString("HH:mm:ss"),
                Date = mov.ReadBeginTime.ToString("yy-MM-dd"),
                ReadTime = mov.ReadEndTime.Subtract(mov.ReadBeginTime).TotalSeconds.ToString(CultureInfo.InvariantCulture),
            };

            List<string> splitValues = SplitValues(mov.ToReport());

            bool haveValue = splitValues.Count >= 1;
            bool haveDate = splitValues.Count >= 2;

            if (haveValue)
            {
                repMeterObjValue.Value = splitValues[0];
                if (haveDate)
                {
                    repMeterObjValue.AccessDate = splitValues[1];
                }
            }
            else
            {
                repMeterObjValue.Value = mov.ToReport();
            }

            return repMeterObjValue;
        }

        /// <summary>
        /// Returns one or two entries. When the text ends in a bracketed timestamp it returns
        /// [value, timestamp]; otherwise it returns [text] with one enclosing pair of brackets
        /// removed. So "(12.5)" and "12.5" both give ["12.5"], and "12.5 (TS)" gives ["12.5", TS].
        /// </summary>
        private static List<string> SplitValues(string text)
        {
            List<string> values = new List<string>();

            // Six two-digit groups: three, one whitespace character, then three. The separators
            // may be -, ., / or whitespace, and in the second half also a colon.
            string matchTimeString = @"\d{2}[-\./\s]\d{2}[-\./\s]\d{2}\s\d{2}[-\./\s\:]\d{2}[-\./\s\:]\d{2}";
            // Needs at least one character before the bracketed timestamp, and the timestamp has
            // to end the string.
            string matchString = "^.+\\(" + matchTimeString + "\\)$";

            if (Regex.IsMatch(text, matchString))
            {
                // The brackets around the value are optional here, so any text that passes the
                // first test also matches this pattern.
                string splitPattern = "^\\(?(?<value>.+?)\\)? *?\\((?<datetime>" + matchTimeString + ")\\)$";

                // The value group is lazy and the closing bracket optional, so "(12.5)(TS)" yields
                // 12.5 rather than "12.5)", and spaces before the timestamp bracket are dropped.
                Regex regEx = new Regex(splitPattern);
                MatchCollection mc = regEx.Matches(text);

                string accessDate = string.Empty;
                string accessValue = string.Empty;

                // Both ends are anchored, so there is at most one match, and the loop just takes
                // its groups.
                foreach (Match m in mc)
                {
                    if (m.Groups["datetime"] != null)
                    {
                        accessDate = m.Groups["datetime"].Value;
                    }

                    if (m.Groups["value"] != null)
                    {
                        accessValue = m.Groups["value"].Value;
                    }
                }

                values.Add(accessValue);
                values.Add(accessDate);
            }
            else if (text.Length >= 2 &&
                     text[0] == '(' &&
                     text[text.Length - 1] == ')')
            {
                // Only the outermost pair is removed, so "((5))" becomes "(5)".
                text = text.Substring(1, text.Length - 2);
                values.Add(text);
            }
            else
            {
                values.Add(text);
            }

            return values;
        }

        /// <summary>
        /// Appends one historical archive holding the read duration in seconds and every section of
        /// the archive, in order.
        /// </summary>
        private void ParseLoggerHistoricalArchive(MeterObjectLoggerHistoricalValue histLogger)
        {
            RepHistoricalLogger loggerArchive = new RepHistoricalLogger() { MeterObjectCode = histLogger.Code };

            string readTime = histLogger.ReadEndTime.Subtract(histLogger.ReadBeginTime).TotalSeconds.ToString(CultureInfo.InvariantCulture);
            loggerArchive.ReadTime = readTime;

            foreach (MeterObjectArchiveSection section in histLogger.Archive.Sections)
            {
                RepArchiveSection repArchiveSection = ParseArchiveSection(section);
                loggerArchive.Sections.Add(repArchiveSection);
            }

            MeterFile.Archives.Add(loggerArchive);
        }

        /// <summary>
        /// Unlike the other logger parsers, this one also records the read start date, day first
        /// with a four-digit year, and the start time.
        /// </summary>
        private void ParseLoggerIntervalArchive(MeterObjectLoggerIntervalValue intLogger)
        {
            RepIntervalLogger loggerArchive = new RepIntervalLogger() { MeterObjectCode = intLogger.Code };

            string readTime = intLogger.ReadEndTime.Subtract(intLogger.ReadBeginTime).TotalSeconds.ToString(CultureInfo.InvariantCulture);
            loggerArchive.ReadTime = readTime;

            loggerArchive.StartDate = intLogger.ReadBeginTime.Date.ToString("dd.MM.yyyy");
            loggerArchive.StartTime = intLogger.ReadBeginTime.ToString("HH:mm:ss");

            foreach (MeterObjectArchiveSection section in intLogger.Archive.Sections)
            {
                RepArchiveSection repArchiveSection = ParseArchiveSection(section);
                loggerArchive.Sections.Add(repArchiveSection);
            }

            MeterFile.Archives.Add(loggerArchive);
        }

        /// <summary>
        /// Appends one metrological archive with the read duration and all sections converted.
        /// </summary>
        private void ParseLoggerMetrologicalArchive(MeterObjectLoggerMetrologicalValue metroLogger)
        {
            RepMetrologicalLogger loggerArchive = new RepMetrologicalLogger() { MeterObjectCode = metroLogger.Code };

            string readTime = metroLogger.ReadEndTime.Subtract(metroLogger.ReadBeginTime).TotalSeconds.ToString(CultureInfo.InvariantCulture);
            loggerArchive.ReadTime = readTime;

            foreach (MeterObjectArchiveSection section in metroLogger.Archive.Sections)
            {
                RepArchiveSection repArchiveSection = ParseArchiveSection(section);
                loggerArchive.Sections.Add(repArchiveSection);
            }

            MeterFile.Archives.Add(loggerArchive);
        }

        /// <summary>
        /// Appends one operational archive with the read duration and all sections converted.
        /// </summary>
        private void ParseLoggerOperationalArchive(MeterObjectLoggerOperationalValue logger)
        {
            RepOperationalLogger loggerArchive = new RepOperationalLogger() { MeterObjectCode = logger.Code };

            string readTime = logger.ReadEndTime.Subtract(logger.ReadBeginTime).TotalSeconds.ToString(CultureInfo.InvariantCulture);
            loggerArchive.ReadTime = readTime;

            foreach (MeterObjectArchiveSection section in logger.Archive.Sections)
            {
                RepArchiveSection repArchiveSection = ParseArchiveSection(section);
                loggerArchive.Sections.Add(repArchiveSection);
            }

            MeterFile.Archives.Add(loggerArchive);
        }

        /// <summary>
        /// ParseArchiveRow copies only the cells, so the row's TimeStamp and VDEW are set here
        /// afterwards.
        /// </summary>
        private static RepArchiveSection ParseArchiveSection(MeterObjectArchiveSection section)
        {
            RepArchiveSection repArchiveSection = new RepArchiveSection() { Header = ParseArchiveHeader(section.Header) };

            foreach (MeterObjectArchiveRow row in section.Rows)
            {
                RepArchiveRow repRow = ParseArchiveRow(row);
                repRow.TimeStamp = row.TimeStamp;
                repRow.VDEW = row.VDEW;

                repArchiveSection.Rows.Add(repRow);
            }

            return repArchiveSection;
        }

        /// <summary>
        /// Interval and field count use the invariant culture; the timestamp is reformatted as
        /// yy-MM-dd HH:mm:ss, while TimeStampNoFormat keeps the source's own value.
        /// </summary>
        private static RepArchiveHeader ParseArchiveHeader(MeterObjectArchiveHeader header)
        {
            RepArchiveHeader repHeader = new RepArchiveHeader()
            {
                LogInterval = header.LogInterval.ToString(CultureInfo.InvariantCulture),
                NrOfFields = header.NumberOfFields.ToString(CultureInfo.InvariantCulture),
                StatusRegister = header.StatusRegister,
                TimeStamp = header.TimeStamp.ToString("yy-MM-dd HH:mm:ss"),
                TimeStampNoFormat = header.TimeStampNoFormat
            };

            foreach (MeterObjectArchiveSimpleMOV mov in header.SimpleMOVList)
            {
                RepArchiveSimpleMOV repSmplMov = new RepArchiveSimpleMOV()
                {
                    Code = mov.Code,
                    Unit = mov.Unit,
                    Name = mov.Name
                };

                repHeader.SimpleMeterObjectValueList.Add(repSmplMov);
            }

            return repHeader;
        }

        /// <summary>
        /// Copies the cell values in their original order, one report cell per source cell.
        /// </summary>
        private static RepArchiveRow ParseArchiveRow(MeterObjectArchiveRow row)
        {
            RepArchiveRow repRow = new RepArchiveRow();

            foreach (MeterObjectArchiveRowCell cell in row.Cells)
            {
                RepArchiveCell repCell = new RepArchiveCell() { CellValue = cell.Cellvalue };
                repRow.Cells.Add(repCell);
            }
            return repRow;
        }

        #endregion Methods
    }
}
