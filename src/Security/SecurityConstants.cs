/*
 * Holds the call context data name as a const, which is inlined into callers at compile time.
 */
namespace ALTENOR.Security
{
	public static class SecurityConstants
	{
		public const string CallContextDataName = "contextdata";
	}
}
