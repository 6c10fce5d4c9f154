namespace Shared.MeterDatabase.Entities
{
    /// <summary>
    /// Marks the classes that map a table of the meter database.
    /// </summary>
    public interface IEntity
    {
    }
}
