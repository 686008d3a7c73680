/*
 * Builds a seven-page approval drawing set from a template model. The Cover and Notes layouts are
 * used directly from the given model. The Drawing layout is cloned five times, each clone into its
 * own new DxfModel, for the left, right, front and back walls and the floor. CreateDrawings then
 * fills each page in a fixed order, passing a shared page counter so pages are numbered 1 to 7.
 * Pages lists them in that same order.
 */
using System.Collections.Generic;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using ALTENOR.Dxf;
using WW.Cad.Drawing;
using WW.Cad.Base;
using WW.Cad.Resources;
using ALTENOR.Data.Business;
using WW.Math;
using WW.Cad.Model.Objects;
using static ALTENOR.Dxf.Approval.DxfApprovalDrawingCreator;

namespace ALTENOR.Dxf.Approval
{
    public class DxfApprovalDrawings
    {
        Job job;
        JobBuilding jobBuilding;
        private Dictionary<string, string> replacementStrings;
        object[] infoProviders;
        /// <summary>
        /// Total page count passed to every page drawer; it equals the seven layouts added to
        /// pages.
        /// </summary>
        private int nrOfPages;
        private bool colorWallPanels;

        DxfLayout coverSheet;
        DxfLayout notesSheet;
        DxfLayout leftWallDrawing;
        DxfLayout rightWallDrawing;
        DxfLayout frontWallDrawing;
        DxfLayout backWallDrawing;
        DxfLayout floorDrawing;

        System.Drawing.Color backGroundColor = System.Drawing.Color.Black;

        List<DxfLayout> pages = new List<DxfLayout>();

        /// <summary>
        /// Constructor
        /// </summary>
        public DxfApprovalDrawings(DxfModel model, Job job, JobBuilding jobBuilding, bool colorWallPanels, Dictionary<string, string> replacementStrings, params object[] infoProviders)
        {
            this.job = job;
            this.jobBuilding = jobBuilding;
            this.colorWallPanels = colorWallPanels;
            this.replacementStrings = replacementStrings;
            this.infoProviders = infoProviders;

            nrOfPages = 7;

            // These two layouts are drawn on in place, so the passed-in model itself is modified.
            this.coverSheet = model.Layouts["Cover"];
            this.notesSheet = model.Layouts["Notes"];

            DxfLayout drawingLayout = model.Layouts["Drawing"];
            DxfModel m;
            CloneContext c;

            m = new DxfModel();
            // CloneMissing lets the clone bring along the objects it references that the new empty
            // model lacks. ResolveReferences is called after Clone and before the layout is added,
            // so the copy points into its own model.
            c = new CloneContext(m, ReferenceResolutionType.CloneMissing);
            this.leftWallDrawing = (DxfLayout)drawingLayout.Clone(c);
            c.ResolveReferences();
            this.leftWallDrawing.Name = "Left wall";
            // Each wall and floor page lives in a separate model, so drawing on one clone cannot
            // affect another.
            m.Layouts.Add(this.leftWallDrawing);

            m = new DxfModel();
            c = new CloneContext(m, ReferenceResolutionType.CloneMissing);
            this.rightWallDrawing = (DxfLayout)drawingLayout.Clone(c);
            c.ResolveReferences();
            this.rightWallDrawing.Name = "Right wall";
            m.Layouts.Add(this.rightWallDrawing);

            m = new DxfModel();
            c = new CloneContext(m, ReferenceResolutionType.CloneMissing);
            this.frontWallDrawing = (DxfLayout)drawingLayout.Clone(c);
            c.ResolveReferences();
            this.frontWallDrawing.Name = "Front wall";
            m.Layouts.Add(this.frontWallDrawing);

            m = new DxfModel();
            c = new CloneContext(m, ReferenceResolutionType.CloneMissing);
            this.backWallDrawing = (DxfLayout)drawingLayout.Clone(c);
            c.ResolveReferences();
            this.backWallDrawing.Name = "Back wall";
            m.Layouts.Add(this.backWallDrawing);

            m = new DxfModel();
            c = new CloneContext(m, ReferenceResolutionType.CloneMissing);
            this.floorDrawing = (DxfLayout)drawingLayout.Clone(c);
            c.ResolveReferences();
            this.floorDrawing.Name = "Floor";
            m.Layouts.Add(this.floorDrawing);

            CreateDrawings(this.coverSheet, this.notesSheet, this.leftWallDrawing, this.rightWallDrawing, this.frontWallDrawing, this.backWallDrawing, this.floorDrawing);

            this.pages.AddRange(new DxfLayout[] { this.coverSheet, this.notesSheet, this.leftWallDrawing, this.rightWallDrawing, this.frontWallDrawing, this.backWallDrawing, this.floorDrawing });
        }

