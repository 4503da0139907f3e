/*
 * Server entry like GVSLAllServerList, except that server_id is an int instead of a string.
 */
namespace msg.to
{
	public class ILSAllServerList
	{
		public int server_id;
		public string server_name;
		public string server_condition;
		public ILSAllServerList()
		{
		}
	}
}
