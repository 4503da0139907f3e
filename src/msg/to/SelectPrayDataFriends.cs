/*
 * One friend row in the pray query. Ids, platform and use_time are strings; friend_type,
 * use_status, bomb_type and timers are integers.
 */
namespace msg.to
{
	public class SelectPrayDataFriends
	{
		public string id;
		public string user_id;
		public string platform;
		public int friend_type;
		public string friend_id;
		public string friend_name;
		public int use_status;
		public string use_time;
		public int bomb_type;
		public int timers;
		public SelectPrayDataFriends()
		{
		}
	}
}
