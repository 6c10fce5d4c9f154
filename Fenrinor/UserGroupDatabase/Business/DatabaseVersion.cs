/*
 * Stores a pair of version strings, content and structure, on a domain object keyed by int. The
 * two-argument constructor takes the content version first and the structure version second. The
 * parameterless constructor sets both to empty strings.
 */
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.UserGroupDatabase.Business
{
    public class DatabaseVersion : SimpleDomainObject<int>
    {
        private string contentVersion;
        private string structureVersion;

        public DatabaseVersion() : this(string.Empty, string.Empty) { }

        public DatabaseVersion(string contentVersion, string structureVersion)
        {
            this.structureVersion = structureVersion;
            this.contentVersion = contentVersion;
        }

        public virtual string StructureVersion
        {
            get { return this.structureVersion; }
            set { this.structureVersion = value; }
        }

        public virtual string ContentVersion
        {
            get { return this.contentVersion; }
            set { this.contentVersion = value; }
        }
    }
}
