/*
 * Computes the smallest widths two neighbouring bays may take so that framed openings keep their
 * clearance from bay edges, from neighbouring openings and from the ends of the wall. End wall
 * bays go straight to the helper. Side wall bays are linked to the opposite wall through their
 * RoofBay, so each front bay's minimum also covers the back bay across from it. Back wall input is
 * first mapped onto the front bays, and the two results are swapped back at the end. Results only
 * ever rise above each bay's own GetMinWidth.
 */
using System;
using System.Linq;
using ALTENOR.Data;
namespace ALTENOR.Logic
{
    // Provides a means of calculating Bay's MinWidth property values 
    public class BayWidthUpdater
    {
        /// <summary>
        /// When leftBay is not an EndWallBay, both bays must be SideWallBay instances with RoofBay
        /// set, or the casts below yield null and the calls throw.
        /// </summary>
        public static void GetMinBayWidths(Bay leftBay, Bay rightBay, out double leftBayMinWidth, out double rightBayMinWidth)
        {
            EndWallBay endWallBay = leftBay as EndWallBay;
            if (endWallBay != null)
            {
                GetMinBayWidthsHelper(leftBay, rightBay, out leftBayMinWidth, out rightBayMinWidth);
            }
            else
            {
                SideWallBay leftSideWallBay = leftBay as SideWallBay;
                SideWallBay rightSideWallBay = rightBay as SideWallBay;
                // Back-wall bays are replaced by the front bays of their roof bays, with left and
                // right exchanged, so the work below always runs on front bays.
                bool isBackSidewall = leftSideWallBay.Wall.Side == Side.Back;
                if (isBackSidewall)
                {
                    SideWallBay temp = leftSideWallBay;
                    leftSideWallBay = rightSideWallBay.RoofBay.FrontBay;
                    rightSideWallBay = temp.RoofBay.FrontBay;
                }
                double leftBayWidth, rightBayWidth, leftBayWidthAdjacentOpenings, rightBayWidthAdjacentOpenings;
                GetMinBayWidthsHelper(leftSideWallBay, rightSideWallBay, out leftBayWidth, out rightBayWidth);
                // The back bays are passed in reverse order. rightBayWidthAdjacentOpenings is
                // therefore the minimum for the bay across from the left front bay, and
                // leftBayWidthAdjacentOpenings is the minimum for the bay across from the right
                // front bay.
                GetMinBayWidthsHelper(rightSideWallBay.RoofBay.BackBay, leftSideWallBay.RoofBay.BackBay, out leftBayWidthAdjacentOpenings, out rightBayWidthAdjacentOpenings);
                // Each front bay takes the larger of its own minimum and its opposite back bay's
                // minimum. For example, 3.0 on the front and 3.5 on the back gives 3.5.
                leftBayMinWidth = Math.Max(leftBayWidth, rightBayWidthAdjacentOpenings);
                rightBayMinWidth = Math.Max(rightBayWidth, leftBayWidthAdjacentOpenings);
                if (isBackSidewall)
                {
                    // Undoes the left and right exchange so the results line up with the bays the
                    // caller passed.
                    double temp = leftBayMinWidth;
                    leftBayMinWidth = rightBayMinWidth;
                    rightBayMinWidth = temp;
                }
            }
        }

