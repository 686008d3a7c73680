// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Collections.Generic;
using System.Linq;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>A hatch pattern: families of parallel continuous lines.</summary>
    public class DxfPattern
    {
        private readonly List<Line> lines = new List<Line>();

        public DxfPattern()
        {
        }

        public List<Line> Lines { get { return lines; } }

        internal DxfPattern Copy()
        {
            DxfPattern copy = new DxfPattern();
            copy.lines.AddRange(lines.Select(l => new Line { Angle = l.Angle, BasePoint = l.BasePoint, Offset = l.Offset }));
            return copy;
        }

        /// <summary>One family of lines through BasePoint at Angle, repeated every Offset.</summary>
        public class Line
        {
            /// <summary>Angle in radians.</summary>
            public double Angle { get; set; }

            public Point2D BasePoint { get; set; }

            public Vector2D Offset { get; set; }
        }
    }
}
