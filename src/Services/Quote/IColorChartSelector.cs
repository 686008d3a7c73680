/*
 * Picks a CommonTags color chart tag for a given job.
 */
using ALTENOR.Data.Business;

namespace ALTENOR.Services.Quote {
    public interface IColorChartSelector {
        CommonTags SelectColorChartTag(Job job);
    }
}
