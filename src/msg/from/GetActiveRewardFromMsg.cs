/*
 * Request built entirely in its constructor: the device id, the current Localization language and
 * the id returned by a new GetGift.
 */
namespace msg.from
{
	public class GetActiveRewardFromMsg : BaseFromMsgs
	{
		public GetActiveRewardFromMsg()
		{
            device_id = UUID.getUUID();
            language = Localization.language;
			GetGift temp = new GetGift();
			this.id = temp.GetGiftId();
		}
	}
}
