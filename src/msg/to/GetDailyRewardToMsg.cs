/*
 * Response that pairs the BaseToMsg header with a GetData payload under data.
 */
namespace msg.to
{
	public class GetDailyRewardToMsg : BaseToMsg
	{
		public GetData data;
		public GetDailyRewardToMsg()
		{
		}
	}
}
