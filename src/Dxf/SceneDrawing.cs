/*
 * Owns a new DxfModel that is pre-loaded with one layer per LayerNames constant, together with the
 * rendering options and a list of per-entity render info. Drawing creators can then put entities
 * on these named layers. The constructor creates all fifteen layers and adds each one to the
 * model's layer table once. After that, the layers are only exposed through read-only properties,
 * and nothing here removes or replaces them. Both constructors end in the RenderingOptions one. A
 * null RenderingOptions, or a null JobPresentation, falls back to the default options.
 */
using System.Collections.Generic;
using ALTENOR.Drawing;
using WW.Cad.Model;
using WW.Cad.Model.Tables;
using ALTENOR.Presentation;

namespace ALTENOR.Dxf
{
    public class SceneDrawing
    {
        /// <summary>
        /// Never null after construction, because of the fallback in the constructor.
        /// </summary>
        private RenderingOptions renderingOptions;
        private DxfModel model;
        private DxfLayer layerBuildingStruts;
        private DxfLayer layerDoorsWindowsVents;
        private DxfLayer layerFacia;
        private DxfLayer layerFloorSurface;
        private DxfLayer layerFrameLines;
        private DxfLayer layerFramedOpenings;
        private DxfLayer layerLightPanels;
        private DxfLayer layerPartialWalls;
        private DxfLayer layerPartitionWalls;
        private DxfLayer layerRoofPurlins;
        private DxfLayer layerRoofSurface;
        private DxfLayer layerSoffit;
        private DxfLayer layerWallGirts;
        private DxfLayer layerWallSurfaces;
        private DxfLayer layerWindBracing;

        /// <summary>
        /// Exposed by reference through EntityRenderInfoList, so anyone holding that property can
        /// add to it or clear it. This class never fills it itself.
        /// </summary>
        private List<EntityRenderInfo> entityRenderInfoList = new List<EntityRenderInfo>();

        public SceneDrawing(RenderingOptions renderingOptions)
        {
            // Replacing a null argument with defaults means later readers of RenderingOptions need
            // no null check.
            this.renderingOptions = renderingOptions ?? new RenderingOptions();

            // Each layer object is kept in a field and also added to the model's layer table. The
            // object a Layer property returns is therefore the same instance the model holds, and
            // entities placed on it belong to this model's table.
            model = new DxfModel();
            layerBuildingStruts = new DxfLayer(LayerNames.BuildingStruts);
            model.Layers.Add(layerBuildingStruts);
            layerDoorsWindowsVents = new DxfLayer(LayerNames.DoorsWindowsVents);
            model.Layers.Add(layerDoorsWindowsVents);
            layerFacia = new DxfLayer(LayerNames.Facia);
            model.Layers.Add(layerFacia);
            layerFloorSurface = new DxfLayer(LayerNames.FloorSurface);
            model.Layers.Add(layerFloorSurface);
            layerFrameLines = new DxfLayer(LayerNames.FrameLines);
            model.Layers.Add(layerFrameLines);
            layerFramedOpenings = new DxfLayer(LayerNames.FramedOpenings);
            model.Layers.Add(layerFramedOpenings);
            layerLightPanels = new DxfLayer(LayerNames.LightPanels);
            model.Layers.Add(layerLightPanels);
            layerPartialWalls = new DxfLayer(LayerNames.PartialWalls);
            model.Layers.Add(layerPartialWalls);
            layerPartitionWalls = new DxfLayer(LayerNames.PartitionWalls);
            model.Layers.Add(layerPartitionWalls);
            layerRoofPurlins = new DxfLayer(LayerNames.RoofPurlins);
            model.Layers.Add(layerRoofPurlins);
            layerRoofSurface = new DxfLayer(LayerNames.RoofSurface);
            model.Layers.Add(layerRoofSurface);
            layerSoffit = new DxfLayer(LayerNames.Soffit);
            model.Layers.Add(layerSoffit);
            layerWallGirts = new DxfLayer(LayerNames.WallGirts);
            model.Layers.Add(layerWallGirts);
            layerWallSurfaces = new DxfLayer(LayerNames.WallSurfaces);
            model.Layers.Add(layerWallSurfaces);
            layerWindBracing = new DxfLayer(LayerNames.WindBracing);
            model.Layers.Add(layerWindBracing);
        }

        /// <summary>
        /// Converts the presentation first. A null presentation ends up as default options, not as
        /// a null reference.
        /// </summary>
        public SceneDrawing(JobPresentation jobPresentation) : this(RenderingOptions.FromJobPresentation(jobPresentation))
        {
        }

        /// <summary>
        /// Returns the object chosen at construction, not a copy. RenderingOptions has public
        /// setters, so changes made through this reference affect everyone who holds it.
        /// </summary>
        public RenderingOptions RenderingOptions
        {
            get { return renderingOptions; }
        }

        /// <summary>
        /// Created in the constructor and never replaced, so every layer exposed here belongs to
        /// this model.
        /// </summary>
        public DxfModel Model
        {
            get { return model; }
        }

        /// <summary>
        /// Each layer property returns the instance already registered in Model. None of them is
        /// ever null.
        /// </summary>
        public DxfLayer LayerBuildingStruts
        {
            get { return layerBuildingStruts; }
        }

        public DxfLayer LayerDoorsWindowsVents
        {
            get { return layerDoorsWindowsVents; }
        }

        public DxfLayer LayerFacia
        {
            get { return layerFacia; }
        }

        public DxfLayer LayerFloorSurface
        {
            get { return layerFloorSurface; }
        }

        public DxfLayer LayerFrameLines
        {
            get { return layerFrameLines; }
        }

        public DxfLayer LayerFramedOpenings
        {
            get { return layerFramedOpenings; }
        }

        public DxfLayer LayerLightPanels
        {
            get { return layerLightPanels; }
        }

        public DxfLayer LayerPartialWalls
        {
            get { return layerPartialWalls; }
        }

        public DxfLayer LayerPartitionWalls
        {
            get { return layerPartitionWalls; }
        }

        public DxfLayer LayerRoofPurlins
        {
            get { return layerRoofPurlins; }
        }

        public DxfLayer LayerRoofSurface
        {
            get { return layerRoofSurface; }
        }

        public DxfLayer LayerSoffit
        {
            get { return layerSoffit; }
        }

        public DxfLayer LayerWallGirts
        {
            get { return layerWallGirts; }
        }

        public DxfLayer LayerWallSurfaces
        {
            get { return layerWallSurfaces; }
        }

        public DxfLayer LayerWindBracing
        {
            get { return layerWindBracing; }
        }

        /// <summary>
        /// Returns the same list on every call, so additions made by one caller are seen by all.
        /// </summary>
        public List<EntityRenderInfo> EntityRenderInfoList
        {
            get { return entityRenderInfoList; }
        }
    }
}
