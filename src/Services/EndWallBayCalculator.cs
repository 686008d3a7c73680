/*
 * Places columns along an end wall so that no bay between neighbouring columns is wider than an
 * allowed limit. Calculate turns openings into edge spans, seeds columns at both corners and at
 * the jambs of the largest-area opening when that opening is large, and offers every opening edge
 * as a candidate split. A refinement loop then splits oversized bays, first at the candidate edge
 * nearest the bay's middle and otherwise into equal parts, all in one shared column list. The
 * sorted columns and the widths between them form the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALTENOR.Services
{
	public class EndWallOpeningInput
	{
		public double OffsetLeft { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
	}

	public class EndWallBayCalculatorConfig
	{
		public double PreferredBayWidth { get; set; }
		public double MaxBayWidth { get; set; }
		public double MinBayWidth { get; set; }
		public double CornerJambClearance { get; set; }
		public double LargeDoorSizeThreshold { get; set; }
		public double PositionTolerance { get; set; }

		public EndWallBayCalculatorConfig()
		{
			PreferredBayWidth = 20.0;
			MaxBayWidth = 25.0;
			MinBayWidth = 0.0;
			CornerJambClearance = 4.0;
			LargeDoorSizeThreshold = 10.0;
			// PositionTolerance serves both as the distance within which columns or candidates
			// merge and as the area tolerance for picking the largest opening.
			PositionTolerance = 0.01;
		}
	}

	public class EndWallBayCalculatorResult
	{
		public List<double> ColumnPositions { get; set; }
		public List<double> BayWidths { get; set; }

		public EndWallBayCalculatorResult()
		{
			ColumnPositions = new List<double>();
			BayWidths = new List<double>();
		}
	}

	public static class EndWallBayCalculator
	{
		public static EndWallBayCalculatorResult Calculate(double wallWidth, IEnumerable<EndWallOpeningInput> openings, EndWallBayCalculatorConfig config = null)
		{
			if (config == null) config = new EndWallBayCalculatorConfig();

			var processedOpenings = PreprocessOpenings(openings);

			// The wider MaxBayWidth applies only when some opening is wider than
			// PreferredBayWidth; with defaults, a 22-wide opening raises the limit from 20 to 25.
			var effectiveMaxBayWidth = processedOpenings.Any(o => o.Width > config.PreferredBayWidth) ?
				config.MaxBayWidth :
				config.PreferredBayWidth;

			// 1. Initial columns are the corners
			var columns = new List<double> { 0.0, wallWidth };

			var candidateSplits = new List<double>();

			if (processedOpenings.Count > 0)
			{
				// 2. Add jamb columns for large doors
				AddLargeDoorJambColumns(processedOpenings, columns, wallWidth, config);

				// 3. Identify candidate splits for windows/other openings
				CollectCandidateSplits(processedOpenings, candidateSplits, config);
			}

			// 4. Iterative Refinement
			IterativeRefinement(columns, candidateSplits, config, effectiveMaxBayWidth);

			return BuildResult(columns);
		}

		private static List<ProcessedOpening> PreprocessOpenings(IEnumerable<EndWallOpeningInput> openings)
		{
			var processed = new List<ProcessedOpening>();
			// Null openings act like none, leaving the corner columns plus whatever even splits
			// the width needs.
			if (openings == null) return processed;

			foreach (var opening in openings)
			{
				var pOpening = new ProcessedOpening
				{
					LeftEdge = opening.OffsetLeft,
					RightEdge = opening.OffsetLeft + opening.Width,
					Width = opening.Width,
					Height = opening.Height,
					Area = opening.Width * opening.Height
				};
				processed.Add(pOpening);
			}
			return processed;
		}

		private static void AddLargeDoorJambColumns(List<ProcessedOpening> openings, List<double> columns, double wallWidth, EndWallBayCalculatorConfig config)
		{
			if (openings.Count == 0) return;

			var maxArea = openings.Max(o => o.Area);
			// Every opening whose area matches the largest within PositionTolerance counts as the
			// largest, so tied openings all get jambs.
			var maxDoor = openings.Where(o => Math.Abs(o.Area - maxArea) < config.PositionTolerance).ToList();

			var maxWidth = maxDoor.Max(o => o.Width);
			var maxHeight = maxDoor.Max(o => o.Height);

			// Width and height maxima may come from different tied openings; either one reaching
			// LargeDoorSizeThreshold is enough.
			bool isLargeDoor = maxWidth >= config.LargeDoorSizeThreshold || maxHeight >= config.LargeDoorSizeThreshold;
			if (!isLargeDoor) return;

			foreach (var door in maxDoor)
			{
				// Add jamb at door's left edge if there is enough clearance
				if (door.LeftEdge >= config.CornerJambClearance)
				{
					// Edges too near a corner get no jamb: with defaults on a 60 wall, a door from
					// 2 to 14 gets only the column at 14, since 2 < 4 while 60 − 14 = 46.
					AddIfNotExists(columns, door.LeftEdge, config.PositionTolerance);
				}

				// Add jamb at door's right edge if there is enough clearance
				if (wallWidth - door.RightEdge >= config.CornerJambClearance)
				{
					AddIfNotExists(columns, door.RightEdge, config.PositionTolerance);
				}
			}
		}

		private static void CollectCandidateSplits(List<ProcessedOpening> openings, List<double> candidateSplits, EndWallBayCalculatorConfig config)
		{
			foreach (var opening in openings)
			{
				AddIfNotExists(candidateSplits, opening.LeftEdge, config.PositionTolerance);
				AddIfNotExists(candidateSplits, opening.RightEdge, config.PositionTolerance);
			}
		}

		private static void IterativeRefinement(List<double> columns, List<double> candidateSplits, EndWallBayCalculatorConfig config, double effectiveMaxBayWidth)
		{
			int iterations = 0;
			const int MaxIterations = 1000;

			// The cap bounds the loop; if it is reached, oversized bays can remain and the last
			// added columns stay unsorted until BuildResult sorts them.
			while (iterations < MaxIterations)
			{
				iterations++;
				// BuildBays pairs neighbouring entries, so the list must be sorted before each
				// pass.
				columns.Sort();
				var bays = BuildBays(columns);

				// Find bays that exceed max width
				var oversizedBays = bays.Where(b => b.Width > effectiveMaxBayWidth).ToList();

				if (oversizedBays.Count == 0)
					return;

				bool columnAdded = false;

				// Step 1: Try Jamb Split
				foreach (var bay in oversizedBays)
				{
					if (TryJambSplit(bay, columns, candidateSplits, config, effectiveMaxBayWidth))
					{
						columnAdded = true;
						break; // We added one column, re-evaluate bays and break
					}
				}

				// Even splitting runs only when no oversized bay has a usable candidate, and then
				// splits all of them in one pass.
				if (columnAdded) continue;

				// Step 2: Fallback: Even Bay Spacing
				foreach (var bay in oversizedBays)
				{
					AddEvenSplits(bay, columns, config, effectiveMaxBayWidth);
				}
			}
		}

		private class BaySpan
		{
			public double Start { get; set; }
			public double End { get; set; }
			public double Width { get { return End - Start; } }
		}

		private static List<BaySpan> BuildBays(List<double> columns)
		{
			var bays = new List<BaySpan>();
			for (int i = 0; i < columns.Count - 1; i++)
			{
				bays.Add(new BaySpan { Start = columns[i], End = columns[i + 1] });
			}
			return bays;
		}

		/// <summary>
		/// Candidates count only strictly inside the bay, beyond PositionTolerance from both ends;
		/// a split must leave both parts at least MinBayWidth and at least one part within the
		/// limit. Example: bay 0–40, limit 20, candidates 12 and 22 both qualify; 22 is nearest the
		/// midpoint 20 and is added, and the next pass splits 0–22 at 12.
		/// </summary>
		private static bool TryJambSplit(BaySpan bay, List<double> columns, List<double> candidateSplits, EndWallBayCalculatorConfig config, double effectiveMaxBayWidth)
		{
			var targetSplits = candidateSplits
				.Where(x => x > bay.Start + config.PositionTolerance && x < bay.End - config.PositionTolerance)
				.ToList();

			if (targetSplits.Count == 0) return false;

			var validSplits = new List<double>();
			foreach (var split in targetSplits)
			{
				var leftWidth = split - bay.Start;
				var rightWidth = bay.End - split;

				var obeysMinWidth = leftWidth >= config.MinBayWidth && rightWidth >= config.MinBayWidth;
				var createsSolvableSpaces = leftWidth <= effectiveMaxBayWidth || rightWidth <= effectiveMaxBayWidth;

				if (obeysMinWidth && createsSolvableSpaces)
				{
					validSplits.Add(split);
				}
			}

			if (validSplits.Count == 0) return false;

			var target = bay.Start + (bay.Width / 2.0);
			var bestSplit = validSplits.OrderBy(x => Math.Abs(x - target)).First();
			AddIfNotExists(columns, bestSplit, config.PositionTolerance);
			return true;
		}

		private static void AddEvenSplits(BaySpan bay, List<double> columns, EndWallBayCalculatorConfig config, double effectiveMaxBayWidth)
		{
			// Uses the fewest equal parts within the limit: a 50 bay with limit 20 gives ceil(2.5)
			// = 3 parts of about 16.67, adding columns at 16.67 and 33.33.
			var splitCount = (int)Math.Ceiling(bay.Width / effectiveMaxBayWidth);
			var newBayWidth = bay.Width / splitCount;

			for (int i = 1; i < splitCount; i++)
			{
				var newCol = bay.Start + (i * newBayWidth);
				AddIfNotExists(columns, newCol, config.PositionTolerance);
			}
		}

		private static void AddIfNotExists(List<double> list, double value, double tolerance)
		{
			// The comparison is inclusive, so a value within tolerance of an existing entry is
			// dropped and the existing one kept.
			bool exists = list.Any(x => Math.Abs(x - value) <= tolerance);
			if (!exists) list.Add(value);
		}

		private static EndWallBayCalculatorResult BuildResult(List<double> columns)
		{
			// The result holds this same list instance, and BayWidths gets one entry per
			// neighbouring pair, Count − 1 in all.
			columns.Sort();
			var result = new EndWallBayCalculatorResult
			{
				ColumnPositions = columns
			};
			for (int i = 0; i < columns.Count - 1; i++)
			{
				result.BayWidths.Add(columns[i + 1] - columns[i]);
			}
			return result;
		}

		private class ProcessedOpening
		{
			public double LeftEdge { get; set; }
			public double RightEdge { get; set; }
			public double Width { get; set; }
			public double Height { get; set; }
			public double Area { get; set; }
		}
	}
}
