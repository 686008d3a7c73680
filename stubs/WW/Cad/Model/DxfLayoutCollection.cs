// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using WW.Cad.Model.Objects;

namespace WW.Cad.Model
{
    /// <summary>The layouts of a model; adding a layout makes the model its owner.</summary>
    public class DxfLayoutCollection : DxfNamedCollection<DxfLayout>
    {
        private readonly DxfModel model;

        internal DxfLayoutCollection(DxfModel model)
            : base(layout => layout.Name)
        {
            this.model = model;
        }

        protected override void InsertItem(int index, DxfLayout item)
        {
            base.InsertItem(index, item);
            item.Model = model;
        }

        protected override void SetItem(int index, DxfLayout item)
        {
            base.SetItem(index, item);
            item.Model = model;
        }
    }
}
