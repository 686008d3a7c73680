using System;
using System.Collections.Generic;
using System.Linq;
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Services
{
	/// <summary>
	/// Service for handling building dependency relationships and cycle detection
	/// </summary>
	public static class BuildingDependencyService
	{
		/// <summary>
		/// Reorders buildings for storage with parent-first ordering
		/// </summary>
		/// <param name="buildings">List of buildings to reorder</param>
		/// <returns>Buildings in dependency-safe order</returns>
		public static List<JobBuilding> GetBuildingsInDependencyOrder(IList<JobBuilding> buildings)
		{
			var result = new List<JobBuilding>();
			var visited = new HashSet<JobBuilding>();
			var visiting = new HashSet<JobBuilding>(); // For cycle detection

			// Start with main buildings (no parent) - process in original order to preserve sequence
			var mainBuildings = buildings.Where(b => b.ParentBuilding == null || !buildings.Contains(b.ParentBuilding)).ToList();
			foreach (var mainBuilding in mainBuildings)
			{
				VisitBuildingDependencyTree(mainBuilding, buildings, result, visited, visiting);
			}

			// Handle any remaining buildings (orphaned or missing parents) - preserve original order
			foreach (var building in buildings)
			{
				if (!visited.Contains(building))
				{
					result.Add(building);
				}
			}

			return result;
		}

		/// <summary>
		/// Validates that there are no dependency cycles in the building relationships
		/// </summary>
		/// <param name="buildings">List of buildings to validate</param>
		/// <returns>Validation result with cycle information</returns>
		public static BuildingDependencyValidationResult ValidateDependencies(IList<JobBuilding> buildings)
		{
			var result = new BuildingDependencyValidationResult();
			var visited = new HashSet<JobBuilding>();
			var visiting = new HashSet<JobBuilding>();

			foreach (var building in buildings)
			{
				if (!visited.Contains(building))
				{
					var cycles = DetectCyclesFromBuilding(building, buildings, visited, visiting);
					result.Cycles.AddRange(cycles);
				}
			}

			// Check for orphaned dependencies (parent removed but children remain)
			foreach (var building in buildings)
			{
				// The parent is looked up with the list's Contains, so it counts as present only
				// if that list's equality check finds it.
				if (building.ParentBuilding != null && !buildings.Contains(building.ParentBuilding))
				{
					result.OrphanedReferences.Add(building);
				}
			}

			return result;
		}

		/// <summary>
		/// Finds all child buildings for a given parent building
		/// </summary>
		/// <param name="parent">Parent building</param>
		/// <param name="allBuildings">All buildings in the job</param>
		/// <param name="includeNestedChildren">Whether to include grandchildren and deeper</param>
		/// <returns>List of child buildings</returns>
		public static List<JobBuilding> GetChildBuildings(JobBuilding parent, IList<JobBuilding> allBuildings, bool includeNestedChildren = false)
		{
			var children = new List<JobBuilding>();
			// Children are matched by reference, not by equality, so a copied parent object has no
			// children here.
			var directChildren = allBuildings.Where(b => ReferenceEquals(b.ParentBuilding, parent)).ToList();
			
			children.AddRange(directChildren);

			if (includeNestedChildren)
			{
				var expanded = new HashSet<JobBuilding> { parent };
				foreach (var child in directChildren)
				{
					if (expanded.Add(child))
					{
						AddNestedChildren(child, allBuildings, children, expanded);
					}
				}
			}

			return children;
		}

		/// <summary>
		/// Adds the children of a building and their descendants, expanding each building once
		/// </summary>
		private static void AddNestedChildren(JobBuilding parent, IList<JobBuilding> allBuildings,
			List<JobBuilding> children, HashSet<JobBuilding> expanded)
		{
			var directChildren = allBuildings.Where(b => ReferenceEquals(b.ParentBuilding, parent)).ToList();
			children.AddRange(directChildren);

			foreach (var child in directChildren)
			{
				if (expanded.Add(child))
				{
					AddNestedChildren(child, allBuildings, children, expanded);
				}
			}
		}

		/// <summary>
		/// Gets the root building (one with no parent) for a given building
		/// </summary>
		/// <param name="building">Starting building</param>
		/// <returns>Root building</returns>
		public static JobBuilding GetRootBuilding(JobBuilding building)
		{
			var current = building;
			var visited = new HashSet<JobBuilding>();

			// The visited set stops the walk on a parent cycle. The result is then the first
			// building found twice, which still has a parent, so it is not a true root.
			while (current.ParentBuilding != null && !visited.Contains(current))
			{
				visited.Add(current);
				current = current.ParentBuilding;
			}

			return current;
		}

		/// <summary>
		/// Visits a building and its dependency tree
		/// </summary>
		private static void VisitBuildingDependencyTree(JobBuilding building, IList<JobBuilding> allBuildings,
			List<JobBuilding> result, HashSet<JobBuilding> visited, HashSet<JobBuilding> visiting)
		{
			// A parent cycle reached from a root leads back to a building still on the stack.
			// Returning here drops that edge instead of recursing forever.
			if (visiting.Contains(building))
			{
				// Cycle detected - skip visiting to avoid infinite loop
				return;
			}

			if (visited.Contains(building))
			{
				return;
			}

			visiting.Add(building);

			// Find children in original order
			var children = allBuildings.Where(b => ReferenceEquals(b.ParentBuilding, building)).ToList();
			
			// Add parent first, followed by children in their original order
			result.Add(building);
			visited.Add(building);

			foreach (var child in children)
			{
				VisitBuildingDependencyTree(child, allBuildings, result, visited, visiting);
			}

			visiting.Remove(building);
		}

		/// <summary>
		/// Detects cycles starting from a specific building
		/// </summary>
		private static List<List<JobBuilding>> DetectCyclesFromBuilding(JobBuilding startBuilding,
			IList<JobBuilding> allBuildings, HashSet<JobBuilding> visited, HashSet<JobBuilding> visiting)
		{
			var cycles = new List<List<JobBuilding>>();
			var path = new List<JobBuilding>();

			DetectCyclesRecursive(startBuilding, allBuildings, visited, visiting, path, cycles);

			return cycles;
		}

		/// <summary>
		/// Recursively detects cycles in building dependency graph
		/// </summary>
		private static void DetectCyclesRecursive(JobBuilding building, IList<JobBuilding> allBuildings,
			HashSet<JobBuilding> visited, HashSet<JobBuilding> visiting,
			List<JobBuilding> currentPath, List<List<JobBuilding>> cycles)
		{
			// Only a building still on the current path means a cycle. A building finished on an
			// earlier branch is only "visited", and it returns below without being reported.
			if (visiting.Contains(building))
			{
				// Found a cycle - extract the cycle portion
				var cycleStartIndex = currentPath.IndexOf(building);
				// A cycle is found only when its walk starts from a building on it. Cycles that no
				// root reaches are reported only if the outer loop in ValidateDependencies starts
				// on one of their members.
				if (cycleStartIndex >= 0)
				{
					var cycle = currentPath.Skip(cycleStartIndex).ToList();
					// The first building is repeated at the end, so a cycle A→B→A is stored as [A,
					// B, A].
					cycle.Add(building); // Complete the cycle
					cycles.Add(cycle);
				}
				return;
			}

			if (visited.Contains(building))
			{
				return;
			}

			visiting.Add(building);
			visited.Add(building);
			currentPath.Add(building);

			// Find children (buildings that have this building as parent)
			var children = allBuildings.Where(b => ReferenceEquals(b.ParentBuilding, building)).ToList();

			foreach (var child in children)
			{
				DetectCyclesRecursive(child, allBuildings, visited, visiting, currentPath, cycles);
			}

			// Only the path and the visiting set are unwound. Visited stays set, so a shared
			// subtree is walked once across the whole validation run.
			currentPath.Remove(building);
			visiting.Remove(building);
		}
	}

	/// <summary>
	/// Result of building dependency validation
	/// </summary>
	public class BuildingDependencyValidationResult
	{
		/// <summary>
		/// Gets or sets dependency cycles found in the buildings
		/// </summary>
		public List<List<JobBuilding>> Cycles { get; set; } = new List<List<JobBuilding>>();

		/// <summary>
		/// Gets or sets buildings with orphaned parent references
		/// </summary>
		public List<JobBuilding> OrphanedReferences { get; set; } = new List<JobBuilding>();

		/// <summary>
		/// Gets whether the dependencies are valid (no cycles or orphaned references)
		/// </summary>
		public bool IsValid => Cycles.Count == 0 && OrphanedReferences.Count == 0;
	}
}
