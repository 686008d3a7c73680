using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Services;

namespace ALTENOR.Tests
{
    /// <summary>
    /// Jobs as the quoting client builds them through BuildingManagerService: a 40' x 60' x 14' gable
    /// main building and 20' wide lean-tos.
    /// </summary>
    internal static class TestJobs
    {
        /// <summary>A job with a main building.</summary>
        public static Job WithMain(out JobBuilding main)
        {
            Job job = new Job();
            main = new BuildingManagerService().CreateBuilding(job, null, BuildingRelationshipType.Main);
            return job;
        }

        /// <summary>A job with a main building and a lean-to on its front wall.</summary>
        public static Job WithFrontLeanTo(out JobBuilding main, out JobBuilding leanTo)
        {
            Job job = WithMain(out main);
            leanTo = new BuildingManagerService().CreateLeanTo(job, main, Side.Front);
            return job;
        }

        /// <summary>
        /// A job with a main building and lean-tos on its front and left walls, wrapped at the
        /// front-left corner.
        /// </summary>
        public static Job WithWrappedCorner(out JobBuilding main, out JobBuilding front, out JobBuilding left)
        {
            Job job = WithFrontLeanTo(out main, out front);
            left = new BuildingManagerService().CreateLeanTo(job, main, Side.Left);
            main.Building.WrappedCorners = WrappedCorners.FswLew;
            return job;
        }
    }
}
