/*
 * Holds an error's identifier, caption and description as a plain serializable object. With
 * XmlSerializer, the identifier is written as an "errorId" attribute, and caption and description
 * become child elements by default.
 */
using System;
using System.Xml.Serialization;
namespace Fenrinor.Business.Reports.DataModel
{
	[Serializable]
	public class RepErrorCode
	{
        private string m_ErrorId;
        private string m_Caption;
        private string m_Description;

        /// <summary>
        /// XmlSerializer needs a parameterless constructor. Chaining with empty strings means a new
        /// instance starts with no null fields.
        /// </summary>
        public RepErrorCode() : this(string.Empty, string.Empty, string.Empty)
        {
        }

        public RepErrorCode(string errorId, string errorCaption, string errorDescription)
        {
            this.m_ErrorId = errorId;
            this.m_Caption = errorCaption;
            this.m_Description = errorDescription;
        }

        /// <summary>
        /// Serialized as an attribute named errorId instead of an element.
        /// </summary>
        [XmlAttribute("errorId")]
        public string ErrorId
        {
            get
            {
                return this.m_ErrorId;
            }
            set
            {
                this.m_ErrorId = value;
            }
        }

        public string Caption
        {
            get
            {
                return this.m_Caption;
            }
            set
            {
                this.m_Caption = value;
            }
        }

        public string Description
        {
            get
            {
                return this.m_Description;
            }
            set
            {
                this.m_Description = value;
            }
        }
	}
}
