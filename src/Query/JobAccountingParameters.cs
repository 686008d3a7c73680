/*
 * Holds filter values for a job accounting query; every member is nullable or a reference type, so
 * each can be left unset.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public class JobAccountingParameters
    {
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public CompanyT Company { get; set; }
        public Vendor Vendor { get; set; }
        public bool? Reconciled { get; set; }
        public string State { get; set; }
    }
}
