/*
 * Keeps one shared, lazily created table of error codes read from the SQLite error-code
 * repository, with caption and description picked by FillDictionary's language argument. Instance
 * builds it on first use, which loads the table once; FillDictionary can reload it later, and
 * GetErrorById reads it, falling back to a generated entry for unlisted IDs.
 */
using Shared.MeterDatabase.Entities;
using System;
using System.Collections.Generic;

namespace Shared.MeterDatabase.Collections
{
    public sealed class ErrorList
    {
        private readonly Dictionary<string, ErrorObject> TranslatedErrorList = new Dictionary<string, ErrorObject>();

        private ErrorList()
        {
            FillDictionary("");
        }

        static ErrorList()
        {
        }

        public static ErrorList Instance
        {
            get { return Nested.ErrorList; }
        }

        /// <summary>
        /// Only a missing key is caught; a null id makes the dictionary throw ArgumentNullException
        /// to the caller.
        /// </summary>
        public ErrorObject GetErrorById(string id)
        {
            try
            {
                return TranslatedErrorList[id];
            }
            catch (KeyNotFoundException)
            {
                return new ErrorObject(id, "Unknown error", $"The following error ID was returned by the meter but not found in the database: {id}");
            }
        }
        /// <summary>
        /// Clears before loading, so if the repository or a duplicate ecErrorId throws, the
        /// swallowed exception leaves only entries added before it.
        /// </summary>
        public void FillDictionary(string language)
        {
            TranslatedErrorList.Clear();
            try
            {
                foreach (var error in SQLiteUnitOfWork.Instance.ErrorCodeRepository.GetAll())
                {
                    ErrorObject errorObject = new ErrorObject(error.ecErrorId, error.GetCaption(language), error.GetDescription(language));
                    TranslatedErrorList.Add(error.ecErrorId, errorObject);
                }
            }
            catch (Exception)
            {

            }
        }
        private class Nested
        {
            /// <summary>
            /// The explicit static constructor defers creating the instance until Nested is first
            /// touched.
            /// </summary>
            static Nested()
            {
            }
            internal static readonly ErrorList ErrorList = new ErrorList();
        }
    }
    public class ErrorObject
    {
        public ErrorObject()
        {
        }

        public ErrorObject(string code, string caption, string description)
        {
            Code = code;
            Caption = caption;
            Description = description;
        }

        public string Description { get; set; }
        public string Caption { get; set; }
        public string Code { get; set; }
    }
} 
