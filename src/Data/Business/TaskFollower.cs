/*
 * Serializable record of one follower: its own Id plus the person's logical identifier and full
 * name, all freely settable with no checks.
 */
using System; 

namespace ALTENOR.Data.Business {    

	[Serializable]
	public class TaskFollower : IIdentifiable {
	
		#region Identity Roles
		private Guid id;
		public Guid Id {
			get { return id; }
			set { id = value; }
		} 		
		#endregion Identity Roles
		private Guid personLogicalId;
		public Guid PersonLogicalId {
			get { return personLogicalId; }
			set { personLogicalId = value; }
		} 		
		private string personFullName;
		public string PersonFullName {
			get { return personFullName; }
			set { personFullName = value; }
		}
	}
}
