/*
 * Request holding only device_id, which the constructor assigns from UUID.getUUID().
 */
namespace msg.from
{
	public class SelectPrayFromMsg : BaseFromMsg
	{
		public SelectPrayFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