        /// <summary>
        /// Both results start at the left bay's own minimum and only grow. The right bay result
        /// also starts no lower than rightBay.GetMinWidth.
        /// </summary>
        private static void GetMinBayWidthsHelper(Bay leftBay, Bay rightBay, out double leftBayMinWidth, out double rightBayMinWidth)
        {           
            // The right bay starts at no less than the left bay's minimum, and both values are
            // only raised after this.
            leftBayMinWidth = leftBay.GetMinWidth();
            rightBayMinWidth = Math.Max(leftBayMinWidth, rightBay.GetMinWidth());

            Wall wall = leftBay.Wall;
            // This is a position inside the left bay that is compared with the bay's width. A null
            // value means the left bay has no framed opening.
            double? rightMostOpeningRight = leftBay.GetRightMostOpeningRight(true);
            if (rightMostOpeningRight != null)
            {
                double temp = (double)rightMostOpeningRight;
                // Determine the minimum distance between the left bay's right-most framed opening and the left bay's right edge.
                double minDistance = wall.GetFramedOpeningMinDistanceToBayEdge();
                double? rightBayLeftMostOpeningLeft = rightBay.GetLeftMostOpeningLeft(true);
                if (rightBayLeftMostOpeningLeft != null)
                {
                    // If the right bay's first opening starts less than 0.4572 from that bay's
                    // left edge, the left bay must make up the difference. For example, an opening
                    // at 0.2 gives a clearance of at least about 0.2572, so an opening ending at
                    // 2.5 needs a width of 2.7572 or more.
                    minDistance = Math.Max(minDistance, 0.45720000000000005 - (double)rightBayLeftMostOpeningLeft);
                }
                temp += minDistance;
                if (temp > leftBayMinWidth)
                {
                    leftBayMinWidth = temp;
                }
            }
            else
            {
                // The loop walks the wall's bays in order, adding up EffectiveWidth, until it
                // reaches the first bay that has a framed opening. bayOffset is that opening's
                // position along the wall. passedLeftBay is set only when leftBay comes before
                // that bay.
                double offset = 0.0;
                double bayOffset = 0.0;
                FramedOpening framedOpening = null;
                bool passedLeftBay = false;
                foreach (Bay bay in wall.Bays)
                {
                    if (bay.FramedOpenings.Count > 0)
                    {
                        framedOpening = bay.FramedOpenings[0];
                        bayOffset = offset + framedOpening.Offset;
                        break;
                    }
                    else if (leftBay == bay)
                    {
                        passedLeftBay = true;
                    }
                    offset += bay.EffectiveWidth;
                }
                if (passedLeftBay && framedOpening != null)
                {
                    // Example: an opening at 2.3 along the wall, a left bay 2.0 wide and wall.Left
                    // at 0 give delta 0.3 and a minimum of 0.3096. An opening at 3.0 instead gives
                    // max(0, -0.3904), which is 0 and leaves the minimum unchanged.
                    double delta = bayOffset - leftBay.Width;
                   double minDistance = Math.Max(0, (wall.Left + 0.6096) - delta);
                    if (minDistance > leftBayMinWidth)
                    {
                        leftBayMinWidth = minDistance;
                    }
                }
            }

            // The same clearance rule is applied to the right bay's right-most opening and the bay
            // to its right. It is then also widened so the wall's right end keeps 0.6096 of
            // clearance.
            double? rightBayRightMostOpeningRight = rightBay.GetRightMostOpeningRight(true);
            if (rightBayRightMostOpeningRight != null)
            {
                double temp = (double)rightBayRightMostOpeningRight;
                
                // Determine the minimum distance between the right bay's right-most framed opening and the right bay's right edge.
                double minDistance = wall.GetFramedOpeningMinDistanceToBayEdge();
                // This is null when the right bay is the last one on the wall. Only the wall's own
                // minimum distance and the wall-end rule then apply.
                Bay rightBayRightBay = rightBay.GetRightBay();
                if (rightBayRightBay != null)
                {
                    double? rightBayRightBayLeftMostOpeningLeft = rightBayRightBay.GetLeftMostOpeningLeft(true);
                    if (rightBayRightBayLeftMostOpeningLeft != null)
                    {
                        minDistance = Math.Max(minDistance, 0.45720000000000005 - (double)rightBayRightBayLeftMostOpeningLeft);
                    }
                }
                double rightBayLeft = wall.GetBayLeft(rightBay);
                double rightBayRight = rightBayLeft + rightBay.Width;
                // Example: with wall.Right at 10 and the right bay ending at 9.8, the clearance
                // becomes at least 0.6096 - 0.2 = 0.4096.
                minDistance = Math.Max(minDistance, 0.6096 - (wall.Right - rightBayRight));
                temp += minDistance;
                if (temp > rightBayMinWidth)
                {
                    rightBayMinWidth = temp;
                }
            }                       
        }
    }
}
