/*
 * Holds the position and size of a framed opening along a partition wall, with a change event and
 * a read-only lock. Each setter checks the lock, stores the value and raises Modified. GraphClone
 * uses a shared context, so an opening reached twice while cloning a graph is copied once. The
 * copy takes every field, including Id and the lock, but no event subscribers.
 */
using System;
using System.ComponentModel;
using ALTENOR.ComponentModel;

namespace ALTENOR.Data
{
	/// <summary>
	/// A framed opening in a partition wall. Offset is the left edge measured along the wall from
	/// its start position; a sill height of zero makes it a door.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class PartitionWallFramedOpening : IGraphCloneable, IIdentifiable
	{
		#region Events

		/// <summary>
		/// The field attribute keeps subscribers out of the serialized object graph.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler Modified;

		#endregion

		#region Private Fields

		private Guid id;
		private double offset;
		private double width;
		private double top;
		private double sillHeight;
		private bool isReadOnly;

		#endregion

		#region Public Properties

		public Guid Id
		{
			get { return id; }
			set
			{
				// Throws before the field changes, so a locked opening stays as it was and raises
				// no event.
				AssertWritable();
				id = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double Offset
		{
			get { return offset; }
			set
			{
				AssertWritable();
				offset = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double Width
		{
			get { return width; }
			set
			{
				AssertWritable();
				width = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double Top
		{
			get { return top; }
			set
			{
				AssertWritable();
				top = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double SillHeight
		{
			get { return sillHeight; }
			set
			{
				AssertWritable();
				sillHeight = value;
				OnModified();
			}
		}

		/// <summary>
		/// The right edge, measured along the wall from its start position.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		[Browsable(false)]
		public double Right
		{
			// Derived with no setter: Offset 1.2 and Width 0.9 give Right 2.1.
			get { return offset + width; }
		}

		#endregion

		#region Protected / Private Methods

		protected virtual void OnModified()
		{
			if (Modified != null) Modified(this, null);
		}

		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		private void CopyFrom(PartitionWallFramedOpening from)
		{
			id = from.id;
			offset = from.offset;
			width = from.width;
			top = from.top;
			sillHeight = from.sillHeight;
			isReadOnly = from.isReadOnly;
		}

		#endregion

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			PartitionWallFramedOpening clone = (PartitionWallFramedOpening)context.GetClone(this);
			if (clone == null)
			{
				clone = new PartitionWallFramedOpening();
				// Registered before copying, so later GraphClone calls with the same context
				// return this clone. A clone of a locked opening is locked too.
				context.RegisterClone(this, clone);
				clone.CopyFrom(this);
			}
			return clone;
		}

		#endregion

		#region Read-only state

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool oldIsReadOnly = this.isReadOnly;
			// Changes the lock without raising Modified, and returns the old state so a caller can
			// restore it.
			this.isReadOnly = isReadOnly;
			return oldIsReadOnly;
		}

		#endregion
	}
}
