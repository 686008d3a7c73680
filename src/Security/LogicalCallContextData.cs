/*
 * Serializable holder for a user name and password hash; implementing ILogicalThreadAffinative
 * lets it flow with the .NET logical call context across remoting calls when stored there.
 */
using System;
using System.Runtime.Remoting.Messaging;

namespace ALTENOR.Security
{
    [Serializable]
    public class LogicalCallContextData : ILogicalThreadAffinative
    {
        private string userName;
        private string passwordHash;

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public string PasswordHash
        {
            get { return passwordHash; }
            set { passwordHash = value; }
        }

        public LogicalCallContextData()
        {
        }
    }
}
