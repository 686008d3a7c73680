/*
 * Four sides Left, Front, Right, Back valued 0 to 3, the same as Side.
 */
namespace ALTENOR.Data
{
    public enum Direction { Left, Front, Right, Back }
}
