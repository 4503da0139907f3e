/*
 * Request with mode, end_type and level_number, all zero until set; device_id is filled on
 * construction.
 */
namespace msg.from
{
	public class EndLevelFromMsg : BaseFromMsg
	{
		public int mode;
		public int end_type;
		public int level_number;
		public EndLevelFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
