/*
 * Response that pairs the BaseToMsg header with a DischargeBombCDToMsgData payload under data.
 */
namespace msg.to
{
	public class DischargeBombCDToMsg : BaseToMsg
	{
		public DischargeBombCDToMsgData data;
		public DischargeBombCDToMsg()
		{
		}
	}
}
