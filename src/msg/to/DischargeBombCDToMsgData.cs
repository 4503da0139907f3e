/*
 * Payload of the bomb-cooldown response, holding one ret integer distinct from the header's.
 */
namespace msg.to
{
	public class DischargeBombCDToMsgData
	{
		public int ret;
		public DischargeBombCDToMsgData()
		{
		}
	}
}
