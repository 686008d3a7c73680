/*
 * Takes a serializable snapshot of a building's frame profile, width, length, front and back eave
 * heights and front and back roof slopes. The Building-based constructor copies these values once.
 * Because the numeric values are doubles, later changes to the Building's dimensions don't reach
 * an existing summary. The setters let a summary be built or adjusted without any Building at all.
 */
namespace ALTENOR.Query
{
    using System;
    using ALTENOR.Data;

    [Serializable()]
    public class BuildingSummary
    {
        private FrameProfile frameProfile;
        private double width;
        private double length;
        private double frontEaveHeight;
        private double backEaveHeight;
        private double backRoofSlope;
        private double frontRoofSlope;

        /// <summary>
        /// Leaves every field at its default, a null FrameProfile and zero for each double, so
        /// callers can fill the summary in through the setters.
        /// </summary>
        public BuildingSummary()
        {
        }

        /// <summary>
        /// The building must be non-null, and so must its FrontWall and BackWall, because their
        /// EaveHeight values are read without any null check.
        /// </summary>
        public BuildingSummary(Building building)
        {
            this.frameProfile = building.FrameProfile;
            this.width = building.Width;
            this.length = building.Length;
            this.frontEaveHeight = building.FrontWall.EaveHeight;
            this.backEaveHeight = building.BackWall.EaveHeight;
            this.frontRoofSlope = building.FrontRoofSlope;
            this.backRoofSlope = building.BackRoofSlope;
        }

        public FrameProfile FrameProfile
        {
            get { return this.frameProfile; }
            set { this.frameProfile = value; }
        }

        public double Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        public double Length
        {
            get { return this.length; }
            set { this.length = value; }
        }

        public double FrontEaveHeight
        {
            get { return this.frontEaveHeight; }
            set { this.frontEaveHeight = value; }
        }

        public double BackEaveHeight
        {
            get { return this.backEaveHeight; }
            set { this.backEaveHeight = value; }
        }

        public double BackRoofSlope
        {
            get { return this.backRoofSlope; }
            set { this.backRoofSlope = value; }
        }

        public double FrontRoofSlope
        {
            get { return this.frontRoofSlope; }
            set { this.frontRoofSlope = value; }
        }
    }
}
