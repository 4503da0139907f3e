/*
 * Payload with ret, last_time and a nested VipData under vip.
 */
namespace msg.to
{
	public class GetWellToMsgData
	{
		public int ret;
		public int last_time;
		public VipData vip;
		public GetWellToMsgData()
		{
		}
	}
}
