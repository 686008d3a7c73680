/*
 * Bundles the filters for an email lookup: sender, recipient and parent ids, a text query, a
 * single-result flag, a sent-date window, a host list and a queue-status flag. The five-argument
 * constructor sets only the first five of these. The window, the hosts and the queue flag stay at
 * their null or false defaults until set through properties. ToString renders every member into
 * one line of text.
 */
namespace ALTENOR.Query {
    using System;
    using System.Collections.Generic;

    [Serializable()]
    public class EmailParameters {
        private Guid? fromId = null;
        private Guid? toId = null;
        private Guid? parentId = null;
        private string query = null;
        /// <summary>
        /// Defaults to false. The five-argument constructor sets it from its last argument.
        /// </summary>
        private bool singleResult = false;
        /// <summary>
        /// The start and end of the sent-date window are separate nullables, and nothing here
        /// checks their order.
        /// </summary>
        private DateTime? sentStartDate = null;
        private DateTime? sentEndDate = null;
        /// <summary>
        /// Starts null rather than as an empty list. The setter stores the caller's list reference,
        /// so later changes to that list show through this object.
        /// </summary>
        private List<string> hosts = null;
        private bool includeQueueStatus = false;

        public EmailParameters() {
        }

        /// <summary>
        /// Takes its arguments in the order fromId, toId, parentId, query, singleResult. The
        /// sent-date window, Hosts and IncludeQueueStatus must be set afterwards.
        /// </summary>
        public EmailParameters(Guid? fromId, Guid? toId, Guid? parentId, string query, bool singleResult) {
            this.fromId = fromId;
            this.toId = toId;
            this.parentId = parentId;
            this.query = query;
            this.singleResult = singleResult;
        }

        public Guid? FromId {
            get {
                return this.fromId;
            }
            set {
                this.fromId = value;
            }
        }

        public Guid? ToId {
            get {
                return this.toId;
            }
            set {
                this.toId = value;
            }
        }

        public Guid? ParentId {
            get {
                return this.parentId;
            }
            set {
                this.parentId = value;
            }
        }

        public string Query {
            get {
                return this.query;
            }
            set {
                this.query = value;
            }
        }

        public bool SingleResult {
            get {
                return this.singleResult;
            }
            set {
                this.singleResult = value;
            }
        }

        public DateTime? SentStartDate {
            get {
                return this.sentStartDate;
            }
            set {
                this.sentStartDate = value;
            }
        }

        public DateTime? SentEndDate {
            get {
                return this.sentEndDate;
            }
            set {
                this.sentEndDate = value;
            }
        }

        public List<string> Hosts {
            get {
                return this.hosts;
            }
            set {
                this.hosts = value;
            }
        }

        public bool IncludeQueueStatus {
            get {
                return this.includeQueueStatus;
            }
            set {
                this.includeQueueStatus = value;
            }
        }

        /// <summary>
        /// Members are listed starting with parentId, which is not the constructor's order. A null
        /// member formats as empty text, so an unset toId prints as "toId = ,". Hosts contributes
        /// the list object's own ToString text, not the host names.
        /// </summary>
        public override string ToString() {
            return string.Format("parentId = {0}, toId = {1}, fromId = {2}, query = {3}, singleResult = {4}, sentStartDate = {5}, sentEndDate = {6}, hosts = {7}, includeQueueStatus = {8}", this.parentId, this.toId, this.fromId, this.query, this.singleResult, this.sentStartDate, this.sentEndDate, this.hosts, this.includeQueueStatus);
        }
    }
}
