/*
 * Holds the appearance settings and the meter model database path as an XML-serializable object
 * whose public properties are saved. The XmlIgnore properties forward to
 * GlobalSettings.UTUserSettings, so their values live in the per-user settings instead. The
 * constructor fills in defaults, and CheckUTSettings repairs an out-of-range transparency and any
 * image or icon path that points to no file.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Shared.Infra
{
	public class UTSettings
	{
        public string MeterModelDbFilePath { get; set; }
        public string BackgroundColor { get; set; }
        public int ScreenTransparency { get; set; }
        public string LabelsColor { get; set; }
        public string AboutBoxBackgroundImgPath { get; set; }
        public string BackgroundImgPath { get; set; }
        public string IconPath { get; set; }
        /// <summary>When on, the Logger layer goes into the connection stack (CustomSettings.LoggingEnabled).</summary>
        public bool LoggingEnabled { get; set; }

        // The screens' sorting, block size and OBIS settings live in the user's settings.
        [XmlIgnore] public SortingType Sorting { get { return (SortingType)GlobalSettings.UTUserSettings.Sorting; } set { GlobalSettings.UTUserSettings.Sorting = (UTUserSettings.SortingType)value; } }
        [XmlIgnore] public string GridSorting { get { return GlobalSettings.UTUserSettings.GridSorting; } set { GlobalSettings.UTUserSettings.GridSorting = value; } }
        [XmlIgnore] public string GridSortingDirection { get { return GlobalSettings.UTUserSettings.GridSortingDirection; } set { GlobalSettings.UTUserSettings.GridSortingDirection = value; } }
        [XmlIgnore] public decimal BlockSize { get { return GlobalSettings.UTUserSettings.BlockSize; } set { GlobalSettings.UTUserSettings.BlockSize = value; } }
        [XmlIgnore] public bool ShowObisCode { get { return GlobalSettings.UTUserSettings.ShowObisCode; } set { GlobalSettings.UTUserSettings.ShowObisCode = value; } }

        /// <summary>
        /// The Sorting property converts by number: Alphabet 0 and Category 1 match
        /// UTUserSettings.SortingType, and the extra names are aliases with the same values. A
        /// member added here needs the same value in the other enum.
        /// </summary>
        public enum SortingType
        {
            Alphabet,
            Category,
            Alphabetical = Alphabet,
            Catogorized = Category
        }

		public void CheckUTSettings()
		{
			// Clamps the value to the 0 to 255 range: 300 becomes 255 and -5 becomes 0.
			ScreenTransparency = System.Math.Min(ScreenTransparency, 255);
			ScreenTransparency = System.Math.Max(ScreenTransparency, 0);

			// File.Exists is false for null or empty paths as well, so an unset path also triggers
			// the message and the fallback. The default is written to GlobalSettings.UTSettings
			// rather than to this instance.
			if (!File.Exists(AboutBoxBackgroundImgPath))
			{
				MessageBox.Show(TextUTSettings.WrongAboutBackgroundImgPath);
				GlobalSettings.UTSettings.AboutBoxBackgroundImgPath = GlobalSettings.DefaultAboutBoxImgFileName;
			}

			if (!File.Exists(BackgroundImgPath))
			{
				MessageBox.Show(TextUTSettings.WrongBackgroundImgPath);
				GlobalSettings.UTSettings.BackgroundImgPath = GlobalSettings.DefaultBackgroundImgFileName;
			}

			if (!File.Exists(IconPath))
			{
				MessageBox.Show(TextUTSettings.WrongIconPath);
				GlobalSettings.UTSettings.IconPath = GlobalSettings.DefaultIconFileName;
			}
		}

		/// <summary>
		/// Initializes a new instance of the UTSettings class.
		/// </summary>
		public UTSettings()
		{
            MeterModelDbFilePath = string.Empty;
			// Colours are kept as HTML colour strings from ColorTranslator so they serialize as
			// plain text.
			BackgroundColor = ColorTranslator.ToHtml(GlobalSettings.LightBlue);
			ScreenTransparency = 88;
			LabelsColor = ColorTranslator.ToHtml(Color.Black);
			AboutBoxBackgroundImgPath = GlobalSettings.DefaultAboutBoxImgFileName;
			BackgroundImgPath = GlobalSettings.DefaultBackgroundImgFileName;
			IconPath = GlobalSettings.DefaultIconFileName;
		}
	}
}
