/*
 * Holds a set of optional filter and sort criteria, including names, identifiers, date ranges and
 * status flags, as plain settable properties with no logic. The nullable members can express "not
 * set" separately from a false or default value.
 */
using System;

namespace ALTENOR.Data.Business
{
   [Serializable]
   public class TaskQuery
   {
      public string Name { get; set; }
      public Guid AuthorLogicalId { get; set; }
      public Guid AuthorEmployerLogicalId { get; set; }
      public Guid TargetLogicalId { get; set; }
      /// <summary>
      /// Null is a third state, distinct from false.
      /// </summary>
      public bool? TargetLogicalIdDoesNotMatch { get; set; }
      public bool ExcludeApproved { get; set; }
      public LeadStatusRange LeadStatusRange { get; set; }
      public bool AdminOnly { get; set; }
      public bool Assigned { get; set; }
      public DateTime? StartDate { get; set; }
      public DateTime? EndDate { get; set; }
      public DateTime? SortStartDate { get; set; }
      public DateTime? SortEndDate { get; set; }
      public bool? HasTargetDate { get; set; }
      public bool? Complete { get; set; }
      public bool IncludeNotes { get; set; }
   }
}
