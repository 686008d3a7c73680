/*
 * Contract that produces a 2D elevation image DTO from a job.
 */
using ALTENOR.Data.Business;
using ALTENOR.Query.Quote;

namespace ALTENOR.Services.Quote {
    public interface I2DElevationImageRenderer {
        Elevations2DDto Generate2DElevationImages(Job job);
    }
}
