using NHibernate;
using NHibernate.Type;

using Fenrinor.GenericDatabase.Data;

using System.Collections.Specialized;


namespace Fenrinor.MeterDatabase.Business
{
	/// <summary>
	/// A Collection of diverse queries
	/// </summary>
	public class GeneralQueries
	{
		/// <summary>
		/// Returns every string from the named query GetUnionLanguages, run as native SQL on the
		/// MeterDatabaseAlias session.
		/// </summary>
		public static StringCollection getUnionLanguages()
		{
			StringCollection result = new StringCollection();

			ISession session = NHibernateSessionManager.Instance.GetSessionFrom("MeterDatabaseAlias");
			IQuery getUnionLanguagesByNameQuery = session.GetNamedQuery("GetUnionLanguages");
			// The HQL named query is only used for its text, which is run again as a native SQL
			// query so a scalar column can be declared.
			ISQLQuery sqlQuery = session.CreateSQLQuery(getUnionLanguagesByNameQuery.QueryString);

			// key as string must have same name as in query
			sqlQuery.AddScalar("Languages", NHibernateUtil.String);


			foreach (string strResult in sqlQuery.List<string>())
			{
				result.Add(strResult);
			}
			return result;
		}

		/// <summary>
		/// Same as the overload above, but on the session registered under the given name.
		/// </summary>
		public static StringCollection getUnionLanguages(string session)
		{
			StringCollection result = new StringCollection();

			ISession session2 = NHibernateSessionManager.Instance.GetSessionFrom(session);
			IQuery getUnionLanguagesByNameQuery = session2.GetNamedQuery("GetUnionLanguages");
			ISQLQuery sqlQuery = session2.CreateSQLQuery(getUnionLanguagesByNameQuery.QueryString);

			// key as string must have same name as in query
			sqlQuery.AddScalar("Languages", NHibernateUtil.String);


			foreach (string strResult in sqlQuery.List<string>())
			{
				result.Add(strResult);
			}
			return result;
		}
	}
}
