using System;
using WW.Math;

namespace ALTENOR.Data
{
	/// <summary>
	/// Value comparisons with the tolerances the model works with: lengths within 1e-05 m, prices
	/// within half a cent and date-times within the 1/300 s resolution of the database.
	/// </summary>
	public static class Comparer
	{
		private const double Tolerance = 1e-05;

		private const decimal PriceTolerance = 0.005m;

		private static readonly TimeSpan DateTimeTolerance = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 300);

		public static bool AreApproxEqual(double a, double b)
		{
			return Math.Abs(a - b) <= Tolerance;
		}

		/// <summary>
		/// Two nulls are equal; a null never equals a value.
		/// </summary>
		public static bool AreApproxEqual(double? a, double? b)
		{
			if (a.HasValue && b.HasValue)
				return AreApproxEqual(a.Value, b.Value);
			return !a.HasValue && !b.HasValue;
		}

		public static bool AreApproxEqual(Point2D a, Point2D b)
		{
			return AreApproxEqual(a.X, b.X) && AreApproxEqual(a.Y, b.Y);
		}

		/// <summary>
		/// Date-times that went through the database come back rounded, so they are equal within its
		/// resolution.
		/// </summary>
		public static bool AreEqual(DateTime a, DateTime b)
		{
			return (a - b).Duration() <= DateTimeTolerance;
		}

		public static bool AreEqual(DateTime? a, DateTime? b)
		{
			if (a.HasValue && b.HasValue)
				return AreEqual(a.Value, b.Value);
			return !a.HasValue && !b.HasValue;
		}

		/// <summary>
		/// Prices are equal when they differ by less than half a cent.
		/// </summary>
		public static bool ArePricesEqual(decimal a, decimal b)
		{
			return Math.Abs(a - b) < PriceTolerance;
		}
	}
}
