/*
 * Turns an XML data file into a report by applying an XSLT stylesheet to it and writing the result
 * to an output path, with the work done on a separate thread. CreateReport checks the three paths
 * set by the constructor, then starts SaveReportThread. The outcome comes back only through the
 * Create event. Success, or any load, transform or write failure, is raised on the worker thread,
 * so handlers run off the caller's thread.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Threading;

namespace Fenrinor.Business.Reports
{
    public class RepGeneratorEventArgs : EventArgs
    {
        public string ErrorMessage { get; private set; }
        public bool Success { get; private set; }

        public RepGeneratorEventArgs(bool success, string errMessage)
        {
            Success = success;
            ErrorMessage = errMessage;
        }
    }

    public class RepGenerator
    {
        public event Created Create;

        private void OnCreate(bool success, string errMessage)
        {
            // With no subscribers the outcome is dropped silently.
            Create?.Invoke(this, new RepGeneratorEventArgs(success, errMessage));
        }
        //Plik wyjsciowy (raport po przetworzeniu)
        public string PathToSaveFile
        { get; set; }
        //PLik transformaty
        public string XslFile
        { get; set; }
        //Plik wejsciowy (dane)
        public string XmlFile
        { get; set; }

        public RepGenerator(string xmlFile, string xslFile, string pathToSaveFile)
        {
            PathToSaveFile = pathToSaveFile;
            XmlFile = xmlFile;
            XslFile = xslFile;
        }
        public void CreateReport()
        {
            // A missing path raises Create synchronously on the calling thread and starts no
            // thread.
            if (string.IsNullOrEmpty(XmlFile) || string.IsNullOrEmpty(XslFile) || string.IsNullOrEmpty(PathToSaveFile))
            {
                OnCreate(false, "The input files are not set correctly");
                return;
            }
            Thread newThread = new Thread(SaveReportThread) { Name = "SaveReportThread" };
            newThread.Start();
        }
        public void SaveReportThread()
        {
            // Every exception is caught and reported as the full ex.ToString() text, so the worker
            // thread never throws.
            try
            {
                XmlDocument reqDoc = new XmlDocument();
                reqDoc.Load(XmlFile);
                XslCompiledTransform transform = new XslCompiledTransform();
                transform.Load(XslFile);
                StringWriter tagDataSwr = new StringWriter();
                transform.Transform(reqDoc, new XsltArgumentList(), tagDataSwr);
                string convertString = tagDataSwr.ToString();
                tagDataSwr.Flush();
                tagDataSwr.Close();
                // Replaces any existing file at PathToSaveFile.
                File.WriteAllText(PathToSaveFile, convertString);
                OnCreate(true, string.Empty);
            }
            catch (Exception ex)
            {
                OnCreate(false, ex.ToString());
            }
        }
    }
}
