/*
 * Points to a checked item by type and index, optionally nested under a parent target through a
 * named child property. There are no setters, so a target's fields stay as the constructor set
 * them.
 */
using System;

namespace ALTENOR.Validation {
	[Serializable]
	public class ValidationTarget {
		#region members

		ValidationTarget parent;
		string parentChildProperty;
		ValidationTargetType type;
		/// <summary>
		/// Stays 0 in every constructor that takes no index.
		/// </summary>
		int index;

		#endregion

		#region constructors

		public ValidationTarget(ValidationTarget parent, string parentChildProperty,
			ValidationTargetType type, int index) {
			this.parent = parent;
			this.parentChildProperty = parentChildProperty;
			this.type = type;
			this.index = index;
		}

		/// <summary>
		/// Leaves index at its default 0.
		/// </summary>
		public ValidationTarget(ValidationTarget parent, string parentChildProperty,
			ValidationTargetType type) {
			this.parent = parent;
			this.parentChildProperty = parentChildProperty; this.type = type;
		}

		/// <summary>
		/// Leaves parentChildProperty null for targets with no parent.
		/// </summary>
		public ValidationTarget(ValidationTargetType type, int index) {
			this.parent = null;
			this.type = type;
			this.index = index;
		}

		public ValidationTarget(ValidationTargetType type) {
			this.parent = null;
			this.type = type;
			this.index = 0;
		}

		#endregion

		#region properties

		public ValidationTarget Parent {
			get { return parent; }
		}

		public string ParentChildProperty {
			get { return parentChildProperty; }
		}

		public ValidationTargetType Type {
			get { return type; }
		}

		public int Index {
			get { return index; }
		}

		#endregion
	}
}
