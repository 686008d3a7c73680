using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Data the server keeps for the logged-in user.
	/// </summary>
	[Serializable]
	public class UserServerData
	{
	}
}
