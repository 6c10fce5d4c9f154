using System;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.IO;

namespace Fenrinor.Infra
{
    public static class XMLUtil
    {
        /// <summary>
        /// Validate XML file against an XSD
        /// This does not validate against the XSD that is defined inside the XML !
        /// </summary>
        /// <param name="xmlFile">name of the file to be tested</param>
        /// <param name="xsdFile">naame of the xsd to test against</param>
        public static void ValidateXMLFile(string xmlFile, string xsdFile)
        {
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // A null namespace takes the target namespace from the schema itself.
                settings.Schemas.Add(null, xsdFile);
                settings.ValidationType = ValidationType.Schema;

                // create the XmlDocument
                XmlDocument xml = new XmlDocument();

                // and load it from disk
                xml.Load(xmlFile);

                // create a reader with the settings
                using (XmlReader reader = XmlReader.Create(new StringReader(xml.InnerXml), settings))
                {
                    while (reader.Read()) ;
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported as NotSupportedException, including a missing file,
                // malformed XML or a schema error, since errors throw without a handler. Only the
                // message is kept, not the inner exception.
                throw new NotSupportedException(string.Format("The XML file '{0}' is invalid (validated with '{1}'). The XSD validator reported: '{2}'",
                                                                xmlFile,
                                                                xsdFile,
                                                                ex.Message));
            }
        }
    }
}
