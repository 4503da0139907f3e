/*
 * Request carrying a coop string, null until set; the constructor fills device_id.
 */
namespace msg.from
{
	public class GetDailyRewardFromMsg : BaseFromMsg
	{
		public string coop;
		public GetDailyRewardFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
