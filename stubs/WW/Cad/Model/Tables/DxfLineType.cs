// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
using System.Linq;

namespace WW.Cad.Model.Tables
{
    /// <summary>A dash pattern: positive lengths are dashes, negative ones gaps, zero a dot.</summary>
    public class DxfLineType
    {
        public DxfLineType(string name, double[] pattern)
        {
            Name = name;
            Pattern = pattern ?? new double[0];
            Description = string.Empty;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public double[] Pattern { get; set; }

        /// <summary>The length of one repetition of the pattern.</summary>
        public double GetPatternLength()
        {
            return Pattern.Sum(length => System.Math.Abs(length));
        }

        internal DxfLineType CloneRecord()
        {
            return new DxfLineType(Name, (double[])Pattern.Clone()) { Description = Description };
        }
    }
}
