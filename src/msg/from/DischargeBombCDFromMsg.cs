/*
 * Request carrying a bomb_type integer; the constructor fills device_id from UUID.getUUID().
 */
namespace msg.from
{
	public class DischargeBombCDFromMsg : BaseFromMsg
	{
		public int bomb_type;
		public DischargeBombCDFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
