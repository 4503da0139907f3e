/*
 * Payload of the pray-player cooldown response, holding a ret code and a gold integer.
 */
namespace msg.to
{
	public class DischargePrayPlayerCDToMsgData
	{
		public int ret;
		public int gold;
		public DischargePrayPlayerCDToMsgData()
		{
		}
	}
}
