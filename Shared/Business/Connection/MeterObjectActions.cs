/*
 * Holds the action, access type and password used for one meter object operation; only the
 * password can change after construction, and reading it never yields null.
 */
using Shared.Infra;
using Shared.Infra.SessionFile;

namespace Shared.Business.Connection
{
    public class MeterObjectActions
    {
        private string m_Password;

        public MeterObjectActions(UTEnums.MoActions action, UTEnums.MoAccessTypes at, string password)
        {
            Action = action;
            m_Password = password;
            AccessType = at;
            
        }        

        public UTEnums.MoActions Action { get; }

        public string Password
        {
            get
            {
                // A null or empty stored password both read back as an empty string.
                if (!string.IsNullOrEmpty(m_Password))
                {
                    return m_Password;
                }                
                return string.Empty;
            }
            set => m_Password = value;
        }

        public UTEnums.MoAccessTypes AccessType { get; }
    }
}
