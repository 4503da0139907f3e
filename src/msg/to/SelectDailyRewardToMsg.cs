/*
 * Response that pairs the BaseToMsg header with a SelectData payload under data.
 */
namespace msg.to
{
	public class SelectDailyRewardToMsg : BaseToMsg
	{
		public SelectData data;
		public SelectDailyRewardToMsg()
		{
		}
	}
}
