/*
 * Contract that produces a DTO of 3D views for a job.
 */
using ALTENOR.Data.Business;
using ALTENOR.Query.Quote;

namespace ALTENOR.Services.Quote {
    public interface I3DViewRenderer {
        Views3DDto Generate3DViews(Job job);
    }
}
