/*
 * Response that pairs the BaseToMsg header with a GetPrayToMsgData payload.
 */
namespace msg.to
{
	public class GetPrayToMsg : BaseToMsg
	{
		public GetPrayToMsgData data;
		public GetPrayToMsg()
		{
		}
	}
}
