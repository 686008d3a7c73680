/*
 * Request data contract with a single method that accepts an IRequestDataVisitor.
 */
namespace ALTENOR.Report
{
	public interface IRequestData
	{
        void Accept(IRequestDataVisitor visitor);
    }
}
