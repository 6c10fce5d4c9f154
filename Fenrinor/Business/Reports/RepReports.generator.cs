/*
 * Turns an XML data file into a text report by applying an XSLT stylesheet and writing the result
 * to a target path, then reports the outcome through the Create event. A caller sets the three
 * paths, subscribes to Create and calls CreateReport. CreateReport checks the paths and then runs
 * SaveReportThread on a new thread. The event therefore fires on the caller's thread only when a
 * path is missing, and on the worker thread in every other case.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using Fenrinor.Infra;
using System.Threading;
using DataModel = Fenrinor.Business.Reports.DataModel;
using Fenrinor.UserDatabase.Collections;
using Fenrinor.UserDatabase.Business;
using Fenrinor.MeterDatabase.Business;
using Fenrinor.Business.Reports.DataModel;
using Fenrinor.Business.Archives;
using Fenrinor.Business.MeterSession.Business;
using Fenrinor.Business.Connection;
using Fenrinor.MeterDatabase.Collections;
namespace Fenrinor.Business.Reports
{
    #region Event args

    public delegate void Created(object sender, RepGeneratorEventArgs e);

    public class RepGeneratorEventArgs : EventArgs
    {
        public string ErrorMessage
        {
            get;
            private set;
        }

        public bool Success
        {
            get;
            private set;
        }

        public RepGeneratorEventArgs(bool success, string errMessage)
        {
            Success = success;
            ErrorMessage = errMessage;
        }
    }

    #endregion Event args

    public class RepGenerator
    {
        #region Events

        public event Created Create;

        #endregion Events

        #region Event handlers

        /// <summary>
        /// Raises Create with a new args object; when no handler is attached, the outcome is
        /// dropped without notice.
        /// </summary>
        private void OnCreate(bool success, string errMessage)
        {
            if (Create != null)
            {
                Create(this, new RepGeneratorEventArgs(success, errMessage));
            }
        }

        #endregion Event handlers

        #region Properties

        public string PathToSaveFile { get; set; }

        public string XslFile { get; set; }

        public string XmlFile { get; set; }

        #endregion Properties

        #region Constructors

        public RepGenerator(string xmlFile, string xslFile, string pathToSaveFile)
        {
            PathToSaveFile = pathToSaveFile;
            XmlFile = xmlFile;
            XslFile = xslFile;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns at once: when any of the three paths is null or empty it reports failure
        /// synchronously, otherwise the work and its result event happen later on a separate
        /// thread.
        /// </summary>
        public void CreateReport()
        {
            if (string.IsNullOrEmpty(XmlFile) || string.IsNullOrEmpty(XslFile) || string.IsNullOrEmpty(PathToSaveFile))
            {
                OnCreate(false, "The input files are not set correctly");
                return;
            }

            // A thread created this way is a foreground thread, so the process stays alive until
            // the report is written or fails.
            Thread reportThread = new Thread(SaveReportThread);
            reportThread.Name = "SaveReportThread";
            reportThread.Start();
        }

        /// <summary>
        /// Public, so it can also be called directly to build the report synchronously; any
        /// exception from loading, compiling, transforming or writing becomes a failure event
        /// carrying the full exception text.
        /// </summary>
        public void SaveReportThread()
        {
            try
            {
                XmlDocument dataDoc = new XmlDocument();
                dataDoc.Load(XmlFile);

                XslCompiledTransform tTransform = new XslCompiledTransform();
                tTransform.Load(XslFile);

                StringWriter tWriter = new StringWriter();

                tTransform.Transform(dataDoc, new XsltArgumentList(), tWriter);

                string html = tWriter.ToString();

                tWriter.Flush();
                tWriter.Close();

                // Creates the file or replaces an existing one with the transformed text.
                File.WriteAllText(PathToSaveFile, html);

                OnCreate(true, string.Empty);
            }
            catch (System.Exception ex)
            {
                OnCreate(false, ex.ToString());
            }
        }

        #endregion Methods
    }
}
