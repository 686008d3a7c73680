/*
 * Contract that produces architectural sheets for a job, with an overload that also takes a
 * language string.
 */
using ALTENOR.Data.Business;
using ALTENOR.Query.Quote;

namespace ALTENOR.Services.Quote {
    public interface IArchitecturalSheetRenderer {
        ArchitecturalSheetsDto GenerateArchitecturalSheet(Job job);
        ArchitecturalSheetsDto GenerateArchitecturalSheet(Job job, string language);
    }
}
