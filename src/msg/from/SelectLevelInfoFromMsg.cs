/*
 * Request with no payload beyond the device_id its constructor sets.
 */
namespace msg.from
{
	public class SelectLevelInfoFromMsg : BaseFromMsg
	{
		public SelectLevelInfoFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
