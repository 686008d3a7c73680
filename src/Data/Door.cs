using System;

namespace ALTENOR.Data
{
	/// <summary>
	/// Represents an actual door instance in a certain opening. It has a price and a name.
	/// </summary>
	[Serializable]
	public class Door : ICloneable, IRevisionable, IIdentifiable
	{
		#region Events

		/// <summary>
		/// This event will be raised whenever this Door object is modified by changing one of its
		/// properties.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler Modified;

		#endregion // Events

		#region Private Fields

		/// <summary>
		/// Door state is copied from a DoorModelSize when the door is created. After that it is
		/// independent of later catalogue edits.
		/// </summary>
		private Guid id;
		private decimal cost;
		private string name;
		private string description;
		private Guid doorModelLogicalId;
		private Guid doorModelSizeId;
		private bool isReadOnly;

		#endregion // Private Fields

		#region Public Properties

		/// <summary>
		/// The unique id of this door.
		/// </summary>
		public Guid Id
		{
			get { return id; }
			set
			{
				// Setters raise Modified even when the value does not change.
				AssertWritable();

				id = value;

				OnModified();
			}
		}

		/// <summary>
		/// The price of this door.
		/// </summary>
		public decimal Cost
		{
			get { return cost; }
			set
			{
				AssertWritable();

				cost = value;

				OnModified();
			}
		}

		/// <summary>
		/// The name of this door. Typically also a description of its size.
		/// </summary>
		public string Name
		{
			get { return name; }
			set
			{
				AssertWritable();

				name = value;

				OnModified();
			}
		}

		/// <summary>
		/// Description of this door.
		/// </summary>
		public string Description
		{
			get { return description; }
			set
			{
				AssertWritable();

				description = value;

				OnModified();
			}
		}

		/// <summary>
		/// Gets or sets the id of the door model (across revisions) that corresponds to this instance.
		/// </summary>
		public Guid DoorModelLogicalId
		{
			get { return doorModelLogicalId; }
			set
			{
				AssertWritable();

				doorModelLogicalId = value;

				OnModified();
			}
		}

		/// <summary>
		/// Gets or sets the id of the door model size that corresponds to this instance.
		/// </summary>
		public Guid DoorModelSizeId
		{
			get { return doorModelSizeId; }
			set
			{
				AssertWritable();

				doorModelSizeId = value;

				OnModified();
			}
		}

		#endregion // Public Properties

		#region Public Static Methods

		/// <summary>
		/// Returns <i>true</i> when two references are both <i>null</i> or contain equal values,
		/// <i>false</i> otherwise.
		/// </summary>
		public static bool AreValuesEqual(Door a, Door b)
		{
			if (a == null && b == null) return true;
			else if (a == null || b == null) return false;

			// Id is excluded from this comparison, and Cost is compared with the price tolerance
			// of Comparer.
			bool equal =
				Comparer.ArePricesEqual(a.Cost, b.Cost) &&
				a.Name == b.Name &&
				a.Description == b.Description &&
				a.DoorModelLogicalId == b.DoorModelLogicalId &&
				a.DoorModelSizeId == b.DoorModelSizeId;

			return equal;
		}

		#endregion // Public Static Methods

		#region IRevisionable Implementation

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool oldIsReadOnly = this.isReadOnly;

			this.isReadOnly = isReadOnly;

			return oldIsReadOnly;
		}

		public IRevisionable CreateNewRevision()
		{
			// The id is copied unchanged, so the new revision keeps the same identity as the door
			// it came from.
			Door newRevision = new Door();
			newRevision.CopyFrom(this);
			// CopyFrom also copies the read-only flag, so the revision is unlocked here
			// afterwards.
			newRevision.SetIsReadOnly(false, true);
			return newRevision;
		}

		/// <summary>
		/// Assigns the fields directly, so it works even on a read-only target and raises no
		/// Modified event.
		/// </summary>
		private void CopyFrom(Door from)
		{
			id = from.id;
			cost = from.cost;
			name = from.name;
			description = from.description;
			doorModelLogicalId = from.doorModelLogicalId;
			doorModelSizeId = from.doorModelSizeId;
			isReadOnly = from.isReadOnly;
		}

		#endregion

		#region Protected / Private Methods

		/// <summary>
		/// Raise <see cref="Modified"/> event.
		/// </summary>
		protected virtual void OnModified()
		{
			if (Modified != null) Modified(this, null);
		}

		/// <summary>
		/// Assert if this object is not writable.
		/// </summary>
		/// <exception cref="NotSupportedException">The object is readonly.</exception>
		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}
		#endregion // Private Methods

		#region ICloneable Implementation

		public object Clone()
		{
			Door newObject = new Door();
			newObject.CopyFrom(this);
			return newObject;
		}

		#endregion
	}
}
