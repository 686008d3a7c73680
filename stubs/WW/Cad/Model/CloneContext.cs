// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Collections.Generic;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;

namespace WW.Cad.Model
{
    /// <summary>
    /// Carries a deep copy into a target model. Cloned entities keep pointing at the source's
    /// layers, line types, blocks and dimension styles until ResolveReferences maps each of them
    /// to the target's entry of the same name, cloning the missing ones into the target.
    /// </summary>
    public class CloneContext
    {
        private readonly DxfModel targetModel;
        private readonly List<DxfEntity> clonedEntities = new List<DxfEntity>();
        private readonly Dictionary<object, object> resolved = new Dictionary<object, object>();

        public CloneContext(DxfModel targetModel, ReferenceResolutionType resolutionType)
        {
            this.targetModel = targetModel;
        }

        /// <summary>Points the references of everything cloned so far into the target model.</summary>
        public void ResolveReferences()
        {
            // Cloning a missing block adds its entities to the list, so it is walked by index.
            for (int i = 0; i < clonedEntities.Count; i++)
            {
                clonedEntities[i].ResolveReferences(this);
            }
            clonedEntities.Clear();
        }

        internal void RegisterClone(DxfEntity clone)
        {
            clonedEntities.Add(clone);
        }

        internal DxfLayer Resolve(DxfLayer layer)
        {
            return Resolve(layer, targetModel.Layers, l => l.Name, l => new DxfLayer(l.Name) { Color = l.Color });
        }

        internal DxfLineType Resolve(DxfLineType lineType)
        {
            return Resolve(lineType, targetModel.LineTypes, l => l.Name, l => l.CloneRecord());
        }

        internal DxfDimensionStyle Resolve(DxfDimensionStyle style)
        {
            return Resolve(style, targetModel.DimensionStyles, s => s.Name, s => s.CloneRecord());
        }

        internal DxfBlock Resolve(DxfBlock block)
        {
            return Resolve(block, targetModel.Blocks, b => b.Name, b => b.Clone(this));
        }

        private T Resolve<T>(T source, DxfNamedCollection<T> targetTable, System.Func<T, string> getName, System.Func<T, T> clone)
            where T : class
        {
            if (source == null)
            {
                return null;
            }
            object done;
            if (resolved.TryGetValue(source, out done))
            {
                return (T)done;
            }
            if (targetTable.Contains(source))
            {
                return source;
            }
            T result;
            string name = getName(source);
            if (name == null || !targetTable.TryGetValue(name, out result))
            {
                result = clone(source);
                targetTable.Add(result);
            }
            resolved[source] = result;
            return result;
        }
    }
}
