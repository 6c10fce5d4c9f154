using System;

using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.MeterDatabase.Business {
	/// <summary>
	/// A ErrorCodeDescription represents a ErrorCode in a specific language, the 
	/// language is represented by a unicode string <Language>; where the Description
	/// and the Caption are translated
	/// </summary>
	public class ErrorCodeDescription : SimpleDomainObject<int> {



		/// <summary>
		/// Chains to the full constructor with no ErrorCode, so the back-reference setter is
		/// skipped and only the three strings are set.
		/// </summary>
		public ErrorCodeDescription()
			: this(null, String.Empty, String.Empty, String.Empty) {
			// Default constructor
		}

		/// <summary>
		/// Creates a description not yet linked to an ErrorCode; assigning ErrorCode later adds it
		/// to that code's ErrorCodeDescriptions.
		/// </summary>
		public ErrorCodeDescription(string language, string caption, string description)
			: this(null, language, caption, description) {
		}
	

		/// <summary>
		/// Constructor to create a new ErrorCodeDescription
		/// </summary>
		/// <param name="ErrorCode">The ErrorCode to which this Description refers</param>
		/// <param name="language">The Language for which Caption and Description translations exist</param>
		/// <param name="caption">The translated caption</param>
		/// <param name="description">The translated description</param>		
		public ErrorCodeDescription(ErrorCode ErrorCode,
			string language,			
			string caption,
			string description) {
			// Goes through the property setter, not the field, so a non-null code also gets this
			// description in its ErrorCodeDescriptions.
			this.ErrorCode = ErrorCode;
			this.language = language;
			this.caption = caption;
			this.description = description;
		}

		/// <summary>
		/// Retrieve the unicode string describing the language
		/// </summary>
		private string language = String.Empty;
		public virtual string Language {
			get {
				return language;
			}
			set {
				language = value;
			}
		}

		/// <summary>
		/// Retrieve the description of a single ErrorCode
		/// </summary>
		private string description = String.Empty;
		public virtual string Description {
			get {
				return description;
			}
			set {
				description = value;
			}
		}


		/// <summary>
		/// Retrieve the caption of a single ErrorCode
		/// </summary>		
		private string caption = String.Empty;
		public virtual string Caption {
			get {
				return caption;
			}
			set {
				caption = value;
			}
		}

		private ErrorCode errorCode;
		/// <summary>
		/// Retrieve the ErrorCode to which this Description corresponds
		/// </summary>
		public virtual ErrorCode ErrorCode {
			get {
				return errorCode;
			}
			set {
				// This code makes sure that the control is conserved, and it makes not spare other controls either, NHibernate works automatically in a bidirectional design pattern, there is no issue as long as the same nhibernate session is used, but once this is not the case, the bidirectional behaviour must be enforced manually
				errorCode = value;
				// A null value only clears this side; the description stays in any list that
				// already held it. The Contains check keeps a second assignment of the same code
				// from adding a duplicate.
				if (errorCode != null)
					if (!(errorCode.ErrorCodeDescriptions.Contains(this)))
						errorCode.ErrorCodeDescriptions.Add(this);
			}
		}
	}
}
