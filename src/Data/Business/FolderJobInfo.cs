using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A cloud folder together with the info of the job it belongs to.
	/// </summary>
	[Serializable]
	public class FolderJobInfo
	{
	}
}
