// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System;
using System.Collections.Generic;

namespace WW.Math.Geometry
{
    /// <summary>An interval on a line, from Start to End.</summary>
    [Serializable]
    public struct Segment1D
    {
        public double Start;
        public double End;

        public Segment1D(double start, double end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// The parts of the intervals in a that no interval of b covers, in increasing order,
        /// each with Start below End. Pieces of zero length are left out.
        /// </summary>
        public static IList<Segment1D> GetDifference(IList<Segment1D> a, IList<Segment1D> b)
        {
            List<Segment1D> remaining = Normalize(a);
            foreach (Segment1D cut in Normalize(b))
            {
                List<Segment1D> next = new List<Segment1D>(remaining.Count + 1);
                foreach (Segment1D s in remaining)
                {
                    if (cut.End <= s.Start || cut.Start >= s.End)
                    {
                        next.Add(s);
                        continue;
                    }
                    if (cut.Start > s.Start)
                        next.Add(new Segment1D(s.Start, cut.Start));
                    if (cut.End < s.End)
                        next.Add(new Segment1D(cut.End, s.End));
                }
                remaining = next;
            }
            return remaining;
        }

        /// <summary>The union of the intervals, each running upwards, sorted and merged.</summary>
        private static List<Segment1D> Normalize(IList<Segment1D> segments)
        {
            List<Segment1D> sorted = new List<Segment1D>(segments.Count);
            foreach (Segment1D s in segments)
            {
                sorted.Add(s.Start <= s.End ? s : new Segment1D(s.End, s.Start));
            }
            sorted.Sort((x, y) => x.Start.CompareTo(y.Start));
            List<Segment1D> merged = new List<Segment1D>(sorted.Count);
            foreach (Segment1D s in sorted)
            {
                if (merged.Count > 0 && s.Start <= merged[merged.Count - 1].End)
                {
                    Segment1D last = merged[merged.Count - 1];
                    merged[merged.Count - 1] = new Segment1D(last.Start, System.Math.Max(last.End, s.End));
                }
                else if (s.End > s.Start)
                {
                    merged.Add(s);
                }
            }
            return merged;
        }
    }
}
