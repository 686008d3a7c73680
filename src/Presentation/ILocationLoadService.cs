/*
 * Contract for getting a job's location loads through a business server, with an optional owner
 * window.
 */
using ALTENOR.Data.Business;
using ALTENOR.Query;
using System.Windows.Forms;

namespace ALTENOR.Presentation
{
    public interface ILocationLoadService
    {
        LocationLoadResponse GetJobLoads(Job job, IBusinessServer businessServer, IWin32Window owner = null);
    }
}
