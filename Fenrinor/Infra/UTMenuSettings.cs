/*
 * Describes a menu configuration serialized as XML under the MenuConfiguration root, where each
 * MenuItem maps its public fields to child elements such as Type, Name and Transformator.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Fenrinor.Infra
{
    [XmlRoot(ElementName="MenuConfiguration")]
    public class UTMenuItemSettings
    {
        [XmlIgnore]
        private List<MenuItem> m_menuItems = new List<MenuItem>();

        private const int MaximumMenuItemsAllowed = 30;

        /// <summary>
        /// Serialized as a MenuItems element that wraps one MenuItem element per entry.
        /// </summary>
        [XmlArray("MenuItems")]
        public List<MenuItem> MenuItems
        {
            get { return GetMaximumAllowedMenuItems(); }
            set { m_menuItems = value; }
        }

        private List<MenuItem> GetMaximumAllowedMenuItems()
        {
            List<MenuItem> menuItems = new List<MenuItem>();
            int nrOfMenuItemsToDisplay = System.Math.Min(MaximumMenuItemsAllowed, m_menuItems.Count);

            for (int i = 0; i < nrOfMenuItemsToDisplay; i++)
            {
                menuItems.Add(m_menuItems[i]);
            }

            return m_menuItems;
        }
        
	}

    /// <summary>
    /// Plain data object for one menu entry; XmlSerializer relies on the public parameterless
    /// constructor that the compiler supplies.
    /// </summary>
    public class MenuItem
    {
        [XmlElement(ElementName = "Type")]
        public MenuEntryKind MenuType;    

        [XmlElement(ElementName="Name")]
        public string MenuEntryName;  

        [XmlElement(ElementName="TranslationCode")]
        public string TranslationCode;  	

        [XmlElement(ElementName="FilenameEnd")]
        public string FilenameEnd;

        [XmlElement(ElementName="Extension")]
        public string FilenameExtension;

        [XmlElement(ElementName="Transformator")]
        public string XSLTransform;  	
    }    
}
