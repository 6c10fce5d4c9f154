/*
 * A repository writes its changes through the SQLiteDbContext that the caller passes to Update.
 */
namespace Shared.MeterDatabase.Repositories
{
    public interface IRepository
    {
        void Update(SQLiteDbContext dbContext);
    }
}
