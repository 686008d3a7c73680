using System.Collections.Generic;

namespace ALTENOR.Data
{
	/// <summary>
	/// A run of adjacent bays on a wall that carry value-equal canopies, treated as one canopy.
	/// </summary>
	public class MergedBayCanopy
	{
		private Wall wall;
		private Canopy canopy;
		private int startBayIndex;
		private int endBayIndex;
		private double length;

		public MergedBayCanopy(Wall wall, Canopy canopy, int startBayIndex, int endBayIndex)
		{
			this.wall = wall;
			this.canopy = canopy;
			this.startBayIndex = startBayIndex;
			this.endBayIndex = endBayIndex;
			IList<Bay> bays = wall.Bays;
			this.length = 0;
			// The end index is inclusive, so length is the sum of the bay widths from start to
			// end.
			for (int i = startBayIndex; i <= endBayIndex; ++i)
			{
				this.length += bays[i].Width;
			}
		}

		public Wall Wall
		{
			get { return this.wall; }
		}

		public Canopy Canopy
		{
			get { return this.canopy; }
		}

		public int StartBayIndex
		{
			get { return this.startBayIndex; }
		}

		public int EndBayIndex
		{
			get { return this.endBayIndex; }
		}

		public double Length
		{
			get { return this.length; }
		}

		/// <summary>
		/// Gets the number of beams that you'd typically want at the highest height, for a single canopy.
		/// </summary>
		/// <value>The number of beams.</value>
		public int NumberOfBeams
		{
			// One beam per bay boundary. For example, bays 2 to 4 give 3 bays and 4 beams.
			get { return this.endBayIndex - this.startBayIndex + 2; }
		}

		/// <summary>
		/// Gets the merged bay canopies for a given wall.
		/// </summary>
		/// <param name="wall">The wall.</param>
		/// <returns>A list of <see cref="MergedBayCanopy"/> instances, each one representing the same
		/// sequence of bays that share the same canopy.</returns>
		public static List<MergedBayCanopy> GetMergedBayCanopies(Wall wall)
		{
			List<MergedBayCanopy> list =
				new List<MergedBayCanopy>();
			IList<Bay> bays = wall.Bays;
			Canopy prevCanopy = null;
			int startBayIndex = -1;
			for (int i = 0; i < bays.Count; ++i)
			{
				Bay bay = bays[i];
				if (bay.Canopy != null)
				{
					if (prevCanopy != null)
					{
						// Consecutive canopies are compared by value, not by reference, so
						// separate but equal canopies merge into one run.
						if (!Canopy.AreValuesEqual(prevCanopy, bay.Canopy))
						{
							list.Add(new MergedBayCanopy(wall, prevCanopy, startBayIndex, i - 1));
							prevCanopy = bay.Canopy;
							startBayIndex = i;
						}
					}
					else
					{
						prevCanopy = bay.Canopy;
						startBayIndex = i;
					}
				}
				else
				{
					if (prevCanopy != null)
					{
						// A bay without a canopy closes the current run.
						list.Add(new MergedBayCanopy(wall, prevCanopy, startBayIndex, i - 1));
						prevCanopy = null;
						startBayIndex = -1;
					}
				}
			}
			// A run that reaches the last bay is closed here.
			if (prevCanopy != null)
			{
				list.Add(new MergedBayCanopy(wall, prevCanopy, startBayIndex, bays.Count - 1));
			}
			return list;
		}
	}
}
