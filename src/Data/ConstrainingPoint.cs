using WW.Math;

namespace ALTENOR.Data
{
	/// <summary>
	/// Pairs a 2D point with the object it belongs to, so the point can be described to the user.
	/// </summary>
	public class ConstrainingPoint
	{
		#region Private Fields
		private Point2D point;
		private IDescriptionProvider associatedObject;
		#endregion

		#region Constructor
		public ConstrainingPoint()
		{
		}

		/// <summary>
		/// Neither value is checked, so AssociatedObject may be null.
		/// </summary>
		public ConstrainingPoint(Point2D point, IDescriptionProvider associatedObject)
		{
			this.point = point;
			this.associatedObject = associatedObject;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the point.
		/// </summary>
		/// <value>
		/// 	The point.
		/// </value>
		public Point2D Point
		{
			get { return point; }
			set { point = value; }
		}

		/// <summary>
		/// Gets or sets the associated object.
		/// </summary>
		/// <value>
		/// 	The associated object.
		/// </value>
		public IDescriptionProvider AssociatedObject
		{
			get { return associatedObject; }
			set { associatedObject = value; }
		}
		#endregion
	}
}
