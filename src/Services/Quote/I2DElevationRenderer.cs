/*
 * Contract that produces 2D elevations for a job, with an overload that also takes a language
 * string.
 */
using ALTENOR.Data.Business;
using ALTENOR.Query.Quote;

namespace ALTENOR.Services.Quote {
    public interface I2DElevationRenderer {
        Elevations2DDto Generate2DElevations(Job job);
        Elevations2DDto Generate2DElevations(Job job, string language);
    }
}
