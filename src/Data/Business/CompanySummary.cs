/*
 * A lightweight company row holding its ids, an optional parent id, a code and a name, with a
 * readable ToString for diagnostics.
 */
using System;
namespace ALTENOR.Data.Business {
	[Serializable]
	public class CompanySummary : IComparable<CompanySummary> {
		private Guid id = Guid.Empty;
		private Guid logicalId = Guid.Empty;
		private Guid? parentId = null;
		private string code = string.Empty;
		private string name = string.Empty;
		public Guid Id {
			get { return id; }
			set { id = value; }
		}
		public Guid LogicalId {
			get { return logicalId; }
			set { logicalId = value; }
		}
		public Guid? ParentId {
			get { return parentId; }
			set { parentId = value; }
		}
		public string Code {
			get { return code; }
			set { code = value; }
		}
		public string Name {
			get { return name; }
			set { name = value; }
		}
		public override string ToString() {
			return string.Format("{0} id = {1}, logicalId = {2}, code = {3}, name = {4}", this.GetType().Name, id, logicalId, code, name);
		}
		#region IComparable<CompanySummary> Members
		/// <summary>
		/// Orders by name, ignoring case, using the current culture. The other summary must be
		/// non-null, because its name field is read directly.
		/// </summary>
		public int CompareTo(CompanySummary other) {
			return string.Compare(name, other.name, true);
		}
		#endregion
	}
}
