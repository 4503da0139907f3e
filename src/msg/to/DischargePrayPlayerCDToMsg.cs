/*
 * Response that pairs the BaseToMsg header with a DischargePrayPlayerCDToMsgData payload.
 */
namespace msg.to
{
	public class DischargePrayPlayerCDToMsg : BaseToMsg
	{
		public DischargePrayPlayerCDToMsgData data;
		public DischargePrayPlayerCDToMsg()
		{
		}
	}
}
