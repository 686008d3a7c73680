/*
 * Query result kinds with implicit values: Customer is zero and Job is one.
 */
namespace ALTENOR.Query
{
	public enum ResultType
	{
		Customer,
		Job
	}
}
