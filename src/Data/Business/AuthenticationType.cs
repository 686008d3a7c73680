/*
 * Login methods: None is the zero default, then SQL, LDAP and ActiveDirectory by tens.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    public enum AuthenticationType
    {
        None = 0,
        [Description("SQL")]SQL = 10,
        [Description("LDAP")]LDAP = 20,
        [Description("ActiveDirectory")]ActiveDirectory = 30
    }
}
