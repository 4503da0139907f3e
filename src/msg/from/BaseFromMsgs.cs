/*
 * Separate base payload, not derived from BaseFromMsg, that adds language and id to device_id.
 */
namespace msg.from
{
	public class BaseFromMsgs
	{
		public string device_id;
		public string language;
		public string id;
		public BaseFromMsgs()
		{
		}
	}
}
