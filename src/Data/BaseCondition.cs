using System;

namespace ALTENOR.Data
{
	/// <summary>The base condition enumeration determines how the base angle or channel sits relative to the ground.</summary>
	[Serializable]
	public enum BaseCondition : byte
	{
		/// <summary>The base angle is flat on the ground.</summary>
		Angle = 0,
		/// <summary>The web of the girt is flat on the ground.</summary>
		Girt = 10,

		/// <summary>The base channel is flat on the ground.</summary>
		Channel = 20,
	}
}
