using System.Drawing;

namespace Fenrinor.UI.Properties
{
    /// <summary>
    /// The images of the data panels' help area, made in code from the system icons.
    /// </summary>
    internal class Resources
    {
        internal static Image UTHelp { get { return SystemIcons.Question.ToBitmap(); } }

        internal static Image UTError { get { return SystemIcons.Error.ToBitmap(); } }

        /// <summary>A transparent image: no icon shown.</summary>
        internal static Image UTImageNone { get { return new Bitmap(1, 1); } }
    }
}
