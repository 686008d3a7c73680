using System;
using System.Collections.Generic;

namespace ALTENOR.Data
{
	/// <summary>
	/// The cross-section sizes of a frame as drawn: the column depth, the flange thickness and the
	/// member widths along each segment of the frame.
	/// </summary>
	[Serializable]
	public class FrameShape
	{
		private double columnWidth;
		private double thickness;
		private List<SegmentWidths> segmentWidthsList = new List<SegmentWidths>();

		public FrameShape(double columnWidth, double thickness)
		{
			this.columnWidth = columnWidth;
			this.thickness = thickness;
		}

		/// <summary>
		/// The depth of the column section, in the plane of the frame.
		/// </summary>
		public double ColumnWidth
		{
			get { return columnWidth; }
		}

		/// <summary>
		/// The thickness of the frame across its plane (flange width).
		/// </summary>
		public double Thickness
		{
			get { return thickness; }
		}

		/// <summary>
		/// The widths of the frame's segments, in order along the frame.
		/// </summary>
		public List<SegmentWidths> SegmentWidthsList
		{
			get { return segmentWidthsList; }
		}
	}
}
