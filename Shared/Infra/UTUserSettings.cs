/*
 * Keeps one user's preferences in a nested Settings object, read from and written to
 * GlobalSettings.UTUserSettingsFullPath through UTSerializer. Simple properties forward straight
 * to that object. Connection, meter, password and selected-parameter values live in keyed lists
 * that the Get methods search and the AddOrUpdate methods change in memory only. Nothing reaches
 * disk until Save, except SetLastConnectionStack, which saves at once. Passwords are tied to the
 * current Windows account by adding the account name before encryption and checking it after
 * decryption.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static Shared.Infra.UTUserSettings.Settings;

namespace Shared.Infra
{
    public class UTUserSettings
    {
        #region Properties

        const string Separator = "_";
        /// <summary>
        /// Replaced wholesale by Load. It is null when the existing file does not yield a Settings
        /// object, which the Get methods handle by reloading.
        /// </summary>
        Settings m_Settings;

        public string CurrentLanguage { get { return m_Settings.CurrentLanguage; } set { m_Settings.CurrentLanguage = value; } }
        public SortingType Sorting { get { return m_Settings.Sorting; } set { m_Settings.Sorting = value; } }
        public string GridSorting { get { return m_Settings.GridSorting; } set { m_Settings.GridSorting = value; } }
        public string GridSortingDirection { get { return m_Settings.GridSortingDirection; } set { m_Settings.GridSortingDirection = value; } }
        public decimal BlockSize { get { return m_Settings.BlockSize; } set { m_Settings.BlockSize = value; } }
        public int MainFormWidth { get { return m_Settings.MainFormWidth; } set { m_Settings.MainFormWidth = value; } }
        public int MainFormHeight { get { return m_Settings.MainFormHeight; } set { m_Settings.MainFormHeight = value; } }
        public FormWindowState MainFormWindowState { get { return m_Settings.MainFormWindowState; } set { m_Settings.MainFormWindowState = value; } }
        public bool ShowObisCode { get { return m_Settings.ShowObisCode; } set { m_Settings.ShowObisCode = value; } }
        public string TempDatabasePath { get { return m_Settings.TempDatabasePath; } set { m_Settings.TempDatabasePath = value; } }
        #endregion

        #region Constructor

        public UTUserSettings()
        {
            // Reads the file at construction, so the properties are usable right away; a missing
            // file gives defaults.
            Load();
        }

        #endregion

        #region Public methods

        public void Load()
        {
            string path = GlobalSettings.UTUserSettingsFullPath;
            if (!File.Exists(path))
            {
                m_Settings = new Settings();
                return;
            }

            // UTSerializer.Load returns null for a missing file, and the as cast gives null for
            // any other type.
            m_Settings = UTSerializer.Load(path, typeof(Settings)) as Settings;
        }

        public void Save()
        {
            UTSerializer.Save(GlobalSettings.UTUserSettingsFullPath, m_Settings);
        }

        public void Reset()
        {
            // Rereads the file, dropping in-memory changes that were not yet saved.
            Load();
        }

        public string GetConnectionProperty(long connectionLayerId, string key)
        {
            if (m_Settings == null)
            {
                Load();
            }

            // Both the layer id and the key must match, and the first match wins. A missing entry,
            // or settings that are still null, gives null.
            UserProperty prop = m_Settings?.UserConnectionSettings.FirstOrDefault(p => p.Clid == connectionLayerId && p.Key == key);

            return prop is null ? null : prop.Value;
        }

        /// <summary>
        /// Changes memory only, so call Save to persist. It requires m_Settings to be loaded,
        /// because there is no reload step here.
        /// </summary>
        public void AddOrUpdateConnectionProperty(long connectionLayerId, string name, string value)
        {
            UserProperty prop = m_Settings.UserConnectionSettings.FirstOrDefault(p => p.Clid == connectionLayerId && p.Key == name);
            if (prop == null)
                m_Settings.UserConnectionSettings.Add(new UserProperty { Clid = connectionLayerId, Key = name, Value = value });
            else
                prop.Value = value;
        }

        public string GetMeterProperty( string key)
        {
            if (m_Settings == null)
            {
                Load();
            }

            UserMeterProperty prop = m_Settings?.UserMeterSettings.FirstOrDefault(p => p.Key == key);

            return prop is null ? null : prop.Value;
        }

        public void AddOrUpdateMeterProperty( string key, string value)
        {
            UserMeterProperty prop = m_Settings.UserMeterSettings.FirstOrDefault(p => p.Key == key);
            if (prop == null)
                m_Settings.UserMeterSettings.Add(new UserMeterProperty { Key = key, Value = value });
            else
                prop.Value = value;
        }

        public Dictionary<string, string> GetMeterPasswordProperty( string key)
        {
            if (m_Settings == null)
            {
                Load();
            }

            // Starts empty so that an unknown key returns an empty dictionary, not null.
            Dictionary<string, string> respValue = new Dictionary<string, string>();

            UserMeterPasswordProperty prop = m_Settings?.UserMeterPasswordSettings.FirstOrDefault(p => p.Key == key);

            if (prop != null)
            {
                // The stored value is a JSON object mapping names to encrypted strings.
                respValue = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(prop.Value);
            }

            var identityName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;

            // Keys are copied with ToList so entries can be overwritten while looping.
            foreach (var k in respValue.Keys.ToList())
            {
                var password = UTEncrypt.Decrypt(respValue[k]);
                // A value saved under another Windows account fails the prefix check and comes
                // back as an empty string, so the key stays present but carries no password.
                if (password.StartsWith($"{identityName}{Separator}"))
                {
                    respValue[k] = password.Substring(identityName.Length + Separator.Length);
                }
                else
                {
                    respValue[k] = string.Empty;
                }
            }
            return respValue;

        }

        /// <summary>
        /// Encrypts the values in the caller's dictionary in place, so afterwards that dictionary
        /// holds ciphertext rather than the passwords passed in.
        /// </summary>
        public void AddOrUpdateMeterPasswordProperty( string key,  Dictionary<string, string> values)
        {
            UserMeterPasswordProperty prop = m_Settings.UserMeterPasswordSettings.FirstOrDefault(p => p.Key == key);

            var identityName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;

            foreach (var k in values.Keys.ToList())
            {
                var password = values[k];
                // The account prefix added here is the one GetMeterPasswordProperty checks and
                // strips.
                var value = UTEncrypt.Encrypt($"{identityName}{Separator}{password}");
                values[k] = value;
            }

            var settingsValue = Newtonsoft.Json.JsonConvert.SerializeObject(values);

            // A new key is appended. An existing key has its whole JSON replaced, so names left
            // out of values are dropped for that key.
            if (prop == null)
            {
                m_Settings.UserMeterPasswordSettings.Add(new UserMeterPasswordProperty { Key = key, Value = settingsValue });
            }
            else
                prop.Value = settingsValue;
        }

        public (string, List<string>) GetMeterSelectedParameterProperty( string key)
        {
            if (m_Settings == null)
            {
                Load();
            }

            string file = string.Empty;
            List<string> list = new List<string>();

            UserMeterSelectedParameterProperty prop = m_Settings?.UserMeterSelectedParameterSettings.FirstOrDefault(p => p.Key == key);
            // An unknown key gives an empty file name and an empty list, never null.
            if (prop is null)
                return (file, list);

            file = prop.File;
            // A stored JSON null, which SerializeObject writes for a null list, comes back as an
            // empty list.
            list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(prop.Value) ?? new List<string>();

            return (file, list);
        }

        public void AddOrUpdateMeterSelectedParameterProperty( string key,  string file, List<string> values)
        {
            UserMeterSelectedParameterProperty prop = m_Settings.UserMeterSelectedParameterSettings.FirstOrDefault(p => p.Key == key);
            var settingsValue = Newtonsoft.Json.JsonConvert.SerializeObject(values);
            if (prop == null)
                m_Settings.UserMeterSelectedParameterSettings.Add(new UserMeterSelectedParameterProperty { Key = key, File = file, Value = settingsValue });
            else
            {
                prop.File = file;
                prop.Value = settingsValue;
            }
        }

        public long GetLastConnectionStack()
        {
            // This is 0, the default for long, until a stack id has been set.
            return m_Settings.LastConnectionStack;
        }

        public void SetLastConnectionStack( long connectionStackId)
        {
            m_Settings.LastConnectionStack = connectionStackId;
            // Saving here writes the whole settings object, including any other changes not yet
            // saved.
            Save();
        }
        #endregion

        #region Nested types

        /// <summary>
        /// Serialized as a whole by UTSerializer. XmlSerializer runs the parameterless constructor
        /// first, so values absent from the file keep the defaults set there.
        /// </summary>
        public class Settings
        {
            #region Properties

            public string CurrentLanguage { get; set; }
            public SortingType Sorting { get; set; }
            public string GridSortingDirection { get; set; }
            public string GridSorting { get; set; }
            public decimal BlockSize { get; set; }
            public int MainFormWidth { get; set; }
            public int MainFormHeight { get; set; }
            public FormWindowState MainFormWindowState { get; set; }
            public bool ShowObisCode { get; set; }
            public string TempDatabasePath { get; set; }
            #endregion

            #region Constructor
            public Settings()
            {
                CurrentLanguage = string.Empty;
                Sorting = SortingType.Alphabet;
                BlockSize = 8;
                MainFormHeight = 600;
                MainFormWidth = 800;
                MainFormWindowState = FormWindowState.Normal;
                ShowObisCode = false;
                GridSortingDirection = System.ComponentModel.ListSortDirection.Ascending.ToString();
                GridSorting = "Code";
                TempDatabasePath = string.Empty;
                // The lists start empty, not null, so the lookups above can run on a freshly
                // created Settings.
                UserConnectionSettings = new List<UserProperty>();
                UserMeterSettings = new List<UserMeterProperty>();
                UserMeterPasswordSettings = new List<UserMeterPasswordProperty>();
                UserMeterSelectedParameterSettings = new List<UserMeterSelectedParameterProperty>();
            }
            #endregion

            public long LastConnectionStack { get; set; }
            
            public List<UserProperty> UserConnectionSettings
            { get; set; }

            public List<UserMeterProperty> UserMeterSettings
            { get; set; }

            public List<UserMeterPasswordProperty> UserMeterPasswordSettings
            { get; set; }

            public List<UserMeterSelectedParameterProperty> UserMeterSelectedParameterSettings
            { get; set; }

            /// <summary>
            /// Clid holds the connectionLayerId given to the connection methods; Key and Value are
            /// the pair stored for it.
            /// </summary>
            public class UserProperty
            {
                public long Clid { get; set; }
                public string Key { get; set; }
                public string Value { get; set; }
            }

            public class UserMeterProperty
            {
                public string Key { get; set; }
                public string Value { get; set; }
            }
                        
            /// <summary>
            /// Value holds the JSON dictionary of encrypted passwords written by
            /// AddOrUpdateMeterPasswordProperty.
            /// </summary>
            public class UserMeterPasswordProperty
            {
                public string Key { get; set; }
                public string Value { get; set; }
            }

            /// <summary>
            /// File is kept beside Value, which holds the selected parameter list as JSON.
            /// </summary>
            public class UserMeterSelectedParameterProperty
            {
                public string Key { get; set; }
                public string File { get; set; }
                public string Value { get; set; }
            }
        }

        /// <summary>
        /// UTSettings casts its own SortingType to this one by number, so these members must keep
        /// Alphabet at 0 and Category at 1.
        /// </summary>
        public enum SortingType
        {
            Alphabet,
            Category
        }
        #endregion
    }
}
