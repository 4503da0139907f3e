/*
 * Inner data of the add-platform response, holding one ret integer separate from the outer
 * header's ret.
 */
namespace msg.to
{
	public class AddPlatformToMsgData
	{
		public int ret;
		public AddPlatformToMsgData()
		{
		}
	}
}
