using System.Collections.Generic;
using WW.Math;

namespace ALTENOR.Data
{
	/// <summary>
	/// Treats points within the length tolerance of <see cref="Comparer"/> as the same point. All
	/// points share one hash code, because nearby points must land in the same bucket.
	/// </summary>
	public class DistinctPoint2DComparer : IEqualityComparer<Point2D>
	{
		public bool Equals(Point2D x, Point2D y)
		{
			return Comparer.AreApproxEqual(x, y);
		}

		public int GetHashCode(Point2D obj)
		{
			return 0;
		}
	}
}
