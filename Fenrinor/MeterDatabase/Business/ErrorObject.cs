/*
 * Holds one error's code, caption and description as plain settable strings, filled by ErrorList
 * for each database error code or built on the spot for an unknown ID.
 */
namespace Fenrinor.MeterDatabase.Business
{
	public class ErrorObject
	{
		/// <summary>
		/// Leaves all three fields null.
		/// </summary>
		public ErrorObject()
		{
		}

		public ErrorObject(string code, string caption, string description)
		{
			this.code = code;
			this.caption = caption;
			this.description = description;
		}

		private string code;

		private string caption;

		private string description;

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value;
			}
		}

		public string Code
		{
			get
			{
				return code;
			}
			set
			{
				code = value;
			}
		}
	}
}
