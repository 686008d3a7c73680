/*
 * Preferred contact time slots coded in tens; None is the zero default.
 */
namespace ALTENOR.Data.Marketing
{
	public enum ContactTime
	{
		None = 0,
		Any = 10,
		Morning = 20,
		Afternoon = 30,
		Evening = 40
	}
}
