/*
 * Pairs the two girt placement flags with display names: false is "Bypass" and true is "Flush".
 * The static All array is the list that lookups search.
 */
namespace ALTENOR.Presentation
{
    public class SideWallGirtTypeName : NamedObject<bool>
    {
        /// <summary>
        /// Both flag values appear exactly once, so the lookup below can find an entry for either
        /// value.
        /// </summary>
        public static readonly SideWallGirtTypeName[] All = new SideWallGirtTypeName[]
        {
            new SideWallGirtTypeName(false, "Bypass"),
            new SideWallGirtTypeName(true, "Flush")
        };

        public SideWallGirtTypeName(bool sideWallGirtFlush, string name) : base(sideWallGirtFlush, name)
        {
        }

        /// <summary>
        /// Searches All through the base lookup for the entry whose value matches the flag, then
        /// casts it back to this type.
        /// </summary>
        public static SideWallGirtTypeName GetSideWallGirtTypeName(bool sideWallGirtFlush)
        {
            return (SideWallGirtTypeName)NamedObject<bool>.GetNamedObject(sideWallGirtFlush, SideWallGirtTypeName.All);
        }
    }
}
