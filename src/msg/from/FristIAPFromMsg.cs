/*
 * Request with no fields of its own beyond device_id, which the constructor fills.
 */
namespace msg.from
{
	public class FristIAPFromMsg : BaseFromMsg
	{
		public FristIAPFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
