/*
 * Fills a SceneDrawing with the 3D geometry of every building in a job, in two passes over the
 * job's buildings. The first pass draws each building through its own creator. The second pass
 * adds wrapped corners only after every building has been drawn. Before a lean-to is drawn, its
 * suppressed end walls are set from its parent's wrapped corners.
 */
using ALTENOR.Data;
using ALTENOR.Data.Business;
using WW.Cad.Drawing;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Math;
using WW.Math.Geometry;

namespace ALTENOR.Dxf
{
	public static class JobSceneBuilder
	{
		public static void PopulateJobBuildings(SceneDrawing drawing, Job job)
		{
			foreach(JobBuilding jobBuilding in job.Buildings)
			{
				DxfBuildingDrawingCreator drawingCreator = new DxfBuildingDrawingCreator(drawing, jobBuilding.Building);

				// Only a lean-to that has a parent gets suppressed end walls. The parent's wrapped
				// corners and the lean-to's attachment side decide which ones.
				if (jobBuilding.RelationshipType == BuildingRelationshipType.LeanTo && jobBuilding.ParentBuilding != null)
				{
					drawingCreator.SuppressedEndWalls = DxfWrapCornerDrawingCreator.GetSuppressedEndWalls(jobBuilding.ParentBuilding.Building.WrappedCorners, jobBuilding.AttachmentSide);
				}
				drawingCreator.GenerateBuildingDrawing();
			}

			// Add the wrapped corners to the 3D model.
			foreach(JobBuilding jobBuilding in job.Buildings)
			{
                // Buildings with no wrapped corners are skipped, so a corner creator is built only
                // for buildings that have some.
                if (jobBuilding.Building.WrappedCorners == WrappedCorners.None)
                {
                    continue;
                }
                DxfWrapCornerDrawingCreator wrapCornerDrawingCreator = new DxfWrapCornerDrawingCreator(drawing, job, jobBuilding);
                wrapCornerDrawingCreator.GenerateWrapCorners();
			}
		}
	}
}
