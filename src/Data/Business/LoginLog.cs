/*
 * Records login activity for an authentication id and address: who logged in, the first and last
 * login times and how many logins were counted. It is a plain serializable holder with no checks;
 * the two-argument constructor fills only the authentication id and address, leaving both times at
 * DateTime's default and the count at zero.
 */
using System;

namespace ALTENOR.Data.Business
{
    [Serializable]
    public class LoginLog
    {
        private Guid authenticationId;
        private DateTime firstLogin;
        private DateTime lastLogin;
        /// <summary>
        /// Strings start empty rather than null, unless a constructor or setter assigns null.
        /// </summary>
        private string userName = string.Empty;
        private string ipAddress = string.Empty;
        private int countLogins = 0;

        public LoginLog() { }
        public LoginLog(Guid authenticationId, string ipAddress)
        {
            this.authenticationId = authenticationId;
            this.ipAddress = ipAddress;
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }
        public Guid AuthenticationId
        {
            get
            {
                return authenticationId;
            }
            set
            {
                authenticationId = value;
            }
        }
        public string IpAddress
        {
            get
            {
                return ipAddress;
            }
            set
            {
                ipAddress = value;
            }
        }
        public DateTime FirstLogin
        {
            get
            {
                return firstLogin;
            }
            set
            {
                firstLogin = value;
            }
        }
        public DateTime LastLogin
        {
            get
            {
                return lastLogin;
            }
            set
            {
                lastLogin = value;
            }
        }
        public int CountLogins
        {
            get
            {
                return countLogins;
            }
            set
            {
                countLogins = value;
            }
        }
    }
}
