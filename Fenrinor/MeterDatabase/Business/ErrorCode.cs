/*
 * Holds one error code with a default caption and description and a list of per-language
 * ErrorCodeDescription entries. AddDescription and RemoveDescription keep both sides of the link
 * in step. GetCaptionTranslation and GetDescriptionTranslation choose text for one language and
 * fall back to the defaults.
 */
using System.Collections.Generic;

using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.MeterDatabase.Business {
    /// <summary>
    /// Beschreibt einen Fehlercode für den Einsatz in einem EZ.
    /// </summary>
    public class ErrorCode : SimpleDomainObject<int> {
        private string errorId;
        private string defaultDescription;
        private string defaultCaption;

        /// <summary>
        /// Stays null until ErrorCodeDescriptions is first read, which creates an empty list.
        /// </summary>
        private IList<ErrorCodeDescription> descriptions;

        private ErrorCodeDescription errorCodeDescription;
        /// <summary>
        /// Starts as an empty string and is only changed through its setter; the Get…Translation
        /// methods neither read nor write it.
        /// </summary>
        private string translationDescription = string.Empty;

        public virtual string TranslationDescription {
            get => translationDescription;
            set => translationDescription = value;
        }

        public virtual ErrorCodeDescription ErrorCodeDescription {
            get => errorCodeDescription;
            set => errorCodeDescription = value;
        }

        private string translationCaption = string.Empty;

        public virtual string TranslationCaption {
            get => translationCaption;
            set => translationCaption = value;
        }

        /// <summary>
        /// Chains with empty strings, so the three default fields start non-null.
        /// </summary>
        public ErrorCode() : this(string.Empty, string.Empty, string.Empty) { }

        /// <summary>
        /// Erstellt einen neue <see cref="ErrorCode"/>
        /// </summary>
        /// <param name="errorId">Id des Fehlercodes im EZ.</param>
        /// <param name="defaultDescription">Standard Esbeschreibung diesen Fehlercodes.</param>
        /// <param name="defaultCaption">Standardbezeichnung dieses Fehlercodes.</param>
        public ErrorCode(string errorId, string defaultDescription, string defaultCaption) {
            this.errorId = errorId;
            this.defaultDescription = defaultDescription;
            this.defaultCaption = defaultCaption;
        }

        public virtual string ErrorId {
            get => errorId;
            set => errorId = value;
        }


        public virtual string DefaultDescription {
            get => defaultDescription;
            set => defaultDescription = value;
        }


        public virtual string DefaultCaption {
            get => defaultCaption;
            set => defaultCaption = value;
        }

        public virtual IList<ErrorCodeDescription> ErrorCodeDescriptions {
            get {
                // Lazy creation means callers never get null from this getter unless null was
                // assigned through the setter and then read before any reassignment.
                if (descriptions == null) {
                    descriptions = new List<ErrorCodeDescription>();
                }
                return descriptions;
            }
            set => descriptions = value;
        }


        public virtual void AddDescription(ErrorCodeDescription description) {
            ErrorCodeDescriptions.Add(description);
            // Sets the back-reference after adding to the list; a null description fails here.
            description.ErrorCode = this;
        }


        public virtual void RemoveDescription(ErrorCodeDescription description) {
            ErrorCodeDescriptions.Remove(description);
            // The back-reference is cleared even if the description was not in the list.
            description.ErrorCode = null;
        }

        public virtual string GetCaptionTranslation(string language) {
            string result;

            result = DefaultCaption;

            // The loop does not stop at a match, so the last entry with that language wins; e.g.
            // two "de" entries yield the second's caption. The comparison is ordinal and
            // case-sensitive.
            foreach (var errorCodeDescription in ErrorCodeDescriptions) {
                if (errorCodeDescription.Language == language) {
                    result = errorCodeDescription.Caption;
                }
            }

            return result;
        }

        public virtual string GetDescriptionTranslation(string language) {
            string result;

            result = DefaultDescription;

            // Same rule as for captions: no matching entry leaves DefaultDescription as the
            // result.
            foreach (var errorCodeDescription in ErrorCodeDescriptions) {
                if (errorCodeDescription.Language == language) {
                    result = errorCodeDescription.Description;
                }
            }

            return result;
        }
    }
}
