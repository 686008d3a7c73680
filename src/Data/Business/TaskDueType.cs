/*
 * Serializable due-date filters over customers' tasks, each with display text. None shows as
 * "Any", and values jump from 40 to 70.
 */
using System;
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    [Serializable]
    public enum TaskDueType
    {
        [Description("Any")]None = 0,

        [Description("Customers with no tasks")]NoTasks = 10,

        [Description("Customers with tasks")]HasTasks = 20,

        [Description("Past due over 30 days")]PastDue30 = 30,

        [Description("Past due tasks")]PastDue = 40,

        [Description("Today or later")]Future = 70,

        [Description("More than 30 days")]Future30 = 80
    }
}
