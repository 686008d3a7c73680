/*
 * Maps the bool that says whether a building has interior columns to a label: false reads "Clear
 * span" and true reads "Modular". GetFrameTypeName looks the value up in the shared All table.
 */
namespace ALTENOR.Presentation
{
    public class FrameTypeName : NamedObject<bool>
    {
        public static readonly FrameTypeName[] All = new FrameTypeName[]{
        new FrameTypeName(false, "Clear span"),
        new FrameTypeName(true, "Modular")
        };

        public FrameTypeName(bool hasInteriorColumns, string name)
            : base(hasInteriorColumns, name)
        { }

        public static FrameTypeName GetFrameTypeName(bool hasInteriorColumns)
        {
            return (FrameTypeName)GetNamedObject(hasInteriorColumns, All);
        }
    }
}
