/*
 * Choices for tasks on reassignment, with display text; None is described as "No tasks".
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    public enum TaskReassignType
    {
        [Description("No tasks")]None = 0,
        [Description("All incomplete tasks")]All = 10,
        [Description("Only future tasks")]Future = 20,
        [Description("Set all tasks to completed")]Complete = 30
    }
}
