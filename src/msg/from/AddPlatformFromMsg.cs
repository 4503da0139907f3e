/*
 * Request carrying user_id, user_type, coop and a friend array; the constructor sizes the array
 * and fills device_id, and each slot stays null until the caller fills it.
 */
namespace msg.from
{
	public class AddPlatformFromMsg : BaseFromMsg
	{
		public string user_id;
		public string user_type;
		public string coop;

		public AddPlatformFromMsgUserFriendIds[] user_friend_ids;
		public AddPlatformFromMsg(int friendsCount)
		{
			user_friend_ids = new AddPlatformFromMsgUserFriendIds[friendsCount];

            device_id = UUID.getUUID();
		}
	}
}
