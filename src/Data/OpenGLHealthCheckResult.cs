using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// Result of an OpenGL availability check.
    /// </summary>
    [Serializable]
    public class OpenGLHealthCheckResult
    {
        /// <summary>
        /// Indicates whether OpenGL appears to be available
        /// </summary>
        public bool IsAvailable { get; set; }

        /// <summary>
        /// Error message if OpenGL is not available or check failed
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Timestamp of when the check was performed
        /// </summary>
        public DateTime LastCheckTime { get; set; }

        /// <summary>
        /// Process name for debugging
        /// </summary>
        public string ProcessName { get; set; }

        /// <summary>
        /// Process session ID
        /// </summary>
        public int SessionId { get; set; }

        /// <summary>
        /// Whether the process is in an interactive session
        /// </summary>
        public bool IsUserInteractive { get; set; }

        /// <summary>
        /// Memory usage in bytes
        /// </summary>
        public long WorkingSetBytes { get; set; }

        /// <summary>
        /// Number of handles
        /// </summary>
        public int HandleCount { get; set; }

        /// <summary>
        /// Number of threads
        /// </summary>
        public int ThreadCount { get; set; }
    }
}
