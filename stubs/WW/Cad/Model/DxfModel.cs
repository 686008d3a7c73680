// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;

namespace WW.Cad.Model
{
    /// <summary>
    /// A drawing: tables, blocks, model-space entities and layouts. A new model holds layer "0",
    /// the dimension style "Standard" as header style and the model-space layout "Model".
    /// </summary>
    public class DxfModel
    {
        private readonly DxfNamedCollection<DxfLayer> layers = new DxfNamedCollection<DxfLayer>(layer => layer.Name);
        private readonly DxfNamedCollection<DxfLineType> lineTypes = new DxfNamedCollection<DxfLineType>(lineType => lineType.Name);
        private readonly DxfNamedCollection<DxfBlock> blocks = new DxfNamedCollection<DxfBlock>(block => block.Name);
        private readonly DxfNamedCollection<DxfDimensionStyle> dimensionStyles = new DxfNamedCollection<DxfDimensionStyle>(style => style.Name);
        private readonly DxfLayoutCollection layouts;
        private readonly DxfLayout modelLayout;
        private readonly DxfHeader header;

        public DxfModel()
        {
            layers.Add(new DxfLayer("0"));
            DxfDimensionStyle standard = new DxfDimensionStyle(this);
            dimensionStyles.Add(standard);
            header = new DxfHeader(standard);
            layouts = new DxfLayoutCollection(this);
            modelLayout = new DxfLayout("Model", false);
            layouts.Add(modelLayout);
            ActiveLayout = modelLayout;
        }

        public DxfHeader Header { get { return header; } }

        public DxfNamedCollection<DxfLayer> Layers { get { return layers; } }

        public DxfNamedCollection<DxfLineType> LineTypes { get { return lineTypes; } }

        public DxfNamedCollection<DxfBlock> Blocks { get { return blocks; } }

        public DxfLayoutCollection Layouts { get { return layouts; } }

        /// <summary>The model-space entities (the entities of the layout "Model").</summary>
        public DxfEntityCollection Entities { get { return modelLayout.Entities; } }

        /// <summary>The layout shown when the drawing opens: "Model" unless a read file says otherwise.</summary>
        public DxfLayout ActiveLayout { get; internal set; }

        internal DxfNamedCollection<DxfDimensionStyle> DimensionStyles { get { return dimensionStyles; } }
    }
}
