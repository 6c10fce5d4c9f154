/*
 * Saves objects as XML with XmlSerializer, either to a file or to a rewound memory stream, and
 * loads them back, optionally after checking the file against an XSD. Schema errors are counted
 * through a static handler, so one counter serves every call and is reset at the start of each
 * validation.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using Fenrinor.Infra.Exceptions;

namespace Fenrinor.Infra
{  
	public class UTSerializer
    {
        private static int m_NrOfXmlValidationErrors;

        public static void Save(string path, object obj)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());

            // Relative paths are appended directly to GlobalSettings.DataPath, so that value has
            // to end with its own separator.
            string savePath = path;

            if (!Path.IsPathRooted(path))
            {
                savePath = GlobalSettings.DataPath + path;
            }

            // FileMode.Create overwrites an existing file, and the finally block closes the stream
            // even when serialization throws.
            FileStream saveStream = new FileStream(savePath, FileMode.Create);

            try
            {
                xmlSerializer.Serialize(saveStream, obj);
            }
            finally
            {
                saveStream.Close();
            }
			
		}


		/// <summary>
		/// Returns an open MemoryStream positioned at 0, which the caller owns and must dispose.
		/// </summary>
		public static Stream Save(object obj)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());	
			MemoryStream memStream = new MemoryStream();

            try
            {
                xmlSerializer.Serialize(memStream, obj);
            }
            finally
            {
                memStream.Seek(0, SeekOrigin.Begin);
            }

			return memStream;

            // Make sure you set the Position of the stream to 0. Otherwise the operation that writes from the XmlSerializer 	
            // will have fully written the stream and is therefore at the end of the stream. This means that all the 	
            // other objects will not be able to read the stream, because they will read from that position. 	
            // If you set the stream position to 0, everything will read it again	

        }


        /// <summary>
        /// Validation runs first and throws XsdValidationFailedException on any schema error, so
        /// only a file that passed is deserialized.
        /// </summary>
        public static object Load(string path, Type type, string xsdPath)
        {
            ValidateXsd(path, xsdPath);
            return Load(path, type);
        }

		
		private static void ValidateXsd(string path, string xsdPath)
		{
            m_NrOfXmlValidationErrors = 0;

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.Schemas.Add("", xsdPath);
            settings.Schemas.XmlResolver = new XmlUrlResolver();
            settings.ValidationType = ValidationType.Schema;
            settings.ValidationEventHandler += XmlSettingsValidationEventHandler;

            XmlReader reader = null;
            try
            {
                reader = XmlReader.Create(path, settings);
                while (reader.Read()) ;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            if (m_NrOfXmlValidationErrors > 0)
            {
                throw new XsdValidationFailedException("Imported file " + path + " is not valid given the xsd " + xsdPath);
            }
		}

        private static void XmlSettingsValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            if (e.Severity == System.Xml.Schema.XmlSeverityType.Error)
            {
                m_NrOfXmlValidationErrors++;
            }
        }


        /// <summary>
        /// When path does not exist, only its file name is tried, relative to the current
        /// directory; if that file is missing too, null is returned instead of an exception.
        /// </summary>
        public static object Load(string path, Type type)
		{
			object obj = null;

            if (!File.Exists(path))
            {
                path = Path.GetFileName(path);
            }

            if (File.Exists(path))
            {
                FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(type);
                    obj = xmlSerializer.Deserialize(stream);
                }
                finally
                {
                    stream.Close();
                }
            }
            
			return obj;
		}
	}
}
