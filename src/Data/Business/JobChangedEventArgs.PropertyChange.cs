using System;
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Signature for handlers notified of a job property change.
    /// </summary>
    public delegate void JobChangedEventHandler(object sender, JobChangedEventArgs e);

    /// <summary>
    /// The other part of JobChangedEventArgs; the wrapped PropertyChangedEventArgs names the
    /// property involved.
    /// </summary>
    public partial class JobChangedEventArgs
    {
        #region Fields

        private readonly PropertyChangedEventArgs eventArgs;
        private readonly Job job;

        #endregion

        #region Construction

        /// <summary>
        /// Arguments are stored as given, without null checks. The job is both the old and the
        /// new value.
        /// </summary>
        public JobChangedEventArgs(Job job, PropertyChangedEventArgs eventArgs) : base(job, job)
        {
            this.job = job;
            this.eventArgs = eventArgs;
        }
        #endregion

        #region Properties
        public Job Job { get { return job; } }
        public PropertyChangedEventArgs EventArgs { get { return eventArgs; } }
        #endregion
    }
}
