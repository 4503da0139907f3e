/*
 * Has the same fields as GetWellToMsgData: ret, last_time and a nested VipData.
 */
namespace msg.to
{
	public class SelectWellToMsgData
	{
		public int ret;
		public int last_time;
		public VipData vip;
		public SelectWellToMsgData()
		{
		}
	}
}
