/*
 * Declares an empty class that has only a parameterless constructor and no members.
 */
namespace msg
{
	public class ServerConstText
	{
		public ServerConstText()
		{
		}
	}
}
