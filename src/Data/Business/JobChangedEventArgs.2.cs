using System;
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Signature for handlers notified of a job property change.
    /// </summary>
    public delegate void JobChangedEventHandler(object sender, JobChangedEventArgs e);

    /// <summary>
    /// Derives from CancelEventArgs, so a handler can set Cancel to veto the change; the wrapped
    /// PropertyChangedEventArgs names the property involved.
    /// </summary>
    public class JobChangedEventArgs: CancelEventArgs
    {
        #region Fields

        private readonly PropertyChangedEventArgs eventArgs;
        private readonly Job job;

        #endregion

        #region Construction

        /// <summary>
        /// Arguments are stored as given, without null checks.
        /// </summary>
        public JobChangedEventArgs(Job job, PropertyChangedEventArgs eventArgs)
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
