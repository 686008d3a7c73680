/*
 * Declares graph cloning, with a context passed to each clone call and to CreateCloneHandler.
 */
namespace ALTENOR
{
	public delegate IGraphCloneable CreateCloneHandler(GraphCloneContext context);

	public interface IGraphCloneable
	{
		IGraphCloneable GraphClone(GraphCloneContext context);
	}
}
