/*
 * Response that pairs the BaseToMsg header with a GetWellToMsgData payload.
 */
namespace msg.to
{
	public class GetWellToMsg : BaseToMsg
	{
		public GetWellToMsgData data;
		public GetWellToMsg()
		{
		}
	}
}
