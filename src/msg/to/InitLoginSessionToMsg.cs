/*
 * Login session response: an integer return_code, an integer server_id and a string session_id.
 */
namespace msg.to
{
	public class InitLoginSessionToMsg
	{
		public int return_code;
		public int server_id;
		public string session_id;
		public InitLoginSessionToMsg()
		{
		}
	}
}
