using System;
using System.ComponentModel;

namespace ALTENOR.Data
{
	/// <summary>Represents types of beams such as "Tapered", "Straight", "Hot-Rolled", and "Cold Form".</summary>
	[Serializable]
	public enum BeamType : byte
	{
		/// <summary>Tapered shape.</summary>
		Tapered = 0,
		/// <summary>Straight shape.</summary>
		Straight = 10,
		/// <summary>Hot-rolled shape.</summary>
		[Description("Hot rolled")]
		HotRolled = 20,
		/// <summary>Cold-formed shape.</summary>
		[Description("Cold Form")]
		ColdForm = 30,
	}
}
