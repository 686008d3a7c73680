using System;
using WW.Collections.Generic;

namespace ALTENOR.Data
{
	/// <summary>
	/// A collection of <see cref="DoorModelSize"/> instances that belong together.
	/// </summary>
	[Serializable]
	public class DoorModelSizeCollection : ActiveList<DoorModelSize>
	{
	}
}
