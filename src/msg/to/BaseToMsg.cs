/*
 * Shared response header: a ret code, a message, a cmd name and a long server_time value.
 */
namespace msg.to
{
	public class BaseToMsg
	{
		public int ret;
		public string message;
		public string cmd;
		public long server_time;
		public BaseToMsg()
		{
		}
	}
}
