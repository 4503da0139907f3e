/*
 * Response that puts an AddPlatformToMsgData under data, next to the shared BaseToMsg fields.
 */
namespace msg.to
{
	public class AddPlatformToMsg : BaseToMsg
	{
		public AddPlatformToMsgData data;
		public AddPlatformToMsg()
		{
		}
	}
}
