/*
 * A MeterObjectPassword is a named password tied to meter actions and to per-language name
 * descriptions. The password is held only in the form UTEncrypt.Encrypt produces. Password
 * encrypts on write and decrypts on each read, while PasswordEncrypted reads and writes that
 * stored form unchanged. The Add and Remove methods change this object's lists and then set or
 * clear the child's MeterObjectPassword back-reference.
 */
using System.Collections.Generic;
using Fenrinor.Infra;
using Fenrinor.GenericDatabase.Business;


namespace Fenrinor.MeterDatabase.Business
{
    public class MeterObjectPassword : SimpleDomainObject<int>
    {
        #region Private fields

        /// <summary>
        /// Holds the value produced by UTEncrypt.Encrypt, or whatever was last assigned through
        /// PasswordEncrypted.
        /// </summary>
        private string password;

        private string passwordName;

        private string uniprogParamCode;

        private IList<MeterAction> meterActions;

        private IList<MeterObjectPasswordDescription> passwordDescriptions;

        private MeterObjectPasswordDescription meterObjectPasswordDescription;

        #endregion

        /// <summary>
        /// This is a plain value set by callers; nothing in this class fills it from
        /// PasswordDescriptions.
        /// </summary>
        public virtual string PasswordNameTranslated { get; set; }

        /// <summary>
        /// This single reference is separate from the PasswordDescriptions list and is not kept in
        /// step with it.
        /// </summary>
        public virtual MeterObjectPasswordDescription MeterObjectPasswordDescription
        {
            get { return meterObjectPasswordDescription; }

            set { meterObjectPasswordDescription = value; }
        }

        public MeterObjectPassword(string password, string passwordName)
        {
            // The password is encrypted at construction, so the parameterless constructor stores
            // the encrypted form of an empty string.
            this.password = UTEncrypt.Encrypt(password);
            this.passwordName = passwordName;
            this.uniprogParamCode = string.Empty;
        }

        public MeterObjectPassword() : this(string.Empty, string.Empty)
        {
        }

        public virtual string PasswordName
        {
            get { return passwordName; }

            set { passwordName = value; }
        }

        public virtual string Password
        {
            // The value is decrypted on every read; this object does not cache the plain text.
            get { return UTEncrypt.Decrypt(password); }

            set {
                // A null value is turned into an encrypted empty string before it is stored.
                if (value != null)
                    password = UTEncrypt.Encrypt(value);
                else
                    password = UTEncrypt.Encrypt(string.Empty);
            }
        }

        public virtual string UniprogParamCode
        {
            get { return uniprogParamCode; }

            set { uniprogParamCode = value; }
        }

        public virtual IList<MeterAction> MeterActions
        {
            get
            {
                if(meterActions == null)
                    meterActions = new List<MeterAction>();

                return meterActions;
            }

            set { meterActions = value; }
        }

        public virtual IList<MeterObjectPasswordDescription> PasswordDescriptions
        {
            get
            {
                if(passwordDescriptions == null)
                    passwordDescriptions = new List<MeterObjectPasswordDescription>();

                return passwordDescriptions;
            }

            set { passwordDescriptions = value; }
        }

        /// <summary>
        /// This property skips encryption in both directions, so a value assigned here must already
        /// be in encrypted form for Password to decrypt it.
        /// </summary>
        public virtual string PasswordEncrypted
        {
            get { return password; }

            set { password = value; }
        }

        /// <summary>
        /// Appends the description without a duplicate check, then sets the back-reference; the
        /// description's setter finds itself already in the list and adds nothing more.
        /// </summary>
        public virtual void AddMeterObjectPasswordDescription(MeterObjectPasswordDescription mopd)
        {
            PasswordDescriptions.Add(mopd);
            mopd.MeterObjectPassword = this;
        }

        public virtual void RemoveMeterObjectPasswordDescription(MeterObjectPasswordDescription mopd)
        {
            PasswordDescriptions.Remove(mopd);
            mopd.MeterObjectPassword = null;
        }

        public virtual void AddMeteraction(MeterAction meterAction)
        {
            MeterActions.Add(meterAction);
            meterAction.MeterObjectPassword = this;
        }

        public virtual void RemoveMeterAction(MeterAction meterAction)
        {
            MeterActions.Remove(meterAction);
            meterAction.MeterObjectPassword = null;
        }

        /// <summary>
        /// Returns PasswordName as the display text.
        /// </summary>
        public override string ToString()
        {
            return PasswordName.ToString();
        }
    }
}
