/*
 * Defines the event-argument type and delegate signatures for report events. ReporterEventArgs has
 * get-only properties, so its outcome, paths and stylesheet are fixed at construction. Created is
 * the handler type of RepGenerator.Create.
 */
using System;

namespace Fenrinor.Business.Reports
{
    public class ReporterEventArgs : EventArgs
    {
        public string XslTransform
        { get;}
        public string PathToFile
        { get;}
        public string PathToSaveFile
        { get; }
        public bool Success
        { get; }
        public string ErrorMessage
        { get;  }
        public ReporterEventArgs(bool success, string errorMessage, string pathToFile, string pathToSaveFile, string xslTransform)
        {
            Success = success;
            ErrorMessage = errorMessage;

            PathToFile = pathToFile;
            PathToSaveFile = pathToSaveFile;

            XslTransform = xslTransform;
        }
    }
    public delegate void Created(object sender, RepGeneratorEventArgs e);
    /// <summary>
    /// Takes ReporterEventArgs, unlike Created, which takes RepGeneratorEventArgs.
    /// </summary>
    public delegate void Saved(object sender, ReporterEventArgs e);
}
