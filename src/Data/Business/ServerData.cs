using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// Reference data the server hands every user after login.
	/// </summary>
	[Serializable]
	public class ServerData
	{
	}
}
