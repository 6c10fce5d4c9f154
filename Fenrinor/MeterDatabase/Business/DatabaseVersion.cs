/*
 * Domain object, built on SimpleDomainObject<int>, that holds a content version and a structure
 * version as plain strings with public get and set.
 */
using System;

using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.MeterDatabase.Business
{
    public class DatabaseVersion : SimpleDomainObject<int>
    {
        private String contentVersion;
        private String structureVersion;

        /// <summary>
        /// Chains with two empty strings, so both versions start empty rather than null.
        /// </summary>
        public DatabaseVersion()
            : this(String.Empty, String.Empty)
        {
        }

        public DatabaseVersion(String contentVersion, String structureVersion)
        {
            this.structureVersion = structureVersion;
            this.contentVersion = contentVersion;
        }

        public virtual String StructureVersion
        {
            get { return structureVersion; }
            set { structureVersion = value; }
        }

        public virtual String ContentVersion
        {
            get { return contentVersion; }
            set { contentVersion = value; }
        }
    }
}
