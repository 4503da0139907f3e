/*
 * Request with mode and level_number, both zero until set; the constructor fills device_id.
 */
namespace msg.from
{
	public class EnterLevelFromMsg : BaseFromMsg
	{
		public int mode;
		public int level_number;
		public EnterLevelFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
