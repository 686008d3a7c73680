using System;
using System.ComponentModel;

namespace ALTENOR.Data
{
	/// <summary>
	/// Data for a mezzanine bay.
	/// </summary>
	[Serializable]
	public class MezzanineBay : IGraphCloneable, INotifyPropertyChanged, IRevisionable, IIdentifiable
	{
		#region Events

		/// <summary>
		/// This event will be raised whenever this MezzanineBay object is changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler Changed;

		/// <summary>
		/// This event will be raised when one of the properties of this object is changed.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Private Fields

		/// <summary>
		/// The Width setter raises Changed and PropertyChanged.
		/// </summary>
		private Guid id;
		private double width;
		private bool isReadOnly;

		#endregion // Private Fields

		#region Public Properties

		public double Width
		{
			get { return width; }
			set
			{
				AssertWritable();

				width = value;

				OnChanged();
				OnPropertyChanged(new PropertyChangedEventArgs("Width"));
			}
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Returns <i>true</i> when two references are both <i>null</i> or contain equal values,
		/// <i>false</i> otherwise.
		/// </summary>
		public static bool AreValuesEqual(MezzanineBay a, MezzanineBay b)
		{
			if (a == null && b == null) return true;
			else if (a == null || b == null) return false;

			// Only Width is compared. Id is ignored.
			bool equal =
				Comparer.AreApproxEqual(a.Width, b.Width);

			return equal;
		}
		#endregion // Public Methods

		#region Protected / Private Methods

		/// <summary>
		/// Raises the <see cref="Changed"/> event.
		/// </summary>
		protected virtual void OnChanged()
		{
			if (Changed != null) Changed(this, null);
		}
		/// <summary>
		/// Assert if the data is not writable.
		/// </summary>
		/// <exception cref="NotSupportedException">The data is readonly.</exception>
		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#endregion // Protected / Private Methods

		#region INotifyPropertyChanged Implementation

		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.ComponentModel.PropertyChangedEventArgs"/> that
		/// contains the name of the changed property.</param>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}

		#endregion

		#region IRevisionable Implementation

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		public bool SetIsReadOnly(
			bool isReadOnly,
			bool applyToChildren)
		{
			bool oldIsReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			// A bay has no children, so applyToChildren has no effect.
			if (applyToChildren)
			{
			}
			return oldIsReadOnly;
		}

		public IRevisionable CreateNewRevision()
		{
			MezzanineBay newRevision =
				new MezzanineBay();
			// The id is kept, and the revision is unlocked after the copy because CopyFrom copies
			// the read-only flag.
			newRevision.CopyFrom(this, new GraphCloneContext());
			newRevision.SetIsReadOnly(false, true);
			return newRevision;
		}

		private void CopyFrom(
			MezzanineBay from, GraphCloneContext graphCloneContext)
		{
			this.id = from.id;
			this.width = from.width;
			this.isReadOnly = from.isReadOnly;
		}

		public Guid Id
		{
			get { return id; }
			set
			{
				AssertWritable();
				id = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Creates a clone of this <see cref="MezzanineBay"/>, using the <see cref="GraphCloneContext"/>
		/// to determine the correct cloned object references.
		/// </summary>
		/// <param name="context">The <see cref="GraphCloneContext"/> to use for making the clone/copy.</param>
		/// <returns>The cloned <see cref="MezzanineBay"/> instance.</returns>
		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			MezzanineBay clone = (MezzanineBay) context.GetClone(this);
			if (clone == null)
			{
				clone = new MezzanineBay();
				context.RegisterClone(this, clone);

				clone.CopyFrom(this, context);
			}
			return clone;
		}

		#endregion
	}
}
