/*
 * One entry of the SetPrayFromMsg friend array: a bomb type, a friend id and a friend type.
 */
namespace msg.from
{
	public class SetPrayFromMsgPrayInfo
	{
		public int bomb_type;
		public string friend_id;
		public int friend_type;
		public SetPrayFromMsgPrayInfo()
		{
		}
	}
}
