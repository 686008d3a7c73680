/*
 * Produces quote text for a job's buildings and keeps the numbers that text needs on one shared
 * instance, created on first access through Instance. GetDxfDimensionStyleOverridesByJob picks the
 * linear unit format from the job's measurement system and sets ScalingFactor to match. The
 * description methods multiply every model length by ScalingFactor before formatting it with those
 * overrides, so the overrides method must run first for each job. The two Calculate methods reset
 * and rebuild the markup factors as products over markup layers. They write through Instance
 * rather than this, so all values live on the shared object.
 */
using System;
using System.Collections.Generic;

using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Query;

using ALTENOR.Security;

using WW.Math;
using WW.Cad.Model.Grips;
using WW.Cad.Model.Tables;
using WW.Cad.Model;
using WW.Cad.Base;

using WW.Cad.Model.Entities;

namespace ALTENOR.Presentation
{
    public class QuotePresentation
    {
        /// <summary>
        /// Multiplier from model lengths to the display unit. It is 0 until
        /// GetDxfDimensionStyleOverridesByJob sets it.
        /// </summary>
        private double scalingFactor;

        private double totalAccessoriesMarkupFactor;
        private double totalDoorMarkupFactor;

        private static QuotePresentation instance;

        public static QuotePresentation Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new QuotePresentation();
                }
                return instance;
            }
        }

        public double ScalingFactor
        {
            get { return this.scalingFactor; }
            set { this.scalingFactor = value; }
        }

        public double TotalAccessoriesMarkupFactor
        {
            get { return this.totalAccessoriesMarkupFactor; }
            set { this.totalAccessoriesMarkupFactor = value; }
        }

        public double TotalDoorMarkupFactor
        {
            get { return this.totalDoorMarkupFactor; }
            set { this.totalDoorMarkupFactor = value; }
        }

        // Calculates the total accessories markup factor from the job's markup layers.
        public void CalculateTotalAccessoriesMarkupFactor(Job job, Person user)
        {
            List<JobMarkup> jobMarkupLayers = job.GetJobMarkupLayers();

            // Accessories markup            
            Instance.TotalAccessoriesMarkupFactor = 1.0;
            // Layers compound. Fractions of 0.10 and 0.05 give 1.10 × 1.05 = 1.155, and an empty
            // layer list leaves 1.0.
            foreach (JobMarkup jobMarkup in jobMarkupLayers)
            {
                Instance.TotalAccessoriesMarkupFactor *= (1d + jobMarkup.AccessoriesFraction);
            }
        }

        public void CalculateTotalDoorMarkupFactor(Job job, Person user)
        {
            // Door layers come from the job's salesperson, whereas accessories layers come from
            // the job itself.
            List<BuildingMarkup> buildingMarkupLayers = job.SalesPerson.GetBuildingMarkupLayers();

            // Door markup
            Instance.TotalDoorMarkupFactor = 1.0;
            foreach (BuildingMarkup buildingMarkup in buildingMarkupLayers)
            {
                Instance.TotalDoorMarkupFactor *= (1d + buildingMarkup.DoorsFraction);
            }
        }

        /// <summary>
        /// Lists roof bay widths as counts of consecutive runs. Effective widths 6, 6, 8, 6 give "2
        /// x 6, 1 x 8, 1 x 6" once formatted, and no bays give an empty string.
        /// </summary>
        public static string GetSideWallBaySpacingDescription(Building building, DxfDimensionStyleOverrides dimStyleOverrides)
        {
            string result = string.Empty;
            List<Pair<double, int>> baySpacings = new List<Pair<double, int>>();
            Pair<double, int> previousBaySpacingInfo = null;
            foreach (RoofBay roofBay in building.RoofBays)
            {
                if (previousBaySpacingInfo == null)
                {
                    previousBaySpacingInfo = new Pair<double, int>(roofBay.EffectiveWidth, 1);
                    baySpacings.Add(previousBaySpacingInfo);
                    continue;
                }

                // Only neighbouring bays are merged, using a 1e-05 tolerance. Incrementing Second
                // updates the pair already in the list, because both references point to the same
                // object.
                if (MathUtil.AreApproxEqual(previousBaySpacingInfo.First, roofBay.EffectiveWidth, 1e-05))
                {
                    previousBaySpacingInfo.Second++;
                }
                else
                {
                    previousBaySpacingInfo = new Pair<double, int>(roofBay.EffectiveWidth, 1);
                    baySpacings.Add(previousBaySpacingInfo);
                }
            }

            bool first = true;
            foreach (Pair<double, int> baySpacingInfo in baySpacings)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    result += ", ";
                }

                string baySpacingText = DxfDimension.GetLinearMeasurementText(dimStyleOverrides, baySpacingInfo.First * Instance.ScalingFactor);
                result += baySpacingInfo.Second.ToString() + " x " + baySpacingText;
            }

            return result;
        }

        /// <summary>
        /// Describes a wall's openings in bay order, separated by commas, and skips inset side-wall
        /// bays.
        /// </summary>
        public static string GetFramedOpeningsDescription(Wall wall, DxfDimensionStyleOverrides dimStyleOverrides)
        {
            string result = string.Empty;
            foreach (Bay bay in wall.Bays)
            {
                EndWallBay endWallBay = bay as EndWallBay;
                SideWallBay sideWallBay = bay as SideWallBay;
                bool inset = sideWallBay != null && sideWallBay.IsInset;

                if (inset)
                {
                    continue;
                }

                // An end-wall bay with a wide opening is described by the bay width, clear height
                // and wedge size. Its framed openings are not listed.
                if (endWallBay != null && endWallBay.WideOpening != null)
                {
                    if (result.Length > 0)
                    {
                        result += ", ";
                    }
                    WideOpening wideOpening = endWallBay.WideOpening;
                    result += DxfDimension.GetLinearMeasurementText(dimStyleOverrides, bay.EffectiveWidth * Instance.ScalingFactor) +
                        " x " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, wideOpening.ClearOpeningHeight * Instance.ScalingFactor) +
                        " (wedge: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, wideOpening.WedgeSize * Instance.ScalingFactor) + ")";
                }
                else
                {
                    foreach (FramedOpening framedOpening in bay.FramedOpenings)
                    {
                        if (result.Length > 0)
                        {
                            result += ", ";
                        }
                        // An opening at floor level shows width x top. Otherwise the height shown
                        // is top minus sill: a top of 3 and a sill of 1 show a height of 2
                        // followed by "(sill: 1)", before scaling.
                        if (framedOpening.SillHeight == 0)
                        {
                            result += DxfDimension.GetLinearMeasurementText(dimStyleOverrides, framedOpening.Width * Instance.ScalingFactor) +
                                " x " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, framedOpening.Top * Instance.ScalingFactor);
                        }
                        else
                        {
                            result += DxfDimension.GetLinearMeasurementText(dimStyleOverrides, framedOpening.Width * Instance.ScalingFactor) +
                                " x " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, (framedOpening.Top - framedOpening.SillHeight) * Instance.ScalingFactor) +
                                " (sill: " + DxfDimension.GetLinearMeasurementText(dimStyleOverrides, framedOpening.SillHeight * Instance.ScalingFactor) + ")";
                        }
                    }
                }
            }

            return result;
        }

        public static DxfDimensionStyleOverrides GetDxfDimensionStyleOverridesByJob(Job job)
        {
            // Each call builds a new DxfModel and dimension style to hold the overrides.
            DxfDimensionStyleOverrides dimStyleOverrides = new DxfDimensionStyleOverrides(new DxfDimensionStyle(new DxfModel()));
            dimStyleOverrides.LinearUnitFormat = LinearUnitFormat.None;
            // Imperial uses the architectural format with 39.370078740157474, which is 1 / 0.0254
            // (inches per metre). Metric uses decimals with 1.0. Any other system keeps the format
            // at None and leaves ScalingFactor as it was.
            if (job.MeasurementsSystem == MeasurementsSystem.Imperial)
            {
                dimStyleOverrides.LinearUnitFormat = LinearUnitFormat.Architectural;
                Instance.ScalingFactor = 39.370078740157474;
            }
            else if (job.MeasurementsSystem == MeasurementsSystem.Metric)
            {
                dimStyleOverrides.LinearUnitFormat = LinearUnitFormat.Decimal;
                Instance.ScalingFactor = 1.0;
            }

            return dimStyleOverrides;
        }
    }
}
