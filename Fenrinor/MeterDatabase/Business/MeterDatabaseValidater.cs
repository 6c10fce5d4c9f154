using log4net;
using NHibernate;
using System;
using System.Collections.Generic;
using Fenrinor.MeterDatabase;

namespace Fenrinor.MeterDatabase.Business
{
	/// <summary>
	/// Class to validate the structure version of the meter database against the version of this MeterDatabaseDll (accessor class)
	/// </summary>
	public class MeterDatabaseValidater
	{
		/// <summary>
		/// Expected value of DatabaseVersion.StructureVersion; it must be changed together with the
		/// schema, or CheckStructureVersion returns false.
		/// </summary>
		private static readonly string currentVersionNumber = "0.0.15.0";

		private static readonly ILog _loggerDatabase = LogManager.GetLogger("Database");

		/// <summary>
		/// This method can get the current version number for the database structure
		/// </summary>
		public static string GetCurrentStructureVersionNumber()
		{
			return currentVersionNumber;
		}

		/// <summary>
		/// This Method must be called every time the MeterDatabase Alias is connected to one of its design data
		/// </summary>
		public static bool CheckStructureVersion(string meterAlias)
		{
			bool result = false;

			try
			{
				MeterDatabaseDaoFactory factory = new MeterDatabaseDaoFactory(meterAlias);
				IList<DatabaseVersion> databaseStructureVersions = factory.GetDatabaseVersionDao().GetAll();

				// An empty version table counts as a mismatch and returns false, not an exception.
				if (databaseStructureVersions.Count > 0)
				{
					DatabaseVersion databaseStructureVersion = new DatabaseVersion();
					// Only the first row is compared; any further rows are ignored.
					databaseStructureVersion = databaseStructureVersions[0];

					// if version number of database is the same as from the constant defined in this class
					if (databaseStructureVersion.StructureVersion == currentVersionNumber)
					{
						result = true;
					}
				}
			}
			catch (ADOException adoEx)
			{
				_loggerDatabase.Error("Exception while checking the structure version.", adoEx);
				// Thrown again as a new ADOException whose message holds the full text of the
				// original, with its inner exception kept as the cause.
				throw new NHibernate.ADOException(adoEx.ToString(), adoEx.InnerException);
			}
			catch (Exception ex)
			{
				_loggerDatabase.Error("Exception while checking the structure version.", ex);
				throw;
			}

			return result;
		}
	}
}
