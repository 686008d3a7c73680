/*
 * Carries the job and the available door models to every validator during one validation pass.
 */
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Validation
{
    public class ValidationContext
    {
        private Job job;
        private List<DoorModel> doorModels;

        /// <summary>
        /// Both references are stored exactly as passed, with no null checks, and are exposed
        /// through read-only properties.
        /// </summary>
        public ValidationContext(Job job, List<DoorModel> doorModels)
        {
            this.job = job;
            this.doorModels = doorModels;
        }

        public Job Job
        {
            get { return job; }
        }

        public List<DoorModel> DoorModels
        {
            get { return doorModels; }
        }
    }
}
