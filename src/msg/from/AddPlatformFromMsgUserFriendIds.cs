/*
 * One friend entry, an id and a name, in the add-platform request's friend array.
 */
namespace msg.from
{
	public class AddPlatformFromMsgUserFriendIds
	{
		public string friend_id;
		public string friend_name;
		public AddPlatformFromMsgUserFriendIds()
		{
		}
	}
}
