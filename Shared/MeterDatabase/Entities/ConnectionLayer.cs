using System.Collections.Generic;
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
	/// <summary>
	///     Connection Layer model
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ConnectionLayer : IEntity
	{
		/// <summary>
		///     Constructor
		/// </summary>
		public ConnectionLayer()
		{
			// Starts the collection empty, so callers can add properties without a null check
			// before any load.
			ConnectionProperty = new HashSet<ConnectionProperty>();
		}

		/// <summary>
		///     Primary key
		/// </summary>
		public long clId { get; set; }
		/// <summary>
		///     Connection Setup id
		/// </summary>
		public long csId { get; set; }
		/// <summary>
		///     Connection Layer type
		/// </summary>
		public string clType { get; set; }
		/// <summary>
		///     Connection Layer index
		/// </summary>
		public long clIndex { get; set; }

		//Extend properties

		/// <summary>
		///     Connection Setup model
		/// </summary>
		public virtual ConnectionStack cs { get; set; }

		/// <summary>
		///     Connection Properties collection
		/// </summary>
		public virtual ICollection<ConnectionProperty> ConnectionProperty { get; set; }
	}
}
