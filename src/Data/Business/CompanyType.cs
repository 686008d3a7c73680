/*
 * Company kinds stepping by ten, with None as the zero default.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    public enum CompanyType
    {
        None = 0,
        [Description("ICON")]ICON = 10,
        Dealer = 20,
        PrivateLabel = 30
    }
}
