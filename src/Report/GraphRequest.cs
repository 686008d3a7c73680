/*
 * Serializable set of filter values for a graph query. Nullable members stay null when not given,
 * and ToString prints every value on one line.
 */
using System.ComponentModel;
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Report
{
    [Serializable]
    public class GraphRequest
    {
        public DateTime? MinimumDate { get; set; }
        public DateTime? MaximumDate { get; set; }
        public Guid? CompanyLogicalId { get; set; }
        public Guid? PersonnelLogicalId { get; set; }
        public Guid? CustomerLogicalId { get; set; }
        public bool? IsSales { get; set; }
        public LeadStatusRange LeadStatusRange { get; set; }
        public bool? IsHot { get; set; }
        public Timeframe Timeframe { get; set; }
        /// <summary>
        /// DefaultValue only informs serializers and designers and does not set the property.
        /// Timezone still starts at 0.0 because that is a double's default.
        /// </summary>
        [DefaultValue(0.0)]
        public double Timezone { get; set; }
        public IRequestData RequestData { get; set; }

        public override string ToString()
        {
            // string.Format prints null members as empty text. RequestData.GetType() throws
            // NullReferenceException when RequestData is null.
            return string.Format("GraphRequest - MinimumDate: {0}, MaximumDate: {1}, CompanyLogicalId: {2}, PersonnelLogicalId: {3}, CustomerLogicalId: {4}, IsSales: {5}," +
                " LeadStatusRange: {6}, IsHot: {7}, Timeframe: {8}, Timezone: {9}, RequestDataType: {10}", MinimumDate, MaximumDate, CompanyLogicalId, PersonnelLogicalId, CustomerLogicalId, IsSales, LeadStatusRange, IsHot, Timeframe, Timezone, RequestData.GetType());
        }
    }
}
