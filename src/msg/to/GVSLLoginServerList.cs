/*
 * Server entry with a string id and name, but without the condition field.
 */
namespace msg.to
{
	public class GVSLLoginServerList
	{
		public string server_id;
		public string server_name;
		public GVSLLoginServerList()
		{
		}
	}
}
