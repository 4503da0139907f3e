/*
 * Request carrying coop and version strings, plus the device_id set at construction.
 */
namespace msg.from
{
	public class SelectLimitedGiftBagFromMsg : BaseFromMsg
	{
		public string coop;
		public string version;
		public SelectLimitedGiftBagFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
