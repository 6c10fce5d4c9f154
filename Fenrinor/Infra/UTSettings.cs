/*
 * Holds the user's application settings (database file paths, language, sorting, block size, main
 * window size and state, grid sorting, colors, transparency and image paths), with defaults set in
 * the constructor. CheckUTSettings repairs values after they are set: it clamps the transparency,
 * and for each image or icon path that does not exist it shows a message and stores the default
 * file name in GlobalSettings.Settings.
 */
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;
using System;
using System.Drawing;

namespace Fenrinor.Infra
{
    public class UTSettings
    {
        private string m_MeterModelDbFilePath;
        private string m_UserGroupDbFilePath;
        private string m_UserDbFilePath;
        private string m_CurrentLanguage;
        private SortingType m_Sorting;
        /// <summary>
        /// Decimal block size, 8 by default; nothing in this class limits its range.
        /// </summary>
        private decimal m_BlockSize;

        private int m_MainFormWidth;
        private int m_MainFormHeight;

        private FormWindowState m_MainFormWindowState;
        private bool m_ShowObisCode;

        private string m_UserSelectedParametersDirectory;
        private string m_UserSelectedParametersFile;

        /// <summary>
        /// The grid sort column and direction are plain strings, "Code" and "Ascending" by default,
        /// and nothing checks that they name a real column or direction.
        /// </summary>
        private string m_GridSorting;
        private string m_GridSortingDirection;

        /// <summary>
        /// Colors are stored as HTML color strings produced by ColorTranslator.ToHtml, so they can
        /// be kept as text.
        /// </summary>
        private string m_BackgroundColor;
        /// <summary>
        /// Clamped to 0..255 by CheckUTSettings; the property setter itself accepts any int.
        /// </summary>
        private int m_ScreenTransparency;
        private string m_LabelsColor;
        
        private string m_AboutBoxBackgroundImgPath;
        private string m_BackgroundImgPath;
        private string m_IconPath; 

        private string m_TempDatabasePath;

        /// <summary>
        /// The three database path properties start empty and, unlike the image paths, are not
        /// checked for existence here.
        /// </summary>
        public string UserDbFilePath
        {
            get { return m_UserDbFilePath; }
            set { m_UserDbFilePath = value; }
        }
        public string UserGroupDbFilePath
        {
            get { return m_UserGroupDbFilePath; }
            set { m_UserGroupDbFilePath = value; }
        }
        public string MeterModelDbFilePath
        {
            get { return m_MeterModelDbFilePath; }
            set { m_MeterModelDbFilePath = value; }
        }
        
        public string CurrentLanguage
        {
            get { return m_CurrentLanguage; }
            set { m_CurrentLanguage = value; }
        }

        public SortingType Sorting
        {
            get { return m_Sorting; }
            set { m_Sorting = value; }
        }

        public string GridSortingDirection
        {
            get { return m_GridSortingDirection; }
            set { m_GridSortingDirection = value; }
        }

        public string GridSorting
        {
            get { return m_GridSorting; }
            set { m_GridSorting = value; }
        }

        public decimal BlockSize
        {
            get { return m_BlockSize; }
            set { m_BlockSize = value; }
        }

        public string BackgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        public int ScreenTransparency
        {
            get { return m_ScreenTransparency; }
            set { m_ScreenTransparency = value; }
        }

        public string LabelsColor
        {
            get { return m_LabelsColor; }
            set { m_LabelsColor = value; }
        }

        public string AboutBoxBackgroundImgPath
        {
            get { return m_AboutBoxBackgroundImgPath; }
            set { m_AboutBoxBackgroundImgPath = value; }
        }

        public string BackgroundImgPath
        {
            get { return m_BackgroundImgPath; }
            set { m_BackgroundImgPath = value; }
        }

        public string IconPath
        {
            get { return m_IconPath; }
            set { m_IconPath = value; }
        }

        public string TempDatabasePath
        {
            get { return m_TempDatabasePath; }
            set { m_TempDatabasePath = value; }
        }

