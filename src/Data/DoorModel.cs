using System;
using WW.Collections.Generic;

namespace ALTENOR.Data
{
	/// <summary>
	/// A door model has a name, a description, but it mostly is just a container for door model sizes.
	/// A door model size has dimensions and a price.
	/// </summary>
	[Serializable]
	public class DoorModel : IComparable<DoorModel>, IGraphCloneable
	{
		#region Private Fields

		/// <summary>
		/// Id identifies this particular revision, while LogicalId stays the same across all
		/// revisions. None of these setters raise events or check for read-only.
		/// </summary>
		private Guid id;
		private Guid logicalId;
		private Guid versionId;
		private int revision;
		private DateTime validStart;
		private DateTime validEnd;
		private string name;
		private string description;
		private DoorModelSizeCollection sizes = new DoorModelSizeCollection();

		#endregion // Private Fields

		#region Default Constructor

		/// <summary>
		/// These handlers keep DoorModelSize.DoorModel pointing at the model that currently holds
		/// the size.
		/// </summary>
		public DoorModel()
		{
			this.sizes.Removed += sizes_Removed;
			this.sizes.Added += sizes_Added;
			this.sizes.Set += sizes_Set;
		}

		#endregion // Default Constructor

		#region Public Properties

		/// <summary>
		/// The unique id of the door model.
		/// </summary>
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// The unique id of all the versions of this door model. The same for all versions and revisions of this model.
		/// </summary>
		public Guid LogicalId
		{
			get { return logicalId; }
			set { logicalId = value; }
		}

		/// <summary>
		/// Gets or sets the id of the version of the door model. Together with the logical id, this uniquely
		/// identifies a version of a door model. You cannot just identify a version of a door model with the
		/// unique door model id, because that id is also contained in the Door class, and then that would be
		/// an id that would involve two revision numbers.
		/// </summary>
		public Guid VersionId
		{
			get { return versionId; }
			set { versionId = value; }
		}

		/// <summary>
		/// The revision of the door model.
		/// </summary>
		public int Revision
		{
			get { return revision; }
			set { revision = value; }
		}

		/// <summary>
		/// The DateTime from which this model is valid.
		/// </summary>
		public DateTime ValidStart
		{
			get { return validStart; }
			set { validStart = value; }
		}

