/*
 * String constants; const values are copied into calling assemblies at compile time.
 */
namespace ALTENOR.Data
{
    public static class QuoteConstants
    {
        public const string ApplicationVersion = "2.0 Beta2";
        public const string UserKey = "";
    }
}
