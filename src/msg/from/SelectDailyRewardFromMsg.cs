/*
 * Request with a coop string, null until set; the constructor fills device_id.
 */
namespace msg.from
{
	public class SelectDailyRewardFromMsg : BaseFromMsg
	{
		public string coop;
		public SelectDailyRewardFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
