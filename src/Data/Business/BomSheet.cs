/*
 * Holds two cost figures, DoorsCost and TrueEngineeringCost, behind a read-only latch: every
 * property setter calls AssertWritable, which throws NotSupportedException once
 * SetIsReadOnly(true, …) has been called. Clone, GraphClone and CreateNewRevision all build a
 * fresh writable instance and fill it through CopyFrom. CopyFrom copies only the two costs, so
 * every copy keeps the default Guid as its Id.
 */
using System;

namespace ALTENOR.Data.Business {
	[Serializable]
	public class BomSheet : ICloneable, IGraphCloneable, IRevisionable, IIdentifiable {

		#region Identity Roles

		private Guid id;
		public Guid Id {
			get { return id; }
			set {
				AssertWritable();
				id = value;
			}
		}

		#endregion Identity Roles
		

		private decimal doorsCost;
		public decimal DoorsCost {
			get { return doorsCost; }
			set {
				AssertWritable();
				doorsCost = value;
			}
		}

		private decimal trueEngineeringCost;
		public decimal TrueEngineeringCost {
			get { return trueEngineeringCost; }
			set {
				AssertWritable();
				trueEngineeringCost = value;
			}
		}

		#region REFERENCE & VALUE COMPARISON

		/// <summary>
		/// Two nulls count as equal and one null does not; otherwise only the two costs are
		/// compared, through Comparer.ArePricesEqual, and Id is ignored.
		/// </summary>
		public static bool AreValueEqual(BomSheet a, BomSheet b) {

			if (a == null && b == null) {
				return true;
			}

			if (a == null || b == null) {
				return false;
			}

			bool result = Comparer.ArePricesEqual(a.DoorsCost, b.DoorsCost) &&
						  Comparer.ArePricesEqual(a.TrueEngineeringCost, b.TrueEngineeringCost);	
			return result;
		}


		/// <summary>
		/// Writes the fields directly, so it works even while this instance is read-only; from must
		/// not be null.
		/// </summary>
		public void CopyFrom(BomSheet from) {
			this.doorsCost = from.doorsCost;
			this.trueEngineeringCost = from.trueEngineeringCost;
		}

		protected void AssertWritable() {
			if (this.isReadOnly) {
				throw new NotSupportedException("The object is readonly");
			}
		}
		#endregion REFERENCE & VALUE COMPARISON
		#region ICloneable Members

		public object Clone() {
			BomSheet result = new BomSheet();
			result.CopyFrom(this);

			return result;
		}

		#endregion ICloneable Members

		#region IGraphCloneable Members

		/// <summary>
		/// The new clone is registered with the context before its fields are copied, so any later
		/// request for this same object within that context gets back this one clone.
		/// </summary>
		public IGraphCloneable GraphClone(GraphCloneContext context) {
			BomSheet result = (BomSheet)context.GetClone(this);

			if (result == null) {
				result = new BomSheet();
				context.RegisterClone(this, result);
				result.CopyFrom(this);
			}

			return result;
		}

		#endregion IGraphCloneable Members

		#region IRevisionable Members
		private bool isReadOnly = false;
		public bool IsReadOnly {
			get { return this.isReadOnly; }
		}
		/// <summary>
		/// Returns the flag's value from before the call.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren) {
			bool previousValue = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			return previousValue;
		}

		public IRevisionable CreateNewRevision() {
			BomSheet result = new BomSheet();
			result.CopyFrom(this);
			result.SetIsReadOnly(false, true);
			return result;
		}

		#endregion IRevisionable Members
	}
}
