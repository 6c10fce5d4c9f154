/*
 * Contract for a factory that hands out one DAO per user-group database entity, including the
 * schema version table.
 */
namespace Fenrinor.UserGroupDatabase
{
	public interface IUserGroupDatabaseDaoFactory
	{
		IUserDao GetUserDao();
		IUserGroupDao GetUserGroupDao();
		IUserGroup_has_UserDao GetUserGroup_has_UserDao();
		IUserGroup_has_AccessToMeterObjectDao GetUserGroup_has_AccessToMeterObjectDao();
		IUserGroup_has_MeterTypeDao GetUserGroup_has_MeterTypeDao();
		IDatabaseVersionDao GetDatabaseVersionDao();
	}
}
