using Fenrinor.GenericDatabase.Data;
using System.Collections.Generic;
using Fenrinor.MeterDatabase;

namespace Fenrinor.MeterDatabase.Business
{
	/// <summary>
	/// Lazily built singleton: the nested class's static field is created on first access to
	/// Instance, and the empty static constructors keep type initialization from running earlier.
	/// </summary>
	public sealed class ErrorList
	{
		class Nested
		{
			static Nested() { 
				
			}
			
			internal static readonly ErrorList ErrorList = new ErrorList();

	}

		public static ErrorList Instance
		{
			get
			{
				return Nested.ErrorList;
			}
		}

		private readonly Dictionary<string, ErrorObject> TranslatedErrorList = new Dictionary<string, ErrorObject>();
		
		private ErrorList()
		{
			// Read all errors from database and fill provide a secure ad translated list
			this.FillDictionary("");
		}

		static ErrorList()
		{
		}

		
		/// <summary>
		/// Compare the given errorID agains the list of all available Errors (meter description) and return the error description
		/// </summary>
		/// <param name="ID">Error Code to find</param>
		/// <returns>Error with error.code == ID</returns>
		public ErrorObject GetErrorByID(string ID)
		{
			try
			{
				// An unknown ID is not an error here; the catch below returns a placeholder
				// ErrorObject that holds the ID instead of throwing.
				return this.TranslatedErrorList[ID];
			}
			catch (KeyNotFoundException)
			{

				return new ErrorObject(ID, "Unknown error", string.Format("The following error ID was returned by the meter but not found in the database: {0}", ID));
			}
	}



		/// <summary>
		/// Use the initialized Language to fill the ErrorList with all translated Errors Descriptions of the database
		/// </summary>
		public void FillDictionary(string language)
		{
			// Cleared first, so a failed reload leaves the list empty or partly filled, not
			// holding the old entries.
			TranslatedErrorList.Clear();

			try
			{
				MeterDatabaseDaoFactory meterDatabaseDaoFactory = new MeterDatabaseDaoFactory("MeterDatabase");

				foreach(ErrorCode errorCode in meterDatabaseDaoFactory.GetErrorCodeDao().GetAll())
				{
					ErrorObject error = new ErrorObject(errorCode.ErrorId, errorCode.GetCaptionTranslation(language), errorCode.GetDescriptionTranslation(language));
					// Dictionary.Add throws on a duplicate ErrorId; the catch below swallows it,
					// so any codes after the duplicate are left out without any notice.
					this.TranslatedErrorList.Add(errorCode.ErrorId, error);
				}				
			}
			catch
			{}
		}
	}
}
