// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>A block reference: the block's entities moved so that its base point lies at InsertionPoint.</summary>
    public class DxfInsert : DxfEntity
    {
        public DxfInsert(DxfBlock block, Point3D insertionPoint)
        {
            Block = block;
            InsertionPoint = insertionPoint;
        }

        public DxfBlock Block { get; set; }

        public Point3D InsertionPoint { get; set; }

        /// <summary>Block coordinates to the coordinates of the insert's owner.</summary>
        internal Matrix4D GetTransform()
        {
            Point3D basePoint = Block == null ? Point3D.Zero : Block.BasePoint;
            return Transformation4D.Translation(InsertionPoint - basePoint);
        }

        internal override void ResolveReferences(CloneContext context)
        {
            base.ResolveReferences(context);
            Block = context.Resolve(Block);
        }
    }
}
