using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.MeterDatabase.Business {

	/// <summary>
	/// A MeterFunctionDescription represents a MeterFunction in a specific language, the 
	/// language is represented by a unicode string <Language>; where the 
	/// Description is translated
	/// </summary>
	public class MeterFunctionDescription : SimpleDomainObject<int> {

		/// <summary>
		/// Starts unlinked with empty language and description.
		/// </summary>
		public MeterFunctionDescription()
			: this(null, string.Empty, string.Empty) {
			// Default constructor 
		}

		/// <summary>
		/// The id argument is ignored; the result is the same as the parameterless constructor.
		/// </summary>
		public MeterFunctionDescription(int id)
			: this(null, string.Empty, string.Empty) {
		}

		/// <summary>
		/// Constructor to create a new MeterFunctionDescription
		/// </summary>
		/// <param name="meterFunction">The MeterFunction to which this Description refers</param>
		/// <param name="language">The Language for which Description translations exist</param>
		/// <param name="description">The translated description</param>
		public MeterFunctionDescription(
			MeterFunction meterFunction,
			string language,
			string description) {
			// Assigns the field directly, so unlike a later assignment to MeterFunction, this does
			// not add itself to MeterFunctionDescriptions.
			this.meterFunction = meterFunction;
			this.language = language;
			this.description = description;
		}

		/// <summary>
		/// Constructor to create a new MeterFunctionDescription
		/// </summary>
		/// <param name="language">The Language for which Description translations exist</param>
		/// <param name="description">The translated description</param>		
		public MeterFunctionDescription(
			string language,
			string description) :
			this(null, language, description) {
		}

		/// <summary>
		/// Retrieve the unicode string describing the language
		/// </summary>
		private string language = string.Empty;
		public virtual string Language {
			get {
				return language;
			}
			set {
				language = value;
			}
		}

		/// <summary>
		/// Retrieve the description of a single meter function
		/// </summary>
		private string description = string.Empty;
		public virtual string Description {
			get {
				return description;
			}
			set {
				description = value;
			}
		}

		/// <summary>
		/// Retrieve the meter function to which this Description corresponds
		/// </summary>
		private MeterFunction meterFunction;
		public virtual MeterFunction MeterFunction {
			get {
				return meterFunction;
			}
			set {
				// This code makes sure that the control is conserved, and it makes not spare other controls either, NHibernate works automatically in a bidirectional design pattern, there is no issue as long as the same nhibernate session is used, but once this is not the case, the bidirectional behaviour must be enforced manually
				meterFunction = value;
				// A null value only clears this side. The Contains check stops the same
				// description from being added twice.
				if (meterFunction != null)
					if (!(meterFunction.MeterFunctionDescriptions.Contains(this)))
						meterFunction.MeterFunctionDescriptions.Add(this);
			}
		}
	}
}
