/*
 * Server-list response: an integer return_code plus single entries, not arrays, for all servers
 * and login servers.
 */
namespace msg.to
{
	public class GetViewServerListToMsg
	{
		public int return_code;
		public GVSLAllServerList all_server_list;
		public GVSLLoginServerList login_server_list;
		public GetViewServerListToMsg()
		{
		}
	}
}
