/*
 * Tags a field with a JobBoardStatusCategory; the usage attribute allows it only on fields, where
 * reflection can read Category back.
 */
namespace ALTENOR.Data.Business
{
    using System;

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class JobBoardStatusCategoryAttribute : Attribute
    {
        public JobBoardStatusCategory Category { get; }

        public JobBoardStatusCategoryAttribute(JobBoardStatusCategory category)
        {
            Category = category;
        }
    }
}
