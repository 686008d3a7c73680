using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// One price layer of a building, mezzanine, wrap corner or the project fees, with a price for
	/// each category that BuildingMarkup marks up. Layers are summed with + (or Add) into totals.
	/// Money setters round through BusinessUtil.RoundPrice and refuse writes once read-only.
	/// BuildingMaterialsTotal and Total are stored: they change only through the Recalculate
	/// methods or by summing layers.
	/// </summary>
	[Serializable]
	public class BuildingPrices : IGraphCloneable, IIdentifiable
	{
		private Guid id = Guid.Empty;
		private decimal frames;
		private decimal angles;
		private decimal trim;
		private decimal hardware;
		private decimal fasteners;
		private decimal wallInsulation;
		private decimal roofInsulation;
		private decimal roofLiner;
		private decimal primaryFramesGalvanized;
		private decimal secondaryFramesGalvanized;
		private decimal doors;
		private decimal detailingFees;
		private decimal engineeringFees;
		private decimal foundationPlansFees;
		private decimal buildingMaterialsTotal;
		private decimal total;
		private BuildingOptionPrices buildingOptionPrices;
		private bool isReadOnly;

		#region Properties

		public Guid Id
		{
			get { return id; }
			set
			{
				AssertWritable();
				id = value;
			}
		}

		public decimal Frames
		{
			get { return frames; }
			set
			{
				AssertWritable();
				frames = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal Angles
		{
			get { return angles; }
			set
			{
				AssertWritable();
				angles = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal Trim
		{
			get { return trim; }
			set
			{
				AssertWritable();
				trim = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal Hardware
		{
			get { return hardware; }
			set
			{
				AssertWritable();
				hardware = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal Fasteners
		{
			get { return fasteners; }
			set
			{
				AssertWritable();
				fasteners = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal WallInsulation
		{
			get { return wallInsulation; }
			set
			{
				AssertWritable();
				wallInsulation = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal RoofInsulation
		{
			get { return roofInsulation; }
			set
			{
				AssertWritable();
				roofInsulation = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal RoofLiner
		{
			get { return roofLiner; }
			set
			{
				AssertWritable();
				roofLiner = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal PrimaryFramesGalvanized
		{
			get { return primaryFramesGalvanized; }
			set
			{
				AssertWritable();
				primaryFramesGalvanized = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal SecondaryFramesGalvanized
		{
			get { return secondaryFramesGalvanized; }
			set
			{
				AssertWritable();
				secondaryFramesGalvanized = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal Doors
		{
			get { return doors; }
			set
			{
				AssertWritable();
				doors = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal DetailingFees
		{
			get { return detailingFees; }
			set
			{
				AssertWritable();
				detailingFees = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal EngineeringFees
		{
			get { return engineeringFees; }
			set
			{
				AssertWritable();
				engineeringFees = BusinessUtil.RoundPrice(value);
			}
		}

		public decimal FoundationPlansFees
		{
			get { return foundationPlansFees; }
			set
			{
				AssertWritable();
				foundationPlansFees = BusinessUtil.RoundPrice(value);
			}
		}

		/// <summary>
		/// Sum of the material categories, frames through secondary frames galvanized; doors and fees
		/// are not materials. Set by RecalculateBuildingMaterialsTotal.
		/// </summary>
		public decimal BuildingMaterialsTotal
		{
			get { return buildingMaterialsTotal; }
		}

		/// <summary>
		/// Materials plus doors plus fees. Set by RecalculateTotal. Option prices are priced apart
		/// and are not part of it.
		/// </summary>
		public decimal Total
		{
			get { return total; }
		}

		/// <summary>
		/// Prices of the optional extras of this layer; null when the layer has none.
		/// </summary>
		public BuildingOptionPrices BuildingOptionPrices
		{
			get { return buildingOptionPrices; }
			set
			{
				AssertWritable();
				buildingOptionPrices = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Writes the field directly, like the sums, so it also works on a read-only layer.
		/// </summary>
		public void RecalculateBuildingMaterialsTotal()
		{
			buildingMaterialsTotal = BusinessUtil.RoundPrice(GetMaterialsSum());
		}

		/// <summary>
		/// Adds the categories afresh, so a stale BuildingMaterialsTotal does not enter Total.
		/// </summary>
		public void RecalculateTotal()
		{
			total = BusinessUtil.RoundPrice(GetMaterialsSum() + doors + detailingFees + engineeringFees + foundationPlansFees);
		}

		private decimal GetMaterialsSum()
		{
			return frames
				+ angles
				+ trim
				+ hardware
				+ fasteners
				+ wallInsulation
				+ roofInsulation
				+ roofLiner
				+ primaryFramesGalvanized
				+ secondaryFramesGalvanized;
		}

		/// <summary>
		/// Adds another layer into this one, as the project fees layer is added to a building sum.
		/// </summary>
		public void Add(BuildingPrices buildingPrices)
		{
			AssignSumOf(this, buildingPrices);
		}

		#endregion

		#region Operators

		/// <summary>
		/// Returns a new layer with every price summed field by field. Id is not carried over.
		/// </summary>
		public static BuildingPrices operator +(BuildingPrices a, BuildingPrices b)
		{
			BuildingPrices result = new BuildingPrices();
			result.AssignSumOf(a, b);
			return result;
		}

		/// <summary>
		/// Writes the fields directly, bypassing AssertWritable and rounding. Passing this as a is
		/// valid because each field is read before it is written. Option prices are summed when
		/// either side has them, and stay null when neither has. a and b must not be null.
		/// </summary>
		public void AssignSumOf(BuildingPrices a, BuildingPrices b)
		{
			frames = a.frames + b.frames;
			angles = a.angles + b.angles;
			trim = a.trim + b.trim;
			hardware = a.hardware + b.hardware;
			fasteners = a.fasteners + b.fasteners;
			wallInsulation = a.wallInsulation + b.wallInsulation;
			roofInsulation = a.roofInsulation + b.roofInsulation;
			roofLiner = a.roofLiner + b.roofLiner;
			primaryFramesGalvanized = a.primaryFramesGalvanized + b.primaryFramesGalvanized;
			secondaryFramesGalvanized = a.secondaryFramesGalvanized + b.secondaryFramesGalvanized;
			doors = a.doors + b.doors;
			detailingFees = a.detailingFees + b.detailingFees;
			engineeringFees = a.engineeringFees + b.engineeringFees;
			foundationPlansFees = a.foundationPlansFees + b.foundationPlansFees;
			buildingMaterialsTotal = a.buildingMaterialsTotal + b.buildingMaterialsTotal;
			total = a.total + b.total;
			if (a.buildingOptionPrices == null && b.buildingOptionPrices == null)
			{
				buildingOptionPrices = null;
			}
			else
			{
				buildingOptionPrices =
					(a.buildingOptionPrices ?? new BuildingOptionPrices()) +
					(b.buildingOptionPrices ?? new BuildingOptionPrices());
			}
		}

		#endregion

		#region Equality

		/// <summary>
		/// Prices are compared through Comparer.ArePricesEqual. Id and the read-only flag are not
		/// compared.
		/// </summary>
		public static bool AreValuesEqual(BuildingPrices a, BuildingPrices b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return
				Comparer.ArePricesEqual(a.Frames, b.Frames) &&
				Comparer.ArePricesEqual(a.Angles, b.Angles) &&
				Comparer.ArePricesEqual(a.Trim, b.Trim) &&
				Comparer.ArePricesEqual(a.Hardware, b.Hardware) &&
				Comparer.ArePricesEqual(a.Fasteners, b.Fasteners) &&
				Comparer.ArePricesEqual(a.WallInsulation, b.WallInsulation) &&
				Comparer.ArePricesEqual(a.RoofInsulation, b.RoofInsulation) &&
				Comparer.ArePricesEqual(a.RoofLiner, b.RoofLiner) &&
				Comparer.ArePricesEqual(a.PrimaryFramesGalvanized, b.PrimaryFramesGalvanized) &&
				Comparer.ArePricesEqual(a.SecondaryFramesGalvanized, b.SecondaryFramesGalvanized) &&
				Comparer.ArePricesEqual(a.Doors, b.Doors) &&
				Comparer.ArePricesEqual(a.DetailingFees, b.DetailingFees) &&
				Comparer.ArePricesEqual(a.EngineeringFees, b.EngineeringFees) &&
				Comparer.ArePricesEqual(a.FoundationPlansFees, b.FoundationPlansFees) &&
				Comparer.ArePricesEqual(a.BuildingMaterialsTotal, b.BuildingMaterialsTotal) &&
				Comparer.ArePricesEqual(a.Total, b.Total) &&
				BuildingOptionPrices.AreValuesEqual(a.BuildingOptionPrices, b.BuildingOptionPrices);
		}

		#endregion

		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#region IGraphCloneable

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			BuildingPrices result = (BuildingPrices)context.GetClone(this);
			if (result == null)
			{
				result = new BuildingPrices();
				context.RegisterClone(this, result);
				result.CopyFrom(context, this);
			}
			return result;
		}

		/// <summary>
		/// isReadOnly is not copied, so a clone starts writable.
		/// </summary>
		private void CopyFrom(GraphCloneContext context, BuildingPrices from)
		{
			id = from.id;
			frames = from.frames;
			angles = from.angles;
			trim = from.trim;
			hardware = from.hardware;
			fasteners = from.fasteners;
			wallInsulation = from.wallInsulation;
			roofInsulation = from.roofInsulation;
			roofLiner = from.roofLiner;
			primaryFramesGalvanized = from.primaryFramesGalvanized;
			secondaryFramesGalvanized = from.secondaryFramesGalvanized;
			doors = from.doors;
			detailingFees = from.detailingFees;
			engineeringFees = from.engineeringFees;
			foundationPlansFees = from.foundationPlansFees;
			buildingMaterialsTotal = from.buildingMaterialsTotal;
			total = from.total;
			buildingOptionPrices = (BuildingOptionPrices)context.GraphClone(from.buildingOptionPrices);
		}

		#endregion

		#region Read-only state

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;

			if (applyToChildren)
			{
				if (buildingOptionPrices != null) buildingOptionPrices.SetIsReadOnly(isReadOnly, applyToChildren);
			}

			return wasReadOnly;
		}

		#endregion
	}
}
