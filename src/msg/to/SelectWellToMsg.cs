/*
 * Response that pairs the BaseToMsg header with a SelectWellToMsgData payload.
 */
namespace msg.to
{
	public class SelectWellToMsg : BaseToMsg
	{
		public SelectWellToMsgData data;
		public SelectWellToMsg()
		{
		}
	}
}
