// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Collections.Generic;
using System.Linq;
using WW.Cad.Model.Entities;

namespace WW.Cad.Model.Objects
{
    /// <summary>
    /// A layout: the model-space one ("Model", whose entities are the model's) or a paper-space
    /// sheet whose entities include the viewports that show model space.
    /// </summary>
    public class DxfLayout
    {
        private DxfEntityCollection entities = new DxfEntityCollection();

        public DxfLayout()
        {
            PaperSpace = true;
        }

        internal DxfLayout(string name, bool paperSpace)
        {
            Name = name;
            PaperSpace = paperSpace;
        }

        public string Name { get; set; }

        public bool PaperSpace { get; set; }

        /// <summary>The model the layout was added to.</summary>
        public DxfModel Model { get; internal set; }

        public DxfEntityCollection Entities { get { return entities; } }

        /// <summary>The viewports among the layout's entities.</summary>
        public IEnumerable<DxfViewport> Viewports
        {
            get { return entities.OfType<DxfViewport>(); }
        }

        /// <summary>
        /// A deep copy of the layout with its entities and viewports (which keep their ids). The
        /// copy's layers, line types, blocks and dimension styles are those of the source until
        /// context.ResolveReferences() points them into the context's target model.
        /// </summary>
        public object Clone(CloneContext context)
        {
            DxfLayout clone = new DxfLayout(Name, PaperSpace);
            foreach (DxfEntity entity in entities)
            {
                clone.entities.Add(entity.CloneEntity(context));
            }
            return clone;
        }
    }
}
