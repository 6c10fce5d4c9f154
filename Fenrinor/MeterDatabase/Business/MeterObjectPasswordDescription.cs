/*
 * A MeterObjectPasswordDescription holds the password name in one language for a
 * MeterObjectPassword. Assigning MeterObjectPassword also adds this object to that password's
 * PasswordDescriptions list when it is absent. As a result, AddMeterObjectPasswordDescription and
 * a direct assignment both end with exactly one entry. Assigning null only clears the reference.
 */
using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business
{
    public class MeterObjectPasswordDescription : SimpleDomainObject<int>
    {
        #region Private Fields

        private string passwordName;

        private string language;

        private MeterObjectPassword meterObjectPassword;

        #endregion

        public MeterObjectPasswordDescription()
            : this(string.Empty, string.Empty, null)
        {
        }

        /// <summary>
        /// The arguments come in the order name, language, owner. The owner is stored without
        /// adding this object to its list.
        /// </summary>
        public MeterObjectPasswordDescription(string passwordName, string language, MeterObjectPassword meterObjectPassword)
        {
            this.meterObjectPassword = meterObjectPassword;
            this.passwordName = passwordName;
            this.language = language;
        }

        public virtual string Language
        {
            get { return language; }

            set { language = value; }
        }

        public virtual string PasswordName
        {
            get { return passwordName; }

            set { passwordName = value; }
        }

        public virtual MeterObjectPassword MeterObjectPassword
        {
            get { return meterObjectPassword; }

            set
            {
                meterObjectPassword = value;

                if ((meterObjectPassword != null) && (!meterObjectPassword.PasswordDescriptions.Contains(this)))
                    meterObjectPassword.PasswordDescriptions.Add(this);
            }
        }
    }
}
