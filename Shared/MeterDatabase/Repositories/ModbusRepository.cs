using System.Collections.Generic;
using System.Linq;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase.Repositories
{
	/// <summary>
	///     Holds all the <see cref="Modbus" />s
	/// </summary>
	public class ModbusRepository : Repository<Modbus>
	{
		/// <summary>
		///     CONSTRUCTOR
		/// </summary>
		internal ModbusRepository(SQLiteDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		///     Get all the stored <see cref="Modbus" />s
		/// </summary>
		public override List<Modbus> GetAll()
		{
			// Guards the read, like every repository, against overlapping use of the shared
			// context.
			lock (MyLock.Instance)
			{
				// Plain read with no related data; navigations stay unloaded.
				return DbContext.Modbus.ToList();
			}
		}
	}
}
