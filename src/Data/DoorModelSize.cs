using System;

namespace ALTENOR.Data
{
	/// <summary>
	/// Represents a door size, that has a max width, max height and a cost.
	/// </summary>
	[Serializable]
	public class DoorModelSize : ICloneable, IComparable<DoorModelSize>, IGraphCloneable
	{
		#region Private Fields

		private Guid id;
		private DoorModel doorModel;
		private double maxWidth;
		private double maxHeight;
		private decimal cost;

		#endregion // Private Fields

		#region Constructors

		public DoorModelSize()
		{}

		public DoorModelSize(double maxWidth, double maxHeight, decimal cost)
		{
			// DoorModel stays null until the size is added to a DoorModel's Sizes collection.
			this.maxWidth = maxWidth;
			this.maxHeight = maxHeight;
			this.cost = cost;
		}
		#endregion // Constructors

		#region Public Properties

		/// <summary>
		/// The unique id of this door model size.
		/// </summary>
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// The door model to which this door model size belongs.
		/// </summary>
		public DoorModel DoorModel
		{
			get { return doorModel; }
		}

		public double MaxWidth
		{
			get { return maxWidth; }
			set { maxWidth = value; }
		}

		public double MaxHeight
		{
			get { return maxHeight; }
			set { maxHeight = value; }
		}

		public decimal Cost
		{
			get { return cost; }
			set { cost = value; }
		}

		#endregion // Public Properties

		/// <summary>
		/// Creates a new <see cref="Door"/> that uses this door model size.
		/// </summary>
		/// <returns>A newly created door that would fit the given <see cref="DoorModelSize"/>.</returns>
		public Door CreateDoor()
		{
			Door door = new Door();
			door.Cost = this.cost;
			// This requires the size to belong to a DoorModel, otherwise it throws a
			// NullReferenceException.
			door.Name = doorModel.Name;
			door.Description = doorModel.Description;
			door.DoorModelSizeId = this.id;
			door.DoorModelLogicalId = doorModel.LogicalId;
			return door;
		}

		/// <summary>
		/// Returns <i>true</i> when two references contain references to the same door model size,
		/// <i>false</i> otherwise. Will always return <i>true</i> when <i>a</i> and <i>b</i>
		/// are null, and always <i>false</i> when either <i>a</i> or <i>b</i> is null (when only
		/// one of them is null). Will not support comparing two versions / revisions of the same
		/// door revision.
		/// </summary>
		public static bool AreReferencesEqual(DoorModelSize a, DoorModelSize b)
		{
			if (a == null && b == null)
				return true;
			if (a == null || b == null)
				return false;

			bool equal =
				a.Id == b.Id;
			return equal;
		}

		/// <summary>
		/// Returns <i>true</i> when two references are both <i>null</i> or contain equal values,
		/// <i>false</i> otherwise.
		/// </summary>
		public static bool AreValuesEqual(DoorModelSize a, DoorModelSize b)
		{
			if (a == null && b == null) return true;
			else if (a == null || b == null) return false;

			// DoorModel is compared by reference id only, which avoids recursing back into
			// DoorModel.AreValuesEqual.
			bool equal =
				a.Id == b.Id &&
				DoorModel.AreReferencesEqual(a.DoorModel, b.DoorModel) &&
				Comparer.AreApproxEqual(a.MaxWidth, b.MaxWidth) &&
				Comparer.AreApproxEqual(a.MaxHeight, b.MaxHeight) &&
				Comparer.ArePricesEqual(a.Cost, b.Cost);
			return equal;
		}

		#region IComparable<DoorModelSize> Members

		public int CompareTo(DoorModelSize other)
		{
			// Sizes order by MaxWidth, then MaxHeight, then Cost. Values within 1e-05 (or 0.0001
			// for cost) count as equal.
			if (maxWidth + 1e-05 < other.maxWidth)
			{
				return -1;
			}
			else if (maxWidth - 1e-05 > other.maxWidth)
			{
				return 1;
			}
			else if (maxHeight + 1e-05 < other.maxHeight)
			{
				return -1;
			}
			else if (maxHeight - 1e-05 > other.maxHeight)
			{
				return 1;
			}
			else if (cost + 0.0001m < other.cost)
			{
				return -1;
			}
			else if (cost - 0.0001m > other.cost)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}

		#endregion

		/// <summary>
		/// Only DoorModel's collection handlers call this, which keeps the back-reference
		/// consistent.
		/// </summary>
		internal void SetDoorModel(DoorModel doorModel)
		{
			this.doorModel = doorModel;
		}

		#region IGraphCloneable Members

		/// <summary>
		/// Creates a clone of this <see cref="DoorModelSize"/>, using the <see cref="GraphCloneContext"/>
		/// to determine the correct cloned object references.
		/// </summary>
		/// <param name="context">The <see cref="GraphCloneContext"/> to use for making the clone/copy.</param>
		/// <returns>The cloned <see cref="DoorModelSize"/> instance.</returns>
		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			DoorModelSize clone = (DoorModelSize) context.GetClone(this);
			if (clone == null)
			{
				clone = new DoorModelSize();
				context.RegisterClone(this, clone);

				clone.CopyFrom(context, this);
			}
			return clone;
		}

		private void CopyFrom(GraphCloneContext context, DoorModelSize from)
		{
			// doorModel is not copied here. The clone gets its model when it is added to a model's
			// Sizes.
			this.id = from.id;
			this.maxWidth = from.maxWidth;
			this.maxHeight = from.maxHeight;
			this.cost = from.cost;
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			DoorModelSize clone = new DoorModelSize();
			// A fresh context makes this a standalone copy with no owning model.
			clone.CopyFrom(new GraphCloneContext(), this);
			return clone;
		}

		#endregion
	}
}
