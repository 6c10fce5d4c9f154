/*
 * Holds the action, access type and password used to perform a meter object action. Only the
 * password can change after construction. Reading the password never yields null, because a null
 * or empty password is returned as an empty string.
 */
using Fenrinor.Infra.UTEnums;

namespace Fenrinor.Business.Connection
{
    public class MeterObjectActions
    {
        private MoActions action;
        private MoAccessTypes accessType;
        private string password;

        public MeterObjectActions(MoActions action, MoAccessTypes at, string password)
        {
            this.action = action;
            this.password = password;
            accessType = at;
        }

        public MoActions Action { get { return action; } }
        public string Password { 

            get
            {
                var result = string.Empty;
                if (!string.IsNullOrEmpty(password))
                {
                    result = password;
                }

                return result;
            }
            set
            {
                password = value;
            }
        }
        public MoAccessTypes AccessType { get { return accessType; } }
    }
}
