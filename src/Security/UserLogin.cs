namespace ALTENOR.Security
{
	/// <summary>
	/// The login of the user a presentation was opened for. It is passed along and kept, not read.
	/// </summary>
	public class UserLogin
	{
	}
}
