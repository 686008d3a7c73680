/*
 * Job lifecycle states in rising numeric order from None (0) through Inactive (170). Most use
 * tens, while values such as 11, 29, 32, 63 and 96 to 98 sit in gaps between them.
 */
using System.ComponentModel;
namespace ALTENOR.Data.Business
{
    public enum JobStatus
    {
        None = 0,

        NewSaved = 5,

        NewCustom = 10,

        NewCd = 11,

        QuoteError = 29,

        Quoted = 30,

        /// <summary>
        /// The only member with a Description attribute.
        /// </summary>
        [Description("Waiting for acceptance")] WaitingForAcceptance =32,

        ApprovalPrep = 50,

        ApprovalSent = 60,

        RevisedApprovalSent = 63,

        DetailingPrep = 70,

        Detailing = 80,

        SentToEngineering = 90,

        SentToCustomer = 95,

        OnHold = 96,

        PermitHold = 97,

        ReleasePermitHold = 98,

        SentToVendor = 100,

        SentDeliveryConfirmation = 110,

        InFabrication = 120,

        Complete = 150,

        Lost = 160,

        Inactive = 170
    }
}
