/*
 * Describes a group of meter types with a base description, a default address and per-language
 * descriptions, and links it to its meter types and users. The active language comes from
 * SQLiteUnitOfWork on each read; the matching description is cached and looked up again once that
 * language changes, and Translation falls back to the base text.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;


namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)] 
    public class MeterTypeGroup : IEntity
    {

        /// <summary>
        /// Caches the description chosen for the last active language; it stays null while no
        /// description matches that language.
        /// </summary>
        private MeterTypeGroupDescription _activeMeterTypeGroupDescription;
        /// <summary>
        /// The collections start empty rather than null, so the FirstOrDefault calls below work on
        /// a group that has no loaded descriptions.
        /// </summary>
        public MeterTypeGroup()
        {
            this.MeterType = new HashSet<MeterType>();
            this.MeterTypeGroupDescription = new HashSet<MeterTypeGroupDescription>();
            this.UserXMeterTypeGroup = new HashSet<UserXMeterTypeGroup>();
        }

        public long mtgId { get; set; }
        public string mtgDescription { get; set; }
        public string mtgDefaultAddress { get; set; }

        public ICollection<MeterType> MeterType { get; set; }
        public ICollection<MeterTypeGroupDescription> MeterTypeGroupDescription { get; set; }
        public ICollection<UserXMeterTypeGroup> UserXMeterTypeGroup { get; set; }


        [NotMapped]
        public MeterTypeGroupDescription ActiveMeterTypeGroupDescription
        {
            get
            {
                string lang = SQLiteUnitOfWork.Instance.GetActiveLanguage();

                // A cached entry is reused only while its trimmed language equals the current one.
                // When no description matches, the cache stays null and the search repeats on
                // every read.
                if (_activeMeterTypeGroupDescription == null || _activeMeterTypeGroupDescription.mtgdLanguage.Trim() != lang)
                {
                    _activeMeterTypeGroupDescription = this.MeterTypeGroupDescription.FirstOrDefault(d => d.mtgdLanguage.Trim() == lang.Trim());
                }

                return _activeMeterTypeGroupDescription;
            }
            // A value set here is kept until a read finds that its language no longer equals the
            // active one.
            set
            {
                _activeMeterTypeGroupDescription = value;
            }

        }

        [NotMapped]
        public string Description
        {
            get
            {
                return mtgDescription;
            }
        }

        [NotMapped]
        public string Translation
        {
            get
            {
                // If no description exists for the active language, the base mtgDescription is
                // shown.
                return ActiveMeterTypeGroupDescription?.mtgdDescription ?? mtgDescription;
            }
            set
            {
                // When there is no active description the assigned value is discarded, and the
                // base mtgDescription stays unchanged.
                if (ActiveMeterTypeGroupDescription != null)
                {
                    ActiveMeterTypeGroupDescription.mtgdDescription = value;
                }
            }
        }

        public string GetDescription(string language)
        {
            // Only the stored language is trimmed, so the argument must be passed without padding.
            // A stored "de " matches "de", but the argument "de " matches nothing and the base
            // text is returned.
            var desc = this.MeterTypeGroupDescription.FirstOrDefault(d => d.mtgdLanguage.Trim() == language);

            if (desc == null)
            {
                return this.mtgDescription;
            }
            else
            {
                return desc.mtgdDescription;
            }

        }
    }
}
