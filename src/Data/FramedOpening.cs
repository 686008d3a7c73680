using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using ALTENOR.ComponentModel;

namespace ALTENOR.Data
{
	/// <summary>
	/// A framed opening (door or window) in a bay. Positions are relative to the bay: Offset is the
	/// left edge from the bay's left, SillHeight the bottom and Top the top of the opening. A sill
	/// height of zero makes it a door. Changes, also of its door, canopy or trim, raise Modified.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FramedOpening : IGraphCloneable, IIdentifiable, IDeserializationCallback
	{
		#region Events

		/// <summary>
		/// This event will be raised whenever this FramedOpening is modified.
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
		private double insetDistance;
		private Door door;
		private Canopy canopy;
		private Trim trim = new Trim();
		private bool frameColumnUntilGirt;
		private System.Drawing.Color color = System.Drawing.Color.LightGray;
		private bool isReadOnly;

		#endregion

		#region Constructor

		public FramedOpening()
		{
			SubscribeToEvents();
		}

		#endregion

		#region Public Properties

		public Guid Id
		{
			get { return id; }
			set
			{
				AssertWritable();
				id = value;
				OnModified();
			}
		}

		/// <summary>
		/// The left edge of the opening, measured from the left of its bay.
		/// </summary>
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

		/// <summary>
		/// The height of the top of the opening.
		/// </summary>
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

		/// <summary>
		/// The height of the bottom of the opening; zero for a door.
		/// </summary>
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
		/// The right edge of the opening, measured from the left of its bay.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		[Browsable(false)]
		public double Right
		{
			get { return offset + width; }
		}

		/// <summary>
		/// How far the door or glazing is set back from the wall surface.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		public double InsetDistance
		{
			get { return insetDistance; }
			set
			{
				AssertWritable();
				insetDistance = value;
				OnModified();
			}
		}

		/// <summary>
		/// The door in this opening, or <see langword="null"/> when the opening has none.
		/// </summary>
		public Door Door
		{
			get { return door; }
			set
			{
				AssertWritable();
				if (door != null)
					door.Modified -= child_Modified;
				door = value;
				if (door != null)
					door.Modified += child_Modified;
				OnModified();
			}
		}

		[Browsable(false)]
		public bool DoorPresent
		{
			get { return door != null; }
		}

		/// <summary>
		/// The canopy over this opening, or <see langword="null"/> for none.
		/// </summary>
		public Canopy Canopy
		{
			get { return canopy; }
			set
			{
				AssertWritable();
				if (canopy != null)
					canopy.Modified -= child_Modified;
				canopy = value;
				if (canopy != null)
					canopy.Modified += child_Modified;
				OnModified();
			}
		}

		/// <summary>
		/// The trim around the opening.
		/// </summary>
		public Trim Trim
		{
			get { return trim; }
		}

		/// <summary>
		/// Whether the jamb columns run up to the first girt above the opening.
		/// </summary>
		public bool FrameColumnUntilGirt
		{
			get { return frameColumnUntilGirt; }
			set
			{
				AssertWritable();
				frameColumnUntilGirt = value;
				OnModified();
			}
		}

		/// <summary>
		/// The colour of the door panel in drawings.
		/// </summary>
		public System.Drawing.Color Color
		{
			get { return color; }
			set
			{
				AssertWritable();
				color = value;
				OnModified();
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// An opening above the floor is a window; one with a sill height of zero is a door.
		/// </summary>
		public bool IsWindow()
		{
			return sillHeight != 0;
		}

		/// <summary>
		/// Returns <i>true</i> when two references are both <i>null</i> or contain equal values.
		/// Id and read-only state are not compared.
		/// </summary>
		public static bool AreValuesEqual(FramedOpening a, FramedOpening b)
		{
			if (a == null && b == null) return true;
			else if (a == null || b == null) return false;

			return
				Comparer.AreApproxEqual(a.offset, b.offset) &&
				Comparer.AreApproxEqual(a.width, b.width) &&
				Comparer.AreApproxEqual(a.top, b.top) &&
				Comparer.AreApproxEqual(a.sillHeight, b.sillHeight) &&
				Comparer.AreApproxEqual(a.insetDistance, b.insetDistance) &&
				Door.AreValuesEqual(a.door, b.door) &&
				Canopy.AreValuesEqual(a.canopy, b.canopy) &&
				a.trim.Present == b.trim.Present &&
				Comparer.AreApproxEqual(a.trim.Width, b.trim.Width) &&
				a.trim.Color == b.trim.Color &&
				a.frameColumnUntilGirt == b.frameColumnUntilGirt &&
				a.color.ToArgb() == b.color.ToArgb();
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

		private void SubscribeToEvents()
		{
			trim.Modified += child_Modified;
			if (door != null)
				door.Modified += child_Modified;
			if (canopy != null)
				canopy.Modified += child_Modified;
		}

		private void child_Modified(object sender, EventArgs e)
		{
			OnModified();
		}

		private void CopyFrom(FramedOpening from, GraphCloneContext context)
		{
			id = from.id;
			offset = from.offset;
			width = from.width;
			top = from.top;
			sillHeight = from.sillHeight;
			insetDistance = from.insetDistance;
			if (from.door != null)
			{
				door = (Door)from.door.Clone();
				door.Modified += child_Modified;
			}
			if (from.canopy != null)
			{
				canopy = (Canopy)context.GraphClone(from.canopy);
				canopy.Modified += child_Modified;
			}
			trim.CopyFrom(from.trim);
			frameColumnUntilGirt = from.frameColumnUntilGirt;
			color = from.color;
			isReadOnly = from.isReadOnly;
		}

		#endregion

		#region IDeserializationCallback Members

		public void OnDeserialization(object sender)
		{
			SubscribeToEvents();
		}

		#endregion

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			FramedOpening clone = (FramedOpening)context.GetClone(this);
			if (clone == null)
			{
				clone = new FramedOpening();
				context.RegisterClone(this, clone);
				clone.CopyFrom(this, context);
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
			this.isReadOnly = isReadOnly;
			if (applyToChildren)
			{
				trim.SetIsReadOnly(isReadOnly);
				if (door != null)
					door.SetIsReadOnly(isReadOnly, applyToChildren);
				if (canopy != null)
					canopy.SetIsReadOnly(isReadOnly, applyToChildren);
			}
			return oldIsReadOnly;
		}

		#endregion
	}
}
