/*
 * Server entry with an id, a name and a condition, all held as strings.
 */
namespace msg.to
{
	public class GVSLAllServerList
	{
		public string server_id;
		public string server_name;
		public string server_condition;
		public GVSLAllServerList()
		{
		}
	}
}
