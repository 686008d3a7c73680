using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using ALTENOR.ComponentModel;
using WW.Math;

namespace ALTENOR.Data
{
	/// <summary>
	/// An interior wall inside a building, running in plan from Position to EndPosition (building
	/// coordinates, centred on the building). Its framed openings are placed along the wall from
	/// Position. Changes, also of its openings, raise Modified.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class PartitionWall : IGraphCloneable, IIdentifiable, IDeserializationCallback
	{
		#region Events

		[field: NonSerialized]
		public event EventHandler Modified;

		#endregion

		#region Private Fields

		private Guid id;
		private Point2D position;
		private Point2D endPosition;
		private double insulationThickness;
		private double? girtSpacing;
		private bool hasBaseTrim;
		private bool hasTopClosureTrim;
		private PanelType panelType;
		private PartitionWallFramedOpeningCollection framedOpenings = new PartitionWallFramedOpeningCollection();
		private bool isReadOnly;

		#endregion

		#region Constructors

		public PartitionWall()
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
		/// The start of the wall in plan.
		/// </summary>
		public Point2D Position
		{
			get { return position; }
			set
			{
				AssertWritable();
				position = value;
				OnModified();
			}
		}

		/// <summary>
		/// The end of the wall in plan.
		/// </summary>
		public Point2D EndPosition
		{
			get { return endPosition; }
			set
			{
				AssertWritable();
				endPosition = value;
				OnModified();
			}
		}

		[PropertyQuantity(Quantity.Length)]
		public double Length
		{
			get { return (endPosition - position).GetLength(); }
		}

		[PropertyQuantity(Quantity.Length)]
		public double InsulationThickness
		{
			get { return insulationThickness; }
			set
			{
				AssertWritable();
				insulationThickness = value;
				OnModified();
			}
		}

		/// <summary>
		/// The girt spacing, or <see langword="null"/> for the automatic spacing.
		/// </summary>
		[PropertyQuantity(Quantity.Length)]
		public double? GirtSpacing
		{
			get { return girtSpacing; }
			set
			{
				AssertWritable();
				girtSpacing = value;
				OnModified();
			}
		}

		public bool HasBaseTrim
		{
			get { return hasBaseTrim; }
			set
			{
				AssertWritable();
				hasBaseTrim = value;
				OnModified();
			}
		}

		public bool HasTopClosureTrim
		{
			get { return hasTopClosureTrim; }
			set
			{
				AssertWritable();
				hasTopClosureTrim = value;
				OnModified();
			}
		}

		public PanelType PanelType
		{
			get { return panelType; }
			set
			{
				AssertWritable();
				panelType = value;
				OnModified();
			}
		}

		/// <summary>
		/// The framed openings, expected in the order of their Offset.
		/// </summary>
		public PartitionWallFramedOpeningCollection FramedOpenings
		{
			get { return framedOpenings; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The angle in radians from the building's x axis to the direction of the wall.
		/// </summary>
		public double GetRotation()
		{
			return Math.Atan2(endPosition.Y - position.Y, endPosition.X - position.X);
		}

		/// <summary>
		/// The unit normal, the wall direction turned a quarter to the left.
		/// </summary>
		public Vector2D GetNormal2D()
		{
			double rotation = GetRotation();
			return new Vector2D(-Math.Sin(rotation), Math.Cos(rotation));
		}

		/// <summary>
		/// The point in plan at a distance along the wall from Position.
		/// </summary>
		public Point2D GetPosition(double distanceAlongWall)
		{
			double rotation = GetRotation();
			return position + new Vector2D(Math.Cos(rotation), Math.Sin(rotation)) * distanceAlongWall;
		}

		/// <summary>
		/// Transforms wall coordinates (x along the wall from Position, y across it, z up) to
		/// building coordinates.
		/// </summary>
		public Matrix4D GetWallToBuildingTransform()
		{
			return Transformation4D.Translation(position.X, position.Y, 0) * Transformation4D.RotateZ(GetRotation());
		}

		/// <summary>
		/// A longitudinal wall runs along the length (y axis) of the building; a transversal wall
		/// runs across it.
		/// </summary>
		public bool IsLongitudinal()
		{
			return Math.Abs(endPosition.Y - position.Y) > Math.Abs(endPosition.X - position.X);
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
			foreach (PartitionWallFramedOpening framedOpening in framedOpenings)
				framedOpening.Modified += framedOpening_Modified;
			framedOpenings.Added += framedOpenings_Added;
			framedOpenings.Removed += framedOpenings_Removed;
			framedOpenings.Set += framedOpenings_Set;
		}

		private void framedOpenings_Added(object sender, int index, PartitionWallFramedOpening item)
		{
			item.Modified += framedOpening_Modified;
			OnModified();
		}

		private void framedOpenings_Removed(object sender, int index, PartitionWallFramedOpening item)
		{
			item.Modified -= framedOpening_Modified;
			OnModified();
		}

		private void framedOpenings_Set(object sender, int index, PartitionWallFramedOpening oldItem, PartitionWallFramedOpening newItem)
		{
			oldItem.Modified -= framedOpening_Modified;
			newItem.Modified += framedOpening_Modified;
			OnModified();
		}

		private void framedOpening_Modified(object sender, EventArgs e)
		{
			OnModified();
		}

		private void CopyFrom(PartitionWall from, GraphCloneContext context)
		{
			id = from.id;
			position = from.position;
			endPosition = from.endPosition;
			insulationThickness = from.insulationThickness;
			girtSpacing = from.girtSpacing;
			hasBaseTrim = from.hasBaseTrim;
			hasTopClosureTrim = from.hasTopClosureTrim;
			panelType = from.panelType;
			foreach (PartitionWallFramedOpening framedOpening in from.framedOpenings)
				framedOpenings.Add((PartitionWallFramedOpening)framedOpening.GraphClone(context));
			framedOpenings.SetIsReadOnly(from.isReadOnly, false);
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
			PartitionWall clone = (PartitionWall)context.GetClone(this);
			if (clone == null)
			{
				clone = new PartitionWall();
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
				framedOpenings.SetIsReadOnly(isReadOnly, applyToChildren);
			return oldIsReadOnly;
		}

		#endregion
	}
}