		/// <summary>
		/// The DateTime until which this model is valid.
		/// </summary>
		public DateTime ValidEnd
		{
			get { return validEnd; }
			set { validEnd = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public DoorModelSizeCollection Sizes
		{
			get { return sizes; }
		}
		
		#endregion // Public Properties

		#region Public Methods

		/// <summary>
		/// When there is a door model size available that fits the given
		/// <paramref name="width"/> <paramref name="height"/>, then this method
		/// will create a new <see cref="Door"/> that uses this door model size.
		/// The door model size that's used is the one that has the smalles price.
		/// </summary>
		/// <param name="width">The width of the door opening to be created.</param>
		/// <param name="height">The height of the door opening to be created.</param>
		/// <returns>A newly created door that would fit the given opening, or
		/// <c>null</c> when there is no door available for the given opening.</returns>
		public Door CreateDoor(double width, double height)
		{
			DoorModelSize size = this.GetSize(width, height);
			Door door = null;
			if (size != null)
				door = size.CreateDoor();
			return door;
		}

		/// <summary>
		/// Gets the size that would fit the given <paramref name="width"/> and
		/// <paramref name="height"/>. In case there are multiple sizes that would
		/// fit, the size with the smalles price is chosen.
		/// </summary>
		/// <param name="width">The width of the door opening.</param>
		/// <param name="height">The height of the door opening.</param>
		/// <returns>The <see cref="DoorModelSize"/> that is the tightest fit, or
		/// <c>null</c> when there is no size that can accomodate an opening of the
		/// given size.</returns>
		public DoorModelSize GetSize(double width, double height)
		{
			DoorModelSize bestFit = null;

			// These track the smallest MaxWidth and MaxHeight over all sizes, which are used below
			// to reject openings that are too small for the catalogue.
			double minWidth = double.MaxValue;
			double minHeight = double.MaxValue;
			foreach (DoorModelSize size in this.sizes)
			{
				if (size.MaxWidth < minWidth)
					minWidth = size.MaxWidth;
				if (size.MaxHeight < minHeight)
					minHeight = size.MaxHeight;

				// A size fits when the opening is at most its maximum in both dimensions, with a
				// 1e-05 tolerance. Among the sizes that fit, the cheapest one wins, and on equal
				// cost the first in the list is kept.
				if (
					width <= size.MaxWidth + 1e-05 &&
					height <= size.MaxHeight + 1e-05)
				{
					if (
						bestFit == null ||
						size.Cost < bestFit.Cost)
					{
						bestFit = size;
					}
				}
			}

			// An opening narrower or lower than every size's maximum gets no door at all. For
			// example, with sizes whose MaxWidth values are 0.9 and 1.2, an opening of width 0.8
			// returns null. With no sizes at all, null is returned as well.
			if (
				width + 1e-05 < minWidth ||
				height + 1e-05 < minHeight)
			{
				bestFit = null;
			}
			return bestFit;
		}

		/// <summary>
		/// Returns <i>true</i> when two references contain references to the same door model,
		/// <i>false</i> otherwise. Will always return <i>true</i> when <i>a</i> and <i>b</i>
		/// are null, and always <i>false</i> when either <i>a</i> or <i>b</i> is null (when only
		/// one of them is null). Will not support comparing two versions / revisions of the same
		/// door revision.
		/// </summary>
		public static bool AreReferencesEqual(DoorModel a, DoorModel b)
		{
			if (a == null && b == null)
				return true;
			if (a == null || b == null)
				return false;

			// Only Id is compared, so two revisions with different ids count as different models.
			bool equal =
				a.Id == b.Id;
			return equal;
		}

		/// <summary>
		/// Returns <i>true</i> when two references are both <i>null</i> or contain equal values,
		/// <i>false</i> otherwise.
		/// </summary>
		public static bool AreValuesEqual(DoorModel a, DoorModel b)
		{
			if (a == null && b == null) return true;
			else if (a == null || b == null) return false;

			bool equal =
				a.Id == b.Id &&
				a.LogicalId == b.LogicalId &&
				a.Revision == b.Revision &&
				Comparer.AreEqual(a.ValidStart, b.ValidStart) &&
				Comparer.AreEqual(a.ValidEnd, b.ValidEnd) &&
				a.Name == b.Name &&
				a.Description == b.Description;

			if (equal)
			{
				// Sizes must match pairwise in list order, so the same sizes in a different order
				// compare unequal.
				if (a.Sizes.Count == b.Sizes.Count)
				{
					for (int i = 0; i < a.Sizes.Count; ++i)
					{
						if (!DoorModelSize.AreValuesEqual(a.Sizes[i], b.Sizes[i]))
						{
							equal = false;
							break;
						}
					}
				}
				else
				{
					equal = false;
				}
			}

			return equal;
		}

		#endregion // Public Methods

		#region Private Methods

		void sizes_Set(object sender, int index, DoorModelSize oldItem, DoorModelSize newItem)
		{
			// A replaced size is detached before the new one is attached, so it no longer reports
			// this model.
			oldItem.SetDoorModel(null);
			newItem.SetDoorModel(this);
		}

		void sizes_Added(object sender, int index, DoorModelSize item)
		{
			item.SetDoorModel(this);
		}

		void sizes_Removed(object sender, int index, DoorModelSize item)
		{
			item.SetDoorModel(null);
		}

		#endregion

		#region IComparable<DoorModel> Members

		public int CompareTo(DoorModel other)
		{
			// Case-insensitive comparison by name. other must not be null.
			return string.Compare(this.name, other.name, true);
		}

		#endregion

		#region IGraphCloneable Members

		/// <summary>
		/// Creates a clone of this <see cref="DoorModel"/>, using the <see cref="GraphCloneContext"/>
		/// to determine the correct cloned object references.
		/// </summary>
		/// <param name="context">The <see cref="GraphCloneContext"/> to use for making the clone/copy.</param>
		/// <returns>The cloned <see cref="DoorModel"/> instance.</returns>
		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			DoorModel clone = (DoorModel) context.GetClone(this);
			if (clone == null)
			{
				clone = new DoorModel();
				// The clone is registered before the sizes are cloned, because each size clone is
				// attached back to this clone when it is added.
				context.RegisterClone(this, clone);

				clone.CopyFrom(context, this);
			}
			return clone;
		}

		private void CopyFrom(GraphCloneContext context, DoorModel from)
		{
			this.id = from.id;
			this.logicalId = from.logicalId;
			this.versionId = from.versionId;
			this.revision = from.revision;
			this.validStart = from.validStart;
			this.validEnd = from.validEnd;
			this.name = from.name;
			this.description = from.description;
			// Clearing raises Removed for any existing sizes, which detaches them from this model.
			this.sizes.Clear();
			foreach (DoorModelSize size in from.Sizes)
			{
				DoorModelSize sizeClone =
					(DoorModelSize) size.GraphClone(context);
				this.sizes.Add(sizeClone);
			}
		}

		#endregion
	}
}
