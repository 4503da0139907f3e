/*
 * Request naming one friend by friend_id; the constructor fills device_id from UUID.getUUID().
 */
namespace msg.from
{
	public class DischargePrayPlayerCDFromMsg : BaseFromMsg
	{
		public string friend_id;
		public DischargePrayPlayerCDFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
