/*
 * Rounds prices to four decimals, and midpoints go to the even digit.
 */
using System;
namespace ALTENOR.Data.Business {
	public static class BusinessUtil {
		public static decimal RoundPrice(decimal price) {
			return Math.Round(price, 4);
		}
	}
}
