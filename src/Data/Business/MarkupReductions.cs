/*
 * Describes a tiered markup reduction: up to three price thresholds, each with a factor applied to
 * the part of a price above it. GetFactor turns a price into one blended factor; the other members
 * give read-only protection, approximate value comparison and cloning through a GraphCloneContext.
 * The ExpandableObjectConverter lets property grids show its fields as expandable sub-properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
	[Serializable]
	[ TypeConverter( typeof( ExpandableObjectConverter ) ) ]
	public class MarkupReductions : IGraphCloneable, IRevisionable, IIdentifiable
	{
		private Guid id;
		private decimal min1;
		private double factor1;
		private decimal min2;
		private double factor2;
		private decimal min3;
		private double factor3;
		bool isReadOnly;

		public Guid Id
		{
			get { return id;  }
			set
			{
				AssertWritable();
				id = value;
			}
		}

		public decimal Min1
		{
			get { return min1; }
			set
			{
				AssertWritable();
				min1 = value;
			}
		}

		public double Factor1
		{
			get { return factor1; }
			set
			{
				AssertWritable();
				factor1 = value;
			}
		}

		public decimal Min2
		{
			get { return min2; }
			set
			{
				AssertWritable();
				min2 = value;
			}
		}

		public double Factor2
		{
			get { return factor2; }
			set
			{
				AssertWritable();
				factor2 = value;
			}
		}

		public decimal Min3
		{
			get { return min3; }
			set
			{
				AssertWritable();
				min3 = value;
			}
		}

		public double Factor3
		{
			get { return factor3; }
			set
			{
				AssertWritable();
				factor3 = value;
			}
		}

		public static bool AreValuesEqual( MarkupReductions a, MarkupReductions b )
		{
			bool equal;
			if( a == null && b == null )
			{
				equal = true;
			}
			else if( a == null || b == null )
			{
				equal = false;
			}
			else
			{
				equal =
					Comparer.ArePricesEqual( a.Min1, b.Min1 ) &&
					Comparer.AreApproxEqual( a.Factor1, b.Factor1 ) &&
					Comparer.ArePricesEqual( a.Min2, b.Min2 ) &&
					Comparer.AreApproxEqual( a.Factor2, b.Factor2 ) &&
					Comparer.ArePricesEqual( a.Min3, b.Min3 ) &&
					Comparer.AreApproxEqual( a.Factor3, b.Factor3 );
			}
			return equal;
		}

		/// <summary>
		/// Splits the price into bands up to Min1, Min1 to Min2, Min2 to Min3 and above Min3,
		/// weights them by 1.0, Factor1, Factor2 and Factor3, and divides the sum by the price.
		/// Example: Min1 100, Factor1 0.5, Min2 200, Factor2 0.25, Min3 1000, price 300 gives 100×1
		/// + 100×0.5 + 100×0.25 = 175, so 175/300 ≈ 0.583.
		/// </summary>
		public double GetFactor( decimal price )
		{
			double weightedPrice = 0;
			// The bands assume Min1 ≤ Min2 ≤ Min3; the leading 0 and 1.0 make the first band
			// unreduced.
			decimal[] mins = new decimal[] { 0, min1, min2, min3 };
			double[] factors = new double[] { 1.0, factor1, factor2, factor3 };
			for( int i = 0; i < mins.Length; i++ )
			{
				decimal curMin = mins[ i ];
				double curFactor = factors[ i ];
				// A price at or below the current threshold ends the loop, which also stops at the
				// first band for zero or negative prices and leaves the sum at 0.
				if( price <= curMin )
				{
					break; // done with calculation
				}
				// The last threshold has no upper bound, so everything above Min3 is weighted by
				// Factor3.
				if( i == mins.Length - 1 )
				{
					weightedPrice += ( double )( price - curMin ) * curFactor;
				}
				else
				{
					decimal nextMin = mins[ i + 1 ];
					if( price > nextMin )
					{
						weightedPrice += ( double )( nextMin - curMin ) * curFactor;
					}
					else
					{
						weightedPrice += ( double )( price - curMin ) * curFactor;
						break; // done with calculation
					}
				}
			}
			// A zero price returns 1 instead of dividing by zero; a negative price returns 0.
			return price != 0 ? weightedPrice / ( double )price : 1;
		}

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone( GraphCloneContext context )
		{
			MarkupReductions clone = (MarkupReductions)context.GetClone( this );
			if( clone == null )
			{
				clone = new MarkupReductions();
				context.RegisterClone( this, clone );
				clone.CopyFrom( context, this );
			}
			return clone;
		}

		/// <summary>
		/// The read-only flag is not copied, so a graph clone of a read-only instance is writable.
		/// </summary>
		private void CopyFrom( GraphCloneContext context, MarkupReductions from )
		{
			id = from.id;
			min1 = from.min1;
			factor1 = from.factor1;
			min2 = from.min2;
			factor2 = from.factor2;
			min3 = from.min3;
			factor3 = from.factor3;
		}

		#endregion

		#region IRevisionable Members

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}
		/// <summary>
		/// There are no children, so applyToChildren has no effect.
		/// </summary>
		public bool SetIsReadOnly( bool isReadOnly, bool applyToChildren )
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			return wasReadOnly;
		}

		public IRevisionable CreateNewRevision()
		{
			MarkupReductions clone = new MarkupReductions();
			clone.CopyFrom( new GraphCloneContext(), this );
			clone.SetIsReadOnly( false, true );
			return clone;
		}
		#endregion

		protected void AssertWritable()
		{
			if( isReadOnly )
			{
				throw new NotSupportedException( "The object is readonly" );
			}
		}
	}
}
