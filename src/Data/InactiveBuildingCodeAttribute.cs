using System;

namespace ALTENOR.Data
{
	/// <summary>
	/// Marks a building code that is no longer supported, optionally naming the code that replaces
	/// it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class InactiveBuildingCodeAttribute : Attribute
	{
		private BuildingCode? replacement;

		public InactiveBuildingCodeAttribute()
		{
		}

		public InactiveBuildingCodeAttribute(BuildingCode replacement)
		{
			this.replacement = replacement;
		}

		/// <summary>
		/// The code to apply instead, or <see langword="null"/> when there is none.
		/// </summary>
		public BuildingCode? Replacement
		{
			get { return replacement; }
		}
	}
}
