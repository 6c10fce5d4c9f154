namespace Shared.MeterDatabase.Repositories
{
	/// <summary>
	///     Lazily created singleton used to serialize database access
	/// </summary>
	public class MyLock
	{
		/// <summary>
		///     The single lock instance
		/// </summary>
		public static MyLock Instance { get; }

		/// <summary>
		///     CONSTRUCTOR
		/// </summary>
		private MyLock()
		{
		}

		/// <summary>
		/// Instance is fixed once when the type initializes and never changes, so every lock uses
		/// one object.
		/// </summary>
		static MyLock()
		{
			Instance = Nested.MyLock;
		}

		/// <summary>
		/// The nested type's static constructor runs on first touch, which defers creating the lock
		/// until needed.
		/// </summary>
		private class Nested
		{
			internal static readonly MyLock MyLock;

			static Nested()
			{
				MyLock = new MyLock();
			}
		}
	}
}
