// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Drawing;
using WW.Cad.Model.Tables;

namespace WW.Cad.Model.Entities
{
    /// <summary>
    /// Base of the drawing entities. An empty Color (the default) means "by layer"; a null Layer
    /// means layer "0" and a null LineType the layer's (continuous) line type.
    /// </summary>
    public abstract class DxfEntity
    {
        public DxfLayer Layer { get; set; }

        public Color Color { get; set; }

        public DxfLineType LineType { get; set; }

        /// <summary>A deep copy that still refers to the source's tables until the context resolves them.</summary>
        internal DxfEntity CloneEntity(CloneContext context)
        {
            DxfEntity clone = (DxfEntity)MemberwiseClone();
            clone.CopyParts(context);
            context.RegisterClone(clone);
            return clone;
        }

        /// <summary>Replaces the parts a memberwise copy would share with the source by copies.</summary>
        internal virtual void CopyParts(CloneContext context)
        {
        }

        internal virtual void ResolveReferences(CloneContext context)
        {
            Layer = context.Resolve(Layer);
            LineType = context.Resolve(LineType);
        }
    }
}
