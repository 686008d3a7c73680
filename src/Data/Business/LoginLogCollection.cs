/*
 * A list of login log entries tagged with one authentication id, which is stored separately and
 * not checked against the entries' own ids.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
    [Serializable]
    public class LoginLogCollection : List<LoginLog>
    {
        private Guid authenticationId;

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
    }
}
