/*
 * Checks an XML file against an XSD and turns any failure into a NotSupportedException whose
 * message names both files and the original error.
 */
using System;
using System.IO;
using System.Xml;

namespace Shared.Infra
{
    public static class XMLUtil
    {
        public static void ValidateXMLFile(string xmlFile, string xsdFile)
        {
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.Schemas.Add(null, xsdFile);
                settings.ValidationType = ValidationType.Schema;

                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(xmlFile);

                // The document is loaded first and its InnerXml re-read through a validating
                // reader. With no ValidationEventHandler attached, the first schema error throws,
                // as do a missing file or malformed XML.
                using (XmlReader reader = XmlReader.Create(new StringReader(xmlDocument.InnerXml), settings))
                {
                    while (reader.Read()) { }
                }
            }
            catch (Exception ex)
            {
                throw new NotSupportedException(string.Format("The XML file '{0}' is invalid (validated with '{1}'). The XSD validator reported: '{2}'", xmlFile, xsdFile, ex.Message));
            }
        }
    }
}
