/*
 * Describes the menu configuration that XmlSerializer reads and writes: a MenuConfiguration root
 * whose MenuItems array holds MenuItem entries, each mapping its public fields to named child
 * elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Shared.Infra
{
    [XmlRoot(ElementName = "MenuConfiguration")]
    public class UTMenuItemSettings
    {

        /// <summary>
        /// Maximum of 30 menu items are allowed
        /// </summary>
        private const int MaximumMenuItemsAllowed = 30;

        [XmlIgnore]
        private List<MenuItem> m_menuItems = new List<MenuItem>();

        [XmlArray("MenuItems")]
        public List<MenuItem> MenuItems
        {
            get { return GetMaximumAllowedMenuItems(); }
            // Assigning replaces the backing list outright; the list passed in is kept by
            // reference.
            set { m_menuItems = value; }
        }

        private List<MenuItem> GetMaximumAllowedMenuItems()
        {
            List<MenuItem> menuItemsResult = new List<MenuItem>();

            // Return the maximum allowed number of menu items (30 is allowed)
            int minMenuListCount = System.Math.Min(MaximumMenuItemsAllowed, m_menuItems.Count);
            for (int i = 0; i < minMenuListCount; i++)
            {
                menuItemsResult.Add(m_menuItems[i]);
            }

            return m_menuItems;
        }
    }

    public class MenuItem
    {
        /// <summary>
        /// XmlSerializer writes the enum as its member name, so renaming a MenuEntryKind member
        /// breaks files that already use the old name.
        /// </summary>
        [XmlElement(ElementName = "Type")]
        public MenuEntryKind MenuType;

        [XmlElement(ElementName = "Name")]
        public string MenuEntryName;

        [XmlElement(ElementName = "TranslationCode")]
        public string TranslationCode;

        [XmlElement(ElementName = "FilenameEnd")]
        public string FilenameEnd;

        [XmlElement(ElementName = "Extension")]
        public string FilenameExtension;

        /// <summary>
        /// The ElementName values, not the field names, fix the XML layout. Renaming a field such
        /// as this one, stored as Transformator, leaves existing files readable, but changing an
        /// ElementName does not.
        /// </summary>
        [XmlElement(ElementName = "Transformator")]
        public string XSLTransform;
    }
}
