/*
 * Records one action a customer took on a bulk email, tied to both by id.
 */
using System;

namespace ALTENOR.Data.Email
{
    [Serializable]
    public class BulkEmailAction : IIdentifiable
    {
        public BulkEmailAction ()
        {
            Id = Guid.Empty;
            // Set to the current UTC time when the object is built.
            CreateDate = DateTime.UtcNow;
        }

        public Guid Id { get; set; }
        public DateTime CreateDate { get; set; }

        public Guid BulkEmailId { get; set; }
        public Guid CustomerId { get; set; }
        public BulkEmailActionType Action { get; set; }
        public string Description { get; set; }
    }
}