        public List<DxfLayout> Pages { get { return this.pages; } }

        public DxfLayout CoverSheet { get { return this.coverSheet; } }
        public DxfLayout NotesSheet { get { return this.notesSheet; } }
        public DxfLayout LeftWallDrawing { get { return this.leftWallDrawing; } }
        public DxfLayout RightWallDrawing { get { return this.rightWallDrawing; } }
        public DxfLayout FrontWallDrawing { get { return this.frontWallDrawing; } }
        public DxfLayout BackWallDrawing { get { return this.backWallDrawing; } }
        public DxfLayout FloorDrawing { get { return this.floorDrawing; } }

        void CreateDrawings(DxfLayout coverSheet, DxfLayout notesSheet, DxfLayout leftWallDrawing, DxfLayout rightWallDrawing, DxfLayout frontWallDrawing, DxfLayout backWallDrawing, DxfLayout floorDrawing)
        {
            // The call order fixes the page numbers: cover 1, notes 2, left 3, right 4, front 5,
            // back 6, floor 7. Each creator reads pageNr and post-increments it through the ref.
            int pageNr = 1;
            CreateCoverSheet(coverSheet, ref pageNr);
            CreateNotesSheet(notesSheet, ref pageNr);
            CreateLeftWallDrawing(leftWallDrawing, ref pageNr);
            CreateRightWallDrawing(rightWallDrawing, ref pageNr);
            CreateFrontWallDrawing(frontWallDrawing, ref pageNr);
            CreateBackWallDrawing(backWallDrawing, ref pageNr);
            CreateFloorDrawing(floorDrawing, ref pageNr);
        }

        void CreateCoverSheet(DxfLayout layout, ref int pageNr)
        {
            Cover coverDrawing = new Cover(layout, this.job, this.jobBuilding.Building, pageNr++, nrOfPages, this.replacementStrings, infoProviders);

            coverDrawing.DrawCover();
        }

        void CreateNotesSheet(DxfLayout layout, ref int pageNr)
        {
            // Draws this page with the same Cover drawer as the cover sheet, but on the notes
            // layout and with the next page number.
            Cover coverDrawing = new Cover(layout, this.job, this.jobBuilding.Building, pageNr++, nrOfPages, this.replacementStrings, infoProviders);

            coverDrawing.DrawCover();
        }

        void CreateLeftWallDrawing(DxfLayout layout, ref int pageNr)
        {
            EndWall wallDrawing = new EndWall(layout, this.job, this.jobBuilding.Building, pageNr++, nrOfPages, this.replacementStrings, infoProviders);
            // Must be set before DrawLeftWall, since drawing reads the panel-colour choice.
            wallDrawing.ColorWallPanels = this.colorWallPanels;

            wallDrawing.DrawLeftWall();
        }

        void CreateRightWallDrawing(DxfLayout layout, ref int pageNr)
        {
            EndWall wallDrawing = new EndWall(layout, this.job, this.jobBuilding.Building, pageNr++, nrOfPages, this.replacementStrings, infoProviders);
            wallDrawing.ColorWallPanels = this.colorWallPanels;

            wallDrawing.DrawRightWall();
        }

        void CreateFrontWallDrawing(DxfLayout layout, ref int pageNr)
        {
            // Front and back use SideWall while left and right use EndWall; each gets the
            // panel-colour flag before drawing.
            SideWall wallDrawing = new SideWall(layout, this.job, this.jobBuilding.Building, pageNr++, nrOfPages, this.replacementStrings, infoProviders);
            wallDrawing.ColorWallPanels = this.colorWallPanels;

            wallDrawing.DrawFrontWall();
        }

        void CreateBackWallDrawing(DxfLayout layout, ref int pageNr)
        {
            SideWall wallDrawing = new SideWall(layout, this.job, this.jobBuilding.Building, pageNr++, nrOfPages, this.replacementStrings, infoProviders);
            wallDrawing.ColorWallPanels = this.colorWallPanels;

            wallDrawing.DrawBackWall();
        }

        void CreateFloorDrawing(DxfLayout layout, ref int pageNr)
        {
            // The floor drawer takes no panel-colour setting, unlike the wall drawers.
            Floor floorDrawing = new Floor(layout, this.job, this.jobBuilding.Building, pageNr++, nrOfPages, this.replacementStrings, infoProviders);

            floorDrawing.DrawFloor();
        }
    }
}
