// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using WW.Cad.Model.Entities;
using WW.Math;

namespace WW.Cad.Model.Tables
{
    /// <summary>A block definition. A block without a name is anonymous; the writer names it *U.</summary>
    public class DxfBlock
    {
        private readonly DxfEntityCollection entities = new DxfEntityCollection();

        public DxfBlock()
        {
        }

        public DxfBlock(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public Point3D BasePoint { get; set; }

        public DxfEntityCollection Entities { get { return entities; } }

        internal DxfBlock Clone(CloneContext context)
        {
            DxfBlock clone = new DxfBlock(Name) { BasePoint = BasePoint };
            foreach (DxfEntity entity in entities)
            {
                clone.entities.Add(entity.CloneEntity(context));
            }
            return clone;
        }
    }
}
