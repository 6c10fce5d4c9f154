using System;
using System.Xml.Serialization;

namespace Shared.Business.Reports {
	[Serializable]
	public class RepErrorCode {
		private string m_ErrorId;
		private string m_Caption;
		private string m_Description;

		/// <summary>
		/// Chains to the three-argument constructor so all three fields start as empty strings
		/// instead of null; XmlSerializer also needs this public parameterless constructor.
		/// </summary>
		public RepErrorCode() : this(string.Empty, string.Empty, string.Empty) {
		}

		public RepErrorCode(string errorId, string errorCaption, string errorDescription) {
			m_ErrorId = errorId;
			m_Caption = errorCaption;
			m_Description = errorDescription;
		}

		/// <summary>
		/// XmlSerializer writes ErrorId as an errorId attribute, while the unattributed Caption and
		/// Description become child elements.
		/// </summary>
		[XmlAttribute("errorId")]
		public string ErrorId { get { return m_ErrorId; } set { m_ErrorId = value; } }
		public string Caption { get { return m_Caption; } set { m_Caption = value; } }
		public string Description { get { return m_Description; } set { m_Description = value; } }
	}
}
