/*
 * Request with user and bomb fields plus a friend array sized by the constructor argument; the
 * array's slots start null until the caller fills them.
 */
namespace msg.from
{
	public class SetPrayFromMsg : BaseFromMsg
	{
		public string user_id;
		public int bomb_type;
		public string user_type;
		public SetPrayFromMsgPrayInfo[] user_friend_ids;
		public SetPrayFromMsg(int length)
		{
			device_id = UUID.getUUID();
			user_friend_ids = new SetPrayFromMsgPrayInfo[length];
		}
	}
}