        public int MainFormWidth
        {
            get { return m_MainFormWidth; }
            set { m_MainFormWidth = value; }
        }

        public int MainFormHeight
        {
            get { return m_MainFormHeight; }
            set { m_MainFormHeight = value; }
        }

        public FormWindowState MainFormWindowState
        {
            get { return m_MainFormWindowState; }
            set { m_MainFormWindowState = value; }
        }

        public bool ShowObisCode
        {
            get { return m_ShowObisCode; }
            set { m_ShowObisCode = value; }
        }

        public string UserSelectedParametersDirectory
        {
            get { return m_UserSelectedParametersDirectory; }
            set { m_UserSelectedParametersDirectory = value; }
        }

        public string UserSelectedParametersFile
        {
            get { return m_UserSelectedParametersFile; }
            set { m_UserSelectedParametersFile = value; }
        }

        public void CheckUTSettings()
        {
            // The clamp first lowers values above 255 and then raises values below 0, so 300
            // becomes 255 and -5 becomes 0.
            m_ScreenTransparency = System.Math.Min(ScreenTransparency, 255);
            m_ScreenTransparency = System.Math.Max(ScreenTransparency, 0);

            // Each missing path shows its own message box, so one call can show up to three. The
            // default goes to GlobalSettings.Settings rather than to this object's fields, so it
            // reaches this object only when it is that shared instance. File.Exists is false for
            // null or empty paths, so those fall back as well.
            if (!File.Exists(m_AboutBoxBackgroundImgPath))
            {
                MessageBox.Show(TextUTSettings.WrongAboutBackgroundImgPath);
                GlobalSettings.Settings.AboutBoxBackgroundImgPath = GlobalSettings.DefaultAboutBoxImgFileName;
            }

            if (!File.Exists(m_BackgroundImgPath))
            {
                MessageBox.Show(TextUTSettings.WrongBackgroundImgPath);
                GlobalSettings.Settings.BackgroundImgPath = GlobalSettings.DefaultBackgroundImgFileName;
            }

            if (!File.Exists(m_IconPath))
            {
                MessageBox.Show(TextUTSettings.WrongIconPath);
                GlobalSettings.Settings.IconPath = GlobalSettings.DefaultIconFileName;
            }
        }

        /// <summary>
        /// Members take the values 0 and 1 in order; the constructor picks Alphabet.
        /// </summary>
        public enum SortingType
        {
            Alphabet,
            Category
        };

        /// <summary>
        /// The defaults give a normal 800 by 620 window, transparency 88, block size 8 and
        /// alphabetic sorting, and leave empty the paths for the databases, the temporary database
        /// and the parameter selection.
        /// </summary>
        public UTSettings()
        {     
            m_MeterModelDbFilePath = string.Empty;
            m_UserGroupDbFilePath = string.Empty;
            m_UserDbFilePath = string.Empty;
            m_CurrentLanguage = string.Empty;
            m_Sorting = SortingType.Alphabet;
            m_BlockSize = 8;

            m_MainFormHeight = 620;
            m_MainFormWidth = 800;
            m_MainFormWindowState = FormWindowState.Normal;

            m_ShowObisCode = false;

            m_GridSortingDirection = "Ascending";
            m_GridSorting = "Code";


            // GlobalSettings.DarkGrey is converted to its HTML form, while the labels use the
            // named color Gainsboro.
            m_BackgroundColor = ColorTranslator.ToHtml(GlobalSettings.DarkGrey);
            m_ScreenTransparency = 88;
            m_LabelsColor = ColorTranslator.ToHtml(Color.Gainsboro);
            m_AboutBoxBackgroundImgPath = GlobalSettings.DefaultAboutBoxImgFileName;
            m_BackgroundImgPath = GlobalSettings.DefaultBackgroundImgFileName;
            m_IconPath = GlobalSettings.DefaultIconFileName;

            m_TempDatabasePath = "";

            m_UserSelectedParametersDirectory = "";
            m_UserSelectedParametersFile = "";
        }
    }
}
