/*
 * Writes objects to XML files or to an in-memory stream with XmlSerializer, and reads them back,
 * optionally validating the file against an XSD first. Relative paths are taken under
 * GlobalSettings.DataPath. Reads fall back to the path as given and then to the bare file name.
 * Validation counts schema errors in a static field that the event handler increments, and the
 * load stops with an exception when any were seen.
 */
using Shared.Infra.Exceptions;
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Shared.Infra
{
	public class UTSerializer
	{
        #region - XSD validator vars -
        /// <summary>
        /// Shared by ValidateXsd and its event handler, and reset to zero at the start of each
        /// validation.
        /// </summary>
        private static int nrOfXmlValidationErrors;
        #endregion

        #region - Methods -
    
        public static void Save(string path, object obj)
        {
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            string pathFile = path;

            // The prefix is joined by plain concatenation, so the file lands inside the data
            // folder only when DataPath ends with a separator.
            if (!Path.IsPathRooted(path))
            {
                pathFile = GlobalSettings.DataPath + path;
            }

            string directory = Path.GetDirectoryName(pathFile);

            if (directory != null && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // FileMode.Create truncates and overwrites an existing file.
            using (FileStream stream = new FileStream(pathFile, FileMode.Create))
            {
                serializer.Serialize(stream, obj);

                stream.Close();
            }
        }

        public static Stream Save(object obj)
        {
            XmlSerializer serializer = new XmlSerializer(obj.GetType());

            MemoryStream stream = new MemoryStream();
            try
            {
                serializer.Serialize(stream, obj);
            }
            finally
            {
                // Rewinding lets the caller read the XML from the first byte; the caller owns the
                // returned stream.
                stream.Seek(0, SeekOrigin.Begin);
            }

            return stream;
        }

		public static object Load(string path, Type type, string xsdPath)
		{
			path = InDataPath(path);
			ValidateXsd(path, xsdPath);

			return Load(path, type);
		}

		private static void ValidateXsd(string path, string xsdPath)
		{
			nrOfXmlValidationErrors = 0;

			XmlReaderSettings settings = new XmlReaderSettings();
			settings.Schemas.Add("", xsdPath);
            settings.Schemas.XmlResolver = new XmlUrlResolver();
			settings.ValidationType = ValidationType.Schema;
			settings.ValidationEventHandler += new ValidationEventHandler(XmlSettingsValidationEventHandler);

			XmlReader validatingReader = null;

            try
            {
                validatingReader = XmlReader.Create(path, settings);
                // Reading every node to the end is what drives validation; the content itself is
                // discarded.
                while (validatingReader.Read()) { }
            }
            finally
            { 
                if(validatingReader != null ) { validatingReader.Close(); }
            }

			// in case some validation errors occured
			if (nrOfXmlValidationErrors > 0)
			{
                throw new XsdValidationFailedException("Imported file " + path + " is not valid given the xsd " + xsdPath);
			}
		}
    
		/// <summary>
		/// Warnings are ignored and only Error severity counts. Because a handler is attached, the
		/// reader reports errors here instead of throwing, so the whole file is checked before
		/// ValidateXsd decides.
		/// </summary>
		private static void XmlSettingsValidationEventHandler(object sender, ValidationEventArgs e)
		{
			if (e.Severity == System.Xml.Schema.XmlSeverityType.Error)
			{
				// Add counter so that we do not avoid subsequent xml tags to be validated
				nrOfXmlValidationErrors++;
			}
		}

		public static object Load(string path, Type type)
		{
			path = InDataPath(path);
			if (!File.Exists(path))
			{
				// Second try is the bare file name, which File.Exists resolves against the current
				// directory.
				path = Path.GetFileName(path);
			}

			if (!File.Exists(path))
			{
				// A missing file yields null rather than an exception, so callers must check the
				// result.
				return null;
			}

            object returnValue;

			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				XmlSerializer serializer;
				serializer = new XmlSerializer(type);

				returnValue = serializer.Deserialize(stream);
				stream.Close();

				return returnValue;
			}
		}

		/// <summary>A relative path is looked up under DataPath first, where Save puts it; else it stays as given.</summary>
		private static string InDataPath(string path)
		{
			return !Path.IsPathRooted(path) && File.Exists(GlobalSettings.DataPath + path) ? GlobalSettings.DataPath + path : path;
		}

        #endregion
    }
}
