/*
 * Groups engineering and foundation plan fees and a base markup factor with the counties they
 * apply to. It has no read-only state: every setter writes straight through. Value comparison and
 * cloning treat the county list as references compared by Id.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class LocationBoundFees : IIdentifiable, ICloneable
	{
		private Guid id;
		private Guid logicalId;
		private string description = string.Empty;
		private decimal engineeringFees;
		private decimal foundationPlansFees;
		private double baseMarkupFactor;
		/// <summary>
		/// Exposed without a setter, so callers edit the list in place; CopyFrom refills it rather
		/// than replacing it.
		/// </summary>
		private List< County > counties = new List< County > ();

		public Guid Id
		{
			get { return id;  }
			set { id = value; }
		}

		public Guid LogicalId
		{
			get { return logicalId; }
			set
			{ logicalId = value;  }
		}

		public string Description
		{
			get { return description;  }
			set { description = value; }
		}

		public decimal EngineeringFees
		{
			get { return engineeringFees; }
			set { engineeringFees = value; }
		}

		public decimal FoundationPlansFees
		{
			get { return foundationPlansFees; }
			set { foundationPlansFees = value; }
		}

		public double BaseMarkupFactor
		{
			get { return baseMarkupFactor; }
			set { baseMarkupFactor = value;  }
		}

		public List< County > Counties
		{
			get { return counties; }
		}

		/// <summary>
		/// Id and LogicalId are left out; counties are compared by Id only after their counts
		/// match.
		/// </summary>
		public static bool AreValuesEqual( LocationBoundFees a, LocationBoundFees b )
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
					a.description == b.description &&
					Comparer.ArePricesEqual( a.engineeringFees, b.engineeringFees ) &&
					Comparer.ArePricesEqual( a.foundationPlansFees, b.foundationPlansFees ) &&
					Comparer.AreApproxEqual( a.baseMarkupFactor, b.baseMarkupFactor );
				if( equal )
				{
					//
					// compare counties by Id
					//
					if( a.counties.Count == b.counties.Count )
					{
						// For every county of a, scans all of b for one with the same Id, and
						// stops at the first county of a that has none.
						foreach( County aCounty in a.counties )
						{
							bool found = false;
							foreach( County bCounty in b.counties )
							{
								if( aCounty.Id == bCounty.Id )
								{
									found = true;
									break;
								}
							}
							if( !found )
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
			}
			return equal;
		}

		public override string ToString()
		{
			return string.Format( "{0} id = {1}, description = {2}", GetType().Name, id, description );
		}

		#region ICloneable Members
		public object Clone()
		{
			LocationBoundFees clone = new LocationBoundFees();
			clone.CopyFrom( this );
			return clone;
		}
		/// <summary>
		/// Copies fields and the county references into the existing list; the County objects are
		/// shared with the source, not cloned.
		/// </summary>
		public void CopyFrom( LocationBoundFees from )
		{
			id = from.id;
			logicalId = from.logicalId;
			description = from.description;
			engineeringFees = from.engineeringFees;
			foundationPlansFees = from.foundationPlansFees;
			baseMarkupFactor = from.baseMarkupFactor;
			counties.Clear();
			counties.AddRange( from.counties );
		}
		#endregion ICloneable Members
	}
}
