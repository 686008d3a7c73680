/*
 * Holds the fixed set of layer names for the building scene, as string constants plus an array
 * that lists all of them. SceneDrawing creates one DxfLayer named by each constant and adds it to
 * its model.
 */
namespace ALTENOR.Dxf
{
    public static class LayerNames
    {
        /// <summary>
        /// Each value is the exact layer name given to the DxfLayer, spaces and capitals included.
        /// Changing a value renames that layer in every model built afterwards.
        /// </summary>
        public const string BuildingStruts = "Building Struts";
        public const string DoorsWindowsVents = "Doors windows vents";
        public const string Facia = "Facia";
        public const string FloorSurface = "Floor surface";
        public const string FrameLines = "Frame lines";
        public const string FramedOpenings = "Framed openings";
        public const string LightPanels = "Light panels";
        public const string PartialWalls = "Partial walls";
        public const string PartitionWalls = "Partition walls";
        public const string RoofPurlins = "Roof purlins";
        public const string RoofSurface = "Roof surface";
        public const string Soffit = "Soffit";
        public const string WallGirts = "Wall girts";
        public const string WallSurfaces = "Wall surfaces";
        public const string WindBracing = "Wind bracing";

        /// <summary>
        /// Lists all fifteen constants in the order they are declared. A new name must be added
        /// here as well as declared above, or code that iterates All won't see it. SceneDrawing
        /// builds its layers from the individual constants, not from this array.
        /// </summary>
        public static readonly string[] All = new[] { 
                                                      BuildingStruts, 
                                                      DoorsWindowsVents, 
                                                      Facia, 
                                                      FloorSurface, 
                                                      FrameLines, 
                                                      FramedOpenings, 
                                                      LightPanels, 
                                                      PartialWalls, 
                                                      PartitionWalls, 
                                                      RoofPurlins, 
                                                      RoofSurface, 
                                                      Soffit, 
                                                      WallGirts, 
                                                      WallSurfaces, 
                                                      WindBracing 
                                                    };
    }
}
