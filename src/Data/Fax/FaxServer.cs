/*
 * Describes one fax server: its path, status queue name, directory and whether it is enabled.
 */
using System;

namespace ALTENOR.Data.Fax
{
    [Serializable]
    public class FaxServer : IIdentifiable
    {
        public FaxServer() { }

        public Guid Id { get; set; }

        public string ServerPath { get; set; }

        public string MsmqFaxStatusQueue { get; set; }

        public string Directory { get; set; }

        public bool Enabled { get; set; }
    }
}
