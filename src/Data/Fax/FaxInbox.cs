/*
 * Links a fax inbox account to a file node, with a status and description; a new inbox is Active
 * with a UTC creation time.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Fax
{
    [Serializable]
    public class FaxInbox : IIdentifiable
    {
        public FaxInbox()
        {
            Id = Guid.Empty;
            CreateDate = DateTime.UtcNow;
            Status = StatusType.Active;
            Description = string.Empty;
        }

        public Guid Id { get; set; }

        public DateTime? CreateDate { get; set; }
        public Guid FaxInboxAccountId { get; set; }

        public Guid FileNodeId { get; set; }
        public StatusType Status { get; set; }
        public string Description { get; set; }

        private FileNode fileNode;

        public FileNode FileNode
        {
            get { return fileNode; }
            // The value must not be null, since its Id and Name are read at once; setting
            // FileNodeId directly does not change the stored node, so the two can differ.
            set
            {
                fileNode = value;

                FileNodeId = fileNode.Id;
                FileNodeName = fileNode.Name;
            }
        }

        // Calculated
        public string CompanyName { get; set; }
        public string FaxInboxAccountDescription { get; set; }
        public string FileNodeName { get; set; }
    }
}
