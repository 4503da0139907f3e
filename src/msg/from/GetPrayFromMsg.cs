/*
 * Request carrying a bomb_type integer; device_id is set from UUID.getUUID() on construction.
 */
namespace msg.from
{
	public class GetPrayFromMsg : BaseFromMsg
	{
		public int bomb_type;
		public GetPrayFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
